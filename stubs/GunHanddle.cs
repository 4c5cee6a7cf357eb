// Stand-in for the gun kit: GunHanddle selects the gun in hand, printed as a line.
using UnityEngine;

public class GunHanddle : MonoBehaviour
{
    public int currentGun;

    public void SwitchGun(int index)
    {
        currentGun = index;
        Engine.Print("Gun: switched to " + index);
    }
}
