using UnityEngine;

/// <summary>
/// The trophy list of the results screen; its children are the trophies in level order.
/// </summary>
public class CenterOnItem : MonoBehaviour
{
	public GameObject loading;
	
	[HideInInspector]
	public Transform centeredItem;
	
	private static CenterOnItem myInstance = null;

	public static CenterOnItem Instance {
		get {
			
			if( myInstance == null ) {
				myInstance = FindObjectOfType( typeof( CenterOnItem ) ) as CenterOnItem;
			}
			
			return myInstance;
		}
	}
	
	/// <summary>
	/// Centres the list on trophy tr (one-based) and hides the loading indicator.
	/// </summary>
	public void CenterOn(int tr)
	{
		centeredItem = transform.GetChild(tr - 1);
		loading.SetActive(false);
	}
}
