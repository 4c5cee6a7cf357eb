// Stand-in for the world map widget: Toggle opens or closes the map, printed as a line.
using UnityEngine;

public class UIWorldMap : MonoBehaviour
{
    public bool isOpen;

    public void Toggle()
    {
        isOpen = !isOpen;
        Engine.Print("World map: " + (isOpen ? "open" : "closed"));
    }
}
