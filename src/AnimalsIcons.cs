using UnityEngine;

/// <summary>
/// A HUD icon of the round: the sprite of the animal or trophy, and the label with how many are
/// still to hunt.
/// </summary>
public class AnimalsIcons : MonoBehaviour
{
	public UILabel text;
	public UISprite icon;
}
