/*
 * A second trigger paired with a LockSenzor. When the player enters while the root is armed, it
 * re-enables the root's trigger and saves the player position together with the parent's angles
 * turned 90 degrees in yaw.
 */
using UnityEngine;

public class LockSenzorReset : MonoBehaviour
{
    public LockSenzor root;

    Transform pl;
    Vector3 rot;

    void Start()
    {
        // Read once in Start, so later turns of the parent are not seen.
        rot = transform.parent.eulerAngles;
        rot.y += 90;
        pl = GameObject.Find("Player").transform;
    }

    public void OnTriggerEnter(Collider col1)
    {
        if (col1.gameObject.layer == 12 && root.canEnable) //player
        {
            root.col.enabled = true;
            SaveManager.SetPlayerPositions(pl.position, rot);
        }
    }
}
