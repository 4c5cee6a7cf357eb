/*
 * Casts one ray ahead every fifth call and caches the result between casts. GetHit reports whether
 * something lies within RayL. rotT holds the hit normal's x, limited by AngleMax, which Awake
 * converts to radians. Enemy reads both to turn around and to tilt. GetHit1 and GetHit share one
 * counter, so calls to one take casts from the other.
 */
using UnityEngine;

public class TerrainCheck : MonoBehaviour
{
    public int RayL;

    Transform transf;

    private RaycastHit hit;
    private Vector3 forward;
    private Quaternion rotation;
    [HideInInspector]
    public bool hitT = false;
    int i = 0;    
    public float AngleMax = 2f;
    [HideInInspector]
    public float rotT = 0;
    void Awake()
    {
        transf = transform;
        AngleMax = AngleMax * Mathf.PI / 180;
    }

    public Vector3 GetHit1(Vector3 dir)
    {
        if (i == 0)
        {
            // Setting the counter to 4 means casts happen on calls 1, 6, 11 and so on.
            i = 4;
            rotT = 0;
            if (Physics.Raycast(transf.position, transf.forward, out hit, 20) && hit.transform != transf) 
            {
                // Pushes the direction away from the surface.
                dir += hit.normal * 20;
                rotT = hit.normal.x;
                if (rotT >= AngleMax || rotT <= -AngleMax)
                {
                    rotT = AngleMax;
                }

            }

            return dir;
        }
        i--;
        return dir;
    }


    public bool GetHit()
    {
        if (i == 0)
        {
            i = 4;
            hitT = false;
            rotT = 0;
            forward = transf.forward * RayL;
            // The ray has no length limit; distance is compared with RayL afterwards.
            if (Physics.Raycast(transf.position, forward, out hit))
            {
                if (hit.distance <= RayL)
                {
                    hitT = true;
                }
                else hitT = false;

                rotT = hit.normal.normalized.x;
                // Values past the limit on either side become +AngleMax. For example, with 2
                // degrees (about 0.035), a normal x of -0.5 gives 0.035.
                if (rotT >= AngleMax || rotT <= -AngleMax)
                {
                    rotT = AngleMax;
                }
            }
            return hitT;
        }
        else
        {
            i--;
            return hitT;
        }
        
    }



}
