// Stand-in for NGUI (UI widgets): the widgets keep their values; NGUITools.SetActive shows or hides an object.
using UnityEngine;

public class UIPanel : MonoBehaviour { }

public class UILabel : MonoBehaviour { public string text = ""; }

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
    public float alpha = 1f;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
}

public class UISlider : MonoBehaviour { public float value; }

public class UITexture : MonoBehaviour { public Texture mainTexture; }

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go) go.SetActive(state);
    }
}
