/*
 * Action-camera preset like the hit-slow one, but with a longer slow motion on detection
 * (Slowmotion(0.1f, 1f)), and its hit handler branches on ActionCam.Detected instead of InAction.
 * locked, cleared by Shoot, records that TargetDetected took the idle camera and framed the
 * target, so the hit handler only repositions the camera when some other path started the action.
 * Without detection, the hit places the camera at the bullet, offset 5 units along the target's
 * forward axis, and calls ActionBullet(1.5f).
 */
using UnityEngine;

public class AP_SlowHitPreset : AS_ActionPreset
{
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

            // Set after the camera is framed so TargetHited does not repeat the placement.
            locked = true;
            ActionCam.Slowmotion(0.1f, 1f);
            ActionCam.ActionBullet(1f);
        }
        base.TargetDetected(target, bullet, hiter);
    }
    public override void TargetHited(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (!ActionCam) return;

        ActionCam.ObjectTarget = target;

        if (ActionCam.Detected)
        {
            ActionCam.Slowmotion(0.1f, 0.05f);
            ActionCam.ActionBullet(1f);

            // Detected is set but this preset's TargetDetected did not frame the target, so the
            // same placement is applied here.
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
            ActionCam.ActionBullet(1.5f);
            ActionCam.Slowmotion(0.01f, 0.05f);
        }
        base.TargetHited(target, bullet, hiter);
    }

}
