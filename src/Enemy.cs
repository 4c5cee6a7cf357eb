/*
 * Drives one wandering animal, either on the ground or flying. Each frame it counts down a think
 * timer. When the timer runs out it either stops in place and plays animation 3, or picks a random
 * point in a fixed rectangle and turns and walks toward it at Speed. Status starts the animations
 * and changes Speed and isDead from outside, and TerrainCheck's hit flag can flip the target
 * around. Height is pinned to the terrain every frame, and after death the body sinks by a growing
 * offset. Reset must run before the animal is reused so that its flags, speed and collider are
 * restored.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float Speed = 3f;
    [HideInInspector]
    public float orSpeed = 3f;
    public float damping = 2;
    public TerrainCheck Check;
    private Status st;
    private Transform transf;
    public bool isFlying;
    public AudioClip[] footstepSound;
    private string lastHitName = string.Empty;
    [HideInInspector]
    public Vector3 targetPosition;
    [HideInInspector]
    public int timethink;
    [HideInInspector]
    public bool isDead;
    [HideInInspector]
    public bool canRemove;
    private RaycastHit hit;
    private Vector3 distanceToGround;
    private Vector3 targetPosition2;
    [HideInInspector]
    public bool isOnHold = false;
    [HideInInspector]
    public Quaternion rotation;
    /// <summary>
    /// Sink offset after death, grown every frame.
    /// </summary>
    private float dist;
    /// <summary>
    /// Start time of the 3-second stuck check; 0 means no check is running.
    /// </summary>
    private float timeT = 0;
    private Vector3 sek0pos;
    private Vector3 sek1pos;
    private Vector3 forward;
    private void Awake()
    {
        st = GetComponent<Status>();
        transf = transform;
    }

    void Start()
    {
        // Must come before Reset, which sets Speed back to orSpeed.
        orSpeed = Speed;
        Reset(transf.position);
    }

    public void Reset(Vector3 poz)
    {
        st.StartAnimation(0);
        transf.position = poz;
        lastHitName = string.Empty;
        isDead = false;
        canRemove = false;
        isOnHold = false;
        Speed = orSpeed;
        dist = 0;
        // Status turns the collider off after death, so reuse needs it back on.
        this.collider.enabled = true;
        timeT = 0;
    }

    private void FollowTargetWithRotation(Transform target, float distanceToStop, float speed)
    {
        while (Vector3.Distance(transf.position, target.position) > distanceToStop)
        {
            transf.LookAt(target);
            rigidbody.AddRelativeForce(Vector3.forward * speed, ForceMode.Force);
        }
    }

    void Update()
    {
        // Paused or held animals skip everything, including terrain snapping.
        if (GameMenu.Instance.isPausedGame() || isOnHold) return;

        if (!isDead)
        {
            #region WalkToTarget
            if (timethink <= 0)
            {
                // The int overload gives 0 or 1, so there is a half chance to stop. This only
                // happens when the animal is idle on clip 0 and is not flying.
                if (Random.Range(0, 2) == 1 && st.currAnim == 0 && !isFlying)
                {
                    st.StartAnimation(3); //attck
                    Speed = 0;
                }
                else
                {
                    // The int overload gives x in -75..549 and z in -95..849. The y of 0 does not
                    // matter because height is taken from the terrain below.
                    targetPosition = new Vector3(Random.Range(-75, 550), 0, Random.Range(-95, 850));
                    lastHitName = string.Empty;
                    // Ending animation 3 means the speed of 0 set above has to be restored.
                    if (st.currAnim == 3)
                    {
                        st.StartAnimation(0);
                        // A wounded animal (damage above 0) resumes at 0.5 below its base speed,
                        // but only when the base exceeds 0.9, else at its base speed, so speed
                        // never drops to zero or below.
                        if (st.damage == 0) Speed = orSpeed;
                        else if (orSpeed > 0.9f) Speed = orSpeed - 0.5f;
                        else Speed = orSpeed;
                    }
                }
                // The next decision comes in 100 to 299 frames.
                timethink = Random.Range(100, 300);
            }
            else
            {
                timethink--;
                // Every 3 seconds the current position is compared with where the check began.
                // Moving less than about 0.32 units (squared distance under 0.1) counts as stuck
                // and forces a new decision.
                if (st.currAnim != 3)
                {
                    if (timeT != 0)
                    {
                        if (timeT + 3 <= Time.time)
                        {
                            timeT = 0;
                            sek1pos = transf.position;

                            if ((sek1pos - sek0pos).sqrMagnitude < 0.1f)
                            {
                                timethink = -1;
                            }
                        }
                    }
                    else
                    {
                        timeT = Time.time;
                        sek0pos = transf.position;
                    }
                }
            }

            #endregion
            if (Check.GetHit())
            {
                // Mirrors the target through the animal's own position. At x 10 with a target at x
                // 40, the new x is -20, so the animal turns away from whatever is ahead.
                targetPosition = new Vector3(transf.position.x + (transf.position.x - targetPosition.x), targetPosition.y, transf.position.z + (transf.position.z - targetPosition.z));
            }

            targetPosition2 = (targetPosition - transf.position).normalized;
            // At Speed 0 (animation 3 or dead) the animal neither turns nor moves.
            if (Speed != 0)
            {
                rotation = Quaternion.LookRotation(targetPosition2);
                // The raw z component is cleared, and x is scaled by half of the slope value rotT
                // for a slight pitch. The Lerp factor deltaTime*damping gives a gradual turn.
                rotation.z = 0;
                rotation.x = Check.rotT*rotation.x / 2;
                transf.rotation = Quaternion.Lerp(transf.rotation, rotation, Time.deltaTime * damping);

                // MoveTowards stops at the target and never overshoots it.
                transf.position = Vector3.MoveTowards(transf.position, targetPosition, Time.deltaTime * Speed);
            }

            if (isFlying)
            {
                
                // Flyers hold 50 units above the terrain surface.
                transf.position = new Vector3(transf.position.x, Terrain.activeTerrain.SampleHeight(transf.position)+50f, transf.position.z);
            }
            else
            {
                transf.position = new Vector3(transf.position.x, Terrain.activeTerrain.SampleHeight(transf.position), transf.position.z);
                
            }

            

            
        }
        else
        {
            if (!isFlying)
            {
                if (canRemove)
                {                    
                    // After canRemove, the body sits dist below the terrain, and dist grows by
                    // 0.001 per frame.
                    transf.position = new Vector3(transf.position.x, Terrain.activeTerrain.SampleHeight(transf.position) - dist, transf.position.z);
                    dist += 0.001f;
                }
                else
                {
                    transf.position = new Vector3(transf.position.x, Terrain.activeTerrain.SampleHeight(transf.position), transf.position.z);
                }
            }
            else
            {               
                // A dead flyer drops from its current height whether or not canRemove is set. It
                // falls faster each frame because dist grows by 0.01.
                transf.position = new Vector3(transf.position.x, transf.position.y - dist, transf.position.z);
                dist += 0.01f;
            }

        }




        // Only roll (z) is zeroed here; a nonzero pitch (x) triggers the check but is kept.
        if (transf.eulerAngles.z != 0 || transf.eulerAngles.x != 0)
        {
            targetPosition2 = transf.eulerAngles;
            targetPosition2.z = 0;
            transf.eulerAngles = targetPosition2;
        }

    }


}
