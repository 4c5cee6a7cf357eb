/*
 * Spawns animals from GameMenu's pooled list. While the burst count is positive it spawns every
 * frame; after that it spawns one each 3 to 5 seconds. Each spawn activates the first inactive
 * pooled object whose name matches a random Animale entry. That object is reset at a random spot
 * within radiun and raised onto whatever a downward raycast hits.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public string[] Animale;
    private float timetemp = 0, timeSp;
    public int radiun;
    private int enemyC = -1;

	// Use this for initialization
	void Start()
	{
        if (renderer)
            renderer.enabled = false;
		timetemp = Time.time;
        // OnEnable runs before Start, so the first activation gets 3 spawns per name (e.g. 2 names
        // give 6), and later activations get 3.
        enemyC = Animale.Length * 3;
    }

    void OnEnable()
    {
        if (renderer)
            renderer.enabled = false;
        timetemp = Time.time;
        enemyC = 3;
    }

	
	// Update is called once per frame
	void Update()
	{
        if (GameMenu.Instance.isPausedGame()) return;

		// Either the timer has run out or a burst spawn is still pending.
		if (Time.time > timetemp + timeSp || enemyC > 0) 
		{ 
            enemyC--;
			timeSp = Random.Range(3, 6);
			timetemp = Time.time;
            // With 3 names, Range(0, 299) gives 0..298, and dividing by 100 maps that to index 0,
            // 1 or 2.
            int i = Random.Range(0, (Animale.Length - 1) * 100 + 99) / 100;
            for (int j = GameMenu.Instance.animalsListSize; j >= 0; j--)
            {
                // If no inactive match is found, the attempt is used up and nothing spawns.
                if (GameMenu.Instance.animalsList[j].name.Equals(Animale[i]) && !GameMenu.Instance.animalsList[j].activeInHierarchy)
                {
                    GameMenu.Instance.animalsList[j].SetActive(true);
                    if (GameMenu.Instance.animalsList[j].GetComponent<Status>())
                    {
                        // The int offsets fall in -radiun..radiun-1. TerrainFloor replaces the y
                        // passed here.
                        GameMenu.Instance.animalsList[j].GetComponent<Status>().Reset(TerrainFloor(transform.position+new Vector3(Random.Range(-radiun, radiun),transform.position.y,Random.Range(-radiun,radiun))));
                        GameMenu.Instance.animalsList[j].transform.rotation = Quaternion.identity;
                    }

                    break;
                }
            }
		}
	}

	public RaycastHit PositionOnTerrain(Vector3 position)
	{
		RaycastHit rayCasthit = new RaycastHit();
		rayCasthit.point = position;
		if (Terrain.activeTerrain != null)
		{

			RaycastHit hit1 = new RaycastHit();
			// The ray goes straight down and returns the first collider hit, terrain or not.
			if (Physics.Raycast(position, -Vector3.up, out hit1))
			{
				rayCasthit = hit1;
                print(hit1.transform.name);
			}
            
		}
		else
		{
			Debug.Log("No Terrain");		  
		}
		// With no hit, point keeps the input position.
		return rayCasthit;
	}

    public Vector3 TerrainFloor(Vector3 position)
    {
        Vector3 pos = position;
        
        RaycastHit hit = PositionOnTerrain(position+Vector3.up*100);
        // The result sits 1 unit above the hit. With no hit, it sits 101 above the input height.
        pos = new Vector3(position.x, hit.point.y+1, position.z);
        
        return pos;
    }
}
