/*
 * Bullet hit handler for an explosive object. On a hit it plays the linked explosion's particles
 * and sound, broadcasts Explode when quality is above zero, hides and destroys its own object,
 * then sends StartExplosion and ApplyDamageKill to every collider within 2 units of the position
 * saved in Awake.
 */
using UnityEngine;

public class Hit_Explode : AS_BulletHiter {

    /// <summary>
    /// Captured once in Awake, so the blast centre does not follow the object if it moves.
    /// </summary>
    Vector3 poz;
    public GameObject explosion; //gameobject that contains the particle and audio that we need to start at explosion
    ParticleSystem explosionP;
    AudioSource explosionA;
    private Collider[] hitColliders;

    void Awake()
    {
        explosionP = explosion.particleSystem;
        explosionA = explosion.audio;

        poz = transform.position;
    }
	public override void OnHit(RaycastHit hit,AS_Bullet bullet)
    {
        StartExplosion();
        // Runs after Destroy was requested; Unity defers destruction to the end of the frame, so
        // this still executes.
        ExplosionDamage();
        
		base.OnHit(hit, bullet);
	}

    void ExplosionDamage() {
        hitColliders = Physics.OverlapSphere(poz, 2 );

       for (int i = 0; i < hitColliders.Length; i++) {
           hitColliders[i].SendMessage("StartExplosion",SendMessageOptions.DontRequireReceiver);
           hitColliders[i].SendMessage("ApplyDamageKill",SendMessageOptions.DontRequireReceiver);


       }
    }

    void StartExplosion()
    {
        //start the particle
        explosionP.Play();

        //and the sound
        if (SaveManager.GetSFXVolume() > 0)
        {
            explosionA.volume = SaveManager.GetSFXVolume();
            explosionA.Play();
        }

        if (SaveManager.GetQuality() > 0)
        {
            BroadcastMessage("Explode");
        }

        gameObject.renderer.enabled = false;

        Destroy(gameObject);

    }

}
