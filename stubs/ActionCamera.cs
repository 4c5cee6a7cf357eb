// Stand-in for the bullet-time action camera kit: the camera, its presets, bullet hit receivers and the bullet.
using UnityEngine;

public class AS_ActionCamera : MonoBehaviour
{
    public bool InAction, Detected;
    public GameObject ObjectTarget, ObjectFollowing;
    public Vector3 PositionOffset;
    public float FollowingMult = 1f, FollowingReduceMult = 1f;
    float actionEnd, slowEnd;
    bool slowing;

    // The action lasts that many real (unscaled) seconds.
    public void ActionBullet(float seconds)
    {
        InAction = true;
        actionEnd = Time.realtimeSinceStartup + seconds;
    }

    // Game time runs at scale for that many real seconds, then at 1 again.
    public void Slowmotion(float scale, float seconds)
    {
        Time.timeScale = scale;
        slowing = true;
        slowEnd = Time.realtimeSinceStartup + seconds;
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        if (InAction && now >= actionEnd) InAction = false;
        if (slowing && now >= slowEnd)
        {
            slowing = false;
            Time.timeScale = 1f;
        }
        if (ObjectFollowing) transform.position = ObjectFollowing.transform.position + PositionOffset;
        if (ObjectTarget) transform.LookAt(ObjectTarget.transform.position);
    }
}

public class AS_ActionPreset : MonoBehaviour
{
    AS_ActionCamera actionCam;

    public AS_ActionCamera ActionCam
    {
        get
        {
            if (!actionCam) actionCam = GetComponent<AS_ActionCamera>();
            return actionCam;
        }
    }

    public virtual void Shoot(GameObject bullet)
    {
        if (ActionCam) ActionCam.Detected = false;
    }

    public virtual void FirstDetected(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (ActionCam) ActionCam.Detected = true;
    }

    public virtual void TargetDetected(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (ActionCam) ActionCam.Detected = true;
    }

    public virtual void TargetHited(GameObject target, GameObject bullet, AS_BulletHiter hiter) { }

    // Keeps a camera position at least 1 unit above the terrain's surface.
    public Vector3 TerrainFloor(Vector3 position)
    {
        Terrain terrain = Terrain.activeTerrain;
        if (terrain)
        {
            float floor = terrain.transform.position.y + terrain.SampleHeight(position) + 1f;
            if (position.y < floor) position.y = floor;
        }
        return position;
    }
}

public class AS_BulletHiter : MonoBehaviour
{
    public GameObject RootObject;
    public Vector3 PositionFocusOffset;

    public virtual void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
        Engine.Print("Hit: " + gameObject.name);
    }
}

public class AS_Bullet : MonoBehaviour { }
