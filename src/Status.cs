/*
 * Tracks an animal's wound state and animation clips, and drives its Enemy. ApplyDamage either
 * wounds the animal (clip 2, then running), sends it running at base speed plus 3 for coolingtime
 * seconds, or kills it. Dead plays clip 4, marks the Enemy dead, points the action camera at it
 * and reports the score to GameMenu. Once the clip has ended and ten more seconds have passed, the
 * animal is disabled and parked for reuse. animNames needs at least five clips.
 */
using UnityEngine;
using System.Collections;

public class Status : MonoBehaviour
{
    public bool oneHitDead = false;
    public bool oneHitDeadOnMobile = false;
    public int hp = 100;
    public Animation anim;
    public AnimationClip[] animNames;

    public int coolingtime = 5;
    public int scoreTime = 5;

    [HideInInspector]
    public int currAnim = -1;

    public AudioClip[] hitsound;

    private Enemy en; 
    [HideInInspector]
	public int damage = 0;

    private Vector3 velositydamage;
    private void Awake()
    {
        en = GetComponent<Enemy>();
    }

    private void setMode()
    {
        animNames[0].wrapMode = WrapMode.Loop;
        animNames[1].wrapMode = WrapMode.Loop;
        animNames[2].wrapMode = WrapMode.Once;
        animNames[3].wrapMode = WrapMode.Loop;
        animNames[4].wrapMode = WrapMode.Once;
    }

	private int kills = 0;
    private AS_ActionCamera actioncam;

    public void Start()
    {
        setMode();
        StartAnimation(0);
        damage = 0;		
    }

    public void Reset(Vector3 poz)
    {
        en.Reset(poz);
        StartAnimation(0);
        damage = 0;
    }

    public void ApplyDamageKill()
    {
        Dead(0);
    }

    public void ApplyDamage(int dmg)
    {
        if (en.isDead) return; //if he is already dead then nothing happen
        // With dmg 0, the first hit wounds and the second kills, unless oneHitDead kills at once.
        // dmg 1 always kills. dmg 2 only makes an idle or animation-3 animal run.
        if (dmg == 0)
        {
            if (oneHitDead)
            {
                Dead(dmg);
            }
            else if (damage >= 1)
            {
                Dead(dmg);
            }
            else 
            {
                StartAnimation(2);
                damage++;
                // The same 0.5 cut Enemy uses, applied only when the base speed is above 0.9.
                if (en.orSpeed > 0.9f) en.Speed = en.orSpeed - 0.5f;
            }
        }
        else if (dmg == 1)
        {
            Dead(dmg);
        }
        else if (dmg == 2 && (currAnim == 0 || currAnim == 3)) //on second hit animal is running!
        {
            StartAnimation(1);
            en.Speed = en.orSpeed + 3;
        }
    }

    private string getName(int type)
    {
        // Any type outside 1..4 falls back to clip 0.
        if (type>0 && type<=4) return animNames[type].name;
        return animNames[0].name;
    }

    public void StartAnimation(int type)
    {
        
        // Because the coroutines are started by name, they can be stopped by name. Each new
        // animation cancels the pending run timer and the previous PlayAnimation.
        StopCoroutine("WaitRun");
        if (type == 1)
            StartCoroutine("WaitRun");

        StopCoroutine("PlayAnimation");
        StartCoroutine("PlayAnimation", type); 
            
    }

    IEnumerator WaitRun()
    {
        yield return new WaitForSeconds(coolingtime);
        StartAnimation(0);
        en.Speed = en.orSpeed;
    }

    public IEnumerator PlayAnimation(int type)
    {
        int lastAnim = currAnim;
        anim.Play(getName(type));
        if (type == 4)
        {
            yield return new WaitForSeconds(anim[getName(type)].clip.length);
            anim.Stop();
        }
        else if (currAnim!=-1 && type == 2)
        {
            yield return new WaitForSeconds(anim[getName(type)].clip.length);
            lastAnim = 1;
            type = lastAnim;
            anim.Play(getName(lastAnim));
            en.Speed = en.orSpeed + 3;
        }
        // Type 2 is recorded here as 1, because the run clip replaced it.
        currAnim = type;
    }

    public void Dead(int dmg)
    {
        if (!en.isDead)
        {
            StartAnimation(4);
            en.isDead = true;
            en.Speed = 0;
            // Looks up the scene's action camera on every death and makes it follow this animal.
            actioncam = (AS_ActionCamera)FindObjectOfType(typeof(AS_ActionCamera));
            actioncam.ObjectTarget = gameObject;

            // dmg 0 and 1 both score, and differ only in the last flag. ApplyDamageKill passes 0.
            // Any other value scores nothing.
            if (dmg==1)
            {
                GameMenu.Instance.SetGameScore(gameObject.name,1, scoreTime, true);
                kills++;
            }
            else if (dmg==0)
            {
                GameMenu.Instance.SetGameScore(gameObject.name, 1, scoreTime, false);
                kills++;
            }
            StartCoroutine("Kill");
        }
    }

    IEnumerator Kill()
    {
        // The first wait lets the death clip finish before the body starts to sink.
        yield return new WaitForSeconds(anim[getName(4)].clip.length);
        en.collider.enabled = false;
        en.canRemove = true;
        yield return new WaitForSeconds(10f);
        Die();
    }

    public void Die()
    {
        en.collider.enabled = false;
        en.canRemove = true;
        en.isOnHold = true;
        // The animal is parked at the origin and deactivated, so Spawner's inactive check can pick
        // it again. isOnHold stays true until Reset.
        en.transform.position = new Vector3(0, 0, 0);
        en.gameObject.SetActive(false);
    }
}
