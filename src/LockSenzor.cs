/*
 * A trigger zone that starts a level. When an object on layer 12 enters, Begin records the level
 * and hands this zone's animal names to GameMenu, each with a score of 6. It then starts the
 * counter, turns off its own trigger, shows the block object and activates every child of spawner.
 * Reset hides them again and sets canEnable, which lets LockSenzorReset switch the trigger back
 * on.
 */
using UnityEngine;

public class LockSenzor : MonoBehaviour
{
    public string[] Animale;
    public int level;
    public GameObject block;
    public Transform spawner;
    public string trophyName = string.Empty;
    [HideInInspector]
    public Collider col;    
    [HideInInspector]
    public bool canEnable = true;
    void Awake()
    {
        canEnable = true;
        col = this.collider;
        Reset();
    }

    public void Restart()
    {
        Begin();
    }
    public void Reset()
    {
        canEnable = true;
        block.SetActive(false);
        foreach (Transform sp in spawner)
        {
            sp.gameObject.SetActive(false);
        }
    }

    public void Begin()
    {
        SaveManager.SetCurrentLevel(level);
        GameMenu.Instance.animalsTrNameList = Animale;
        GameMenu.Instance.animalsTrScoreList = new int[Animale.Length];
        GameMenu.Instance.totalAnimale = 0;
        // For 3 animals, totalAnimale ends at 18.
        for (int i = Animale.Length - 1; i >= 0; i--)
        {
            GameMenu.Instance.animalsTrScoreList[i] = 6;
            GameMenu.Instance.totalAnimale += 6;
        }
        GameMenu.Instance.trName = trophyName;
        // This keeps a second entry from restarting the level. With canEnable false,
        // LockSenzorReset cannot re-arm the trigger until Reset runs.
        col.enabled = false;
        canEnable = false;
        block.SetActive(true);
        GameMenu.Instance.startcounter();
        

        // Activating the spawners runs Spawner.OnEnable, which queues 3 spawns each.
        foreach (Transform sp in spawner)
        {
            sp.gameObject.SetActive(true);
        }
    }

    public void OnTriggerEnter(Collider col1)
    {
        if (col1.gameObject.layer == 12) //player
        {
            Begin();
        }
    }
}
