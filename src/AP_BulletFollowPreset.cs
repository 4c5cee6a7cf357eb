/*
 * Drives an action camera for a bullet-follow shot through the AS_ActionPreset hooks.
 * FirstDetected, when the camera is idle, makes it chase the bullet and sets locked.
 * TargetDetected and TargetHited then branch on locked and on whether ObjectFollowing is still
 * set, either retargeting the chasing camera or jumping it to a spot near the target. Shoot and
 * FirstDetected clear locked, and TargetHited clears ObjectFollowing, so after a hit the next
 * detection in the same shot takes the repositioning branch.
 */
using UnityEngine;

public class AP_BulletFollowPreset : AS_ActionPreset
{
    /// <summary>
    /// Set only when FirstDetected found the camera idle and took it over; cleared by Shoot and at
    /// the start of FirstDetected.
    /// </summary>
    bool locked = false;
    public override void FirstDetected(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (!ActionCam) return;

        locked = false;
        if (!ActionCam.InAction)
        {
            ActionCam.ObjectTarget = bullet;
            ActionCam.ObjectFollowing = bullet;
            // Offset along the bullet's right axis plus its up axis; for unit axes that is a
            // diagonal about 2.83 units long.
            ActionCam.PositionOffset = (bullet.transform.right + bullet.transform.up) * 2;

                ActionCam.transform.LookAt(bullet.transform.position);
                ActionCam.transform.position = bullet.transform.position + (bullet.transform.forward - bullet.transform.forward) * 5 ;

            ActionCam.ActionBullet(1);

            ActionCam.Slowmotion(0.3f,0.5f);
            // Follow multipliers stay low while chasing the bullet and are raised to 80 and 100
            // once the target is detected.
            ActionCam.FollowingReduceMult = 30;
            ActionCam.FollowingMult = 20;
            locked = true;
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

        // This condition and the next are exact complements, so exactly one branch runs.
        if (locked && ActionCam.ObjectFollowing != null)
        {

            ActionCam.ObjectTarget = target;

            ActionCam.FollowingReduceMult = 80;
            ActionCam.FollowingMult = 100;
            ActionCam.Slowmotion(0.3f,0.2f);
            ActionCam.ActionBullet(2f);
        }
        // Used when this preset did not take the camera or a hit already cleared ObjectFollowing:
        // the camera is placed 5 units along the target's forward axis, shifted by the hiter's
        // focus offset, and passed through TerrainFloor.
        if(!locked || ActionCam.ObjectFollowing == null)
        {
            ActionCam.ObjectTarget = target;

                ActionCam.transform.LookAt(bullet.transform.position);
                ActionCam.transform.position =
                    hiter.PositionFocusOffset + target.transform.position + target.transform.forward * 5;
                ActionCam.transform.position = TerrainFloor( ActionCam.transform.position );
            ActionCam.Slowmotion(0.1f,0.05f);
            ActionCam.ActionBullet(2f);

        }
        base.TargetDetected(target, bullet, hiter);
    }
    public override void TargetHited(GameObject target, GameObject bullet, AS_BulletHiter hiter)
    {
        if (!ActionCam) return;

        ActionCam.ObjectTarget = target;

        if(locked && ActionCam.ObjectFollowing != null)
        {
            ActionCam.ActionBullet(0.2f);
            ActionCam.Slowmotion(0.1f, 0.2f);
        }
        if(!locked || ActionCam.ObjectFollowing == null)
        {
                ActionCam.transform.LookAt(target.transform.position);
                ActionCam.transform.position = bullet.transform.position + target.transform.forward * 5;
                ActionCam.transform.position = TerrainFloor( ActionCam.transform.position );
            ActionCam.ActionBullet(1.2f);
            ActionCam.Slowmotion(0.01f,0.034f);
        }
        // Clearing the follow object sends later TargetDetected and TargetHited calls down the
        // repositioning branch until FirstDetected sets it again.
        ActionCam.ObjectFollowing = null;
        base.TargetHited(target, bullet, hiter);
    }

}
