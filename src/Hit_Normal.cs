/*
 * Bullet hit handler that adds no behaviour beyond AS_BulletHiter.OnHit.
 */
using UnityEngine;

public class Hit_Normal : AS_BulletHiter {

	public override void OnHit(RaycastHit hit,AS_Bullet bullet)
    {
		base.OnHit(hit, bullet);
	}

}
