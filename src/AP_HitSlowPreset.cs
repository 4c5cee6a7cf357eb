/*
 * Action-camera preset that moves the camera to the target on detection and slows time, then slows
 * time further on the hit. locked is cleared in Shoot and set only when TargetDetected finds the
 * camera idle and takes it over, so TargetHited can tell whether the camera is already framed on
 * the target. When the camera is not in action at hit time, it is placed at the bullet, offset 5
 * units along the target's forward axis, and aimed at the target.
 */
using UnityEngine;

public class AP_HitSlowPreset : AS_ActionPreset
{
    /// <summary>
    /// Only Shoot clears this; FirstDetected leaves it as it is.
    /// </summary>
    bool locked = false;

    public override void FirstDetected(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (!ActionCam) return;

        if (!ActionCam.InAction)
        {
            ActionCam.ObjectTarget = target;
        }
        base.FirstDetected(target, bullet, hiter);
    }

    public override void Shoot(GameObject bullet)
    {
        if (!ActionCam) return;

        locked = false;

        base.Shoot(bullet);
    }
    public override void TargetDetected(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (!ActionCam) return;

        if (!ActionCam.InAction)
        {
            ActionCam.ObjectTarget = target;

            ActionCam.transform.LookAt(bullet.transform.position);
            ActionCam.transform.position =
                hiter.PositionFocusOffset + target.transform.position + target.transform.forward * 5;
            ActionCam.transform.position = TerrainFloor( ActionCam.transform.position );
            ActionCam.Slowmotion(0.1f, 0.05f);
            ActionCam.ActionBullet(1f);
            locked = true;
        }
        base.TargetDetected(target, bullet, hiter);
    }
    public override void TargetHited(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (!ActionCam) return;

        ActionCam.ObjectTarget = target;
        if (ActionCam.InAction)
        {
            ActionCam.ActionBullet(1.2f);
            ActionCam.Slowmotion(0.01f, 0.034f);
            // Some other path put the camera in action, so it has not been framed on the target
            // yet; it is repositioned the same way TargetDetected does.
            if (!locked)
            {
                ActionCam.transform.LookAt(bullet.transform.position);
                ActionCam.transform.position =
                    hiter.PositionFocusOffset + target.transform.position + target.transform.forward * 5;
                ActionCam.transform.position = TerrainFloor( ActionCam.transform.position );
            }
        }
        else
        {
                ActionCam.transform.LookAt(target.transform.position);
                ActionCam.transform.position = bullet.transform.position + target.transform.forward * 5;
                ActionCam.transform.position = TerrainFloor( ActionCam.transform.position );
            ActionCam.ActionBullet(1.2f);
            ActionCam.Slowmotion(0.01f, 0.034f);
        }
        base.TargetHited(target, bullet, hiter);
    }

}
