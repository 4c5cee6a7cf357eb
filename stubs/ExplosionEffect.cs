// Stand-in for the outside explosion effect on the barrel's effect children: Explode plays it, printed as a line.
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
    public void Explode()
    {
        Engine.Print("Effect: " + gameObject.name + " explodes");
    }
}
