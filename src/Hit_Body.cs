using UnityEngine;

public class Hit_Body : AS_BulletHiter {


    //this is the preset , define here if gameobject is a head , a body or a feet

    public bool isHead = false;
    public bool isBody = false;
    

    //after hit we need to add damage to status
    Status st;
    void Awake()
    {
        //get the status
        st = RootObject.GetComponent<Status>();
    }
    public override void OnHit(UnityEngine.RaycastHit hit,AS_Bullet bullet)
    {
        // Damage codes: 0 for the body, 1 for the head, 2 for everything else.
        if (st)
        {
            if (isBody)
                st.ApplyDamage(0);
            else if (isHead)
                st.ApplyDamage(1);
            else
                st.ApplyDamage(2);
                
        }

        base.OnHit(hit, bullet);
    }

}
