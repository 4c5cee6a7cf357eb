/*
 * Shows or hides one promotion button, chosen by its inspector flags, and opens the matching link
 * when tapped. Update watches the GameUtil flag, or the SaveManager ads setting, for its kind and
 * calls UpdateBtns only when the value differs from the last one seen. UpdateBtns takes store
 * links from GameUtil, which the game manager's ReadXML fills after the remote config loads. The
 * object needs a UISprite and a collider.
 */
using UnityEngine;

public class GameMarketingButton : MonoBehaviour {
	public bool isFacebookShare;
	
	public bool isFacebookBtn;
	public bool isAndroidBtn;
	public bool isiOSBtn;
	public bool isMoreGamesBtn;
	public bool isAdsBtn;
	
	public bool isFacebookStuff;
	public bool isGooglePlusStuff;
	
	/// <summary>
	/// Last values seen by Update. They start false, so a flag that is already true at startup
	/// causes one more UpdateBtns on the first frame.
	/// </summary>
	bool showFacebookStuff;
	bool showGooglePlusStuff;
	
	bool showFacebookButtons;
	bool showAndroidButtons;
	bool showiOSButtons;
	bool showMoreGamesButtons;
	bool showAdsButtons;
	
	string link;
	UISprite sprite;

	void Start(){
		sprite = this.GetComponent<UISprite>();
		UpdateBtns();
	}
	
	void Update(){
		// Only the first matching kind in this order is watched, e.g. a button with both
		// isFacebookShare and isAndroidBtn set reacts only to GameUtil.showFacebookStuff.
		if(isFacebookStuff || isFacebookShare){
			if(GameUtil.showFacebookStuff!=showFacebookStuff){
				UpdateBtns();
				showFacebookStuff = GameUtil.showFacebookStuff;
			}
		}else if(isGooglePlusStuff){
			if(GameUtil.showGooglePlusStuff!=showGooglePlusStuff){
				UpdateBtns();
				showGooglePlusStuff = GameUtil.showGooglePlusStuff;
			}
		}else if(isFacebookBtn){
			if(GameUtil.showFacebookPromoteButtons!=showFacebookButtons){
				UpdateBtns();
				showFacebookButtons = GameUtil.showFacebookPromoteButtons;
			}
		}else if(isAndroidBtn){
			if(GameUtil.showAndroidPromoteButtons!=showAndroidButtons){
				UpdateBtns();
				showAndroidButtons = GameUtil.showAndroidPromoteButtons;
			}
		}else if(isiOSBtn){
			if(GameUtil.showiOSPromoteButtons!=showiOSButtons){
				UpdateBtns();
				showiOSButtons = GameUtil.showiOSPromoteButtons;
			}
		}else if(isMoreGamesBtn){
			if(GameUtil.showMoreGamesPromoteButtons!=showMoreGamesButtons){
				UpdateBtns();
				showMoreGamesButtons = GameUtil.showMoreGamesPromoteButtons;
			}
		}else if(isAdsBtn) {
			if(SaveManager.GetHasAds()!=showAdsButtons){
				UpdateBtns();
				showAdsButtons = SaveManager.GetHasAds();
			}
		}
	}
	
	/// <summary>
	/// The first chain sets isActive for the stuff and share kinds, and the second overrides it for
	/// store, more-games and ads kinds. A link is replaced only by a non-empty value, so an earlier
	/// link survives a later empty one.
	/// </summary>
	void UpdateBtns(){
		bool isActive = false;
		if(isFacebookStuff){
			if(GameUtil.showFacebookStuff){
				isActive = true;
			}else isActive=false;
		}else if(isGooglePlusStuff){
			if(GameUtil.showGooglePlusStuff){
				isActive = true;
			}else isActive=false;
		}else if(isFacebookShare){
			if(!string.IsNullOrEmpty(GameUtil.linkFacebook)){
				link = GameUtil.linkFacebook;
			}
			isActive = true;
		}
		
		if(isFacebookBtn){
			if(!string.IsNullOrEmpty(GameUtil.linkFacebook)){
				link = GameUtil.linkFacebook;
			}
			if(GameUtil.showFacebookPromoteButtons){
				isActive = true;
			}else isActive = false;
		}else if(isAndroidBtn){
			if(!string.IsNullOrEmpty(GameUtil.linkAndroid)){
				link = GameUtil.linkAndroid;
			}
			if(GameUtil.showAndroidPromoteButtons){
				isActive = true;
			}else isActive = false;
		}else if(isiOSBtn){
			if(!string.IsNullOrEmpty(GameUtil.linkIOS)){
				link = GameUtil.linkIOS;
			}
			if(GameUtil.showiOSPromoteButtons){
				isActive = true;
			}else isActive = false;
		}else if(isMoreGamesBtn){
			link = "http://www.garvazo.com";
			if(GameUtil.showMoreGamesPromoteButtons){
				isActive = true;
			}else isActive = false;
		}else if(isAdsBtn){
			if(SaveManager.GetHasAds()) {
				isActive = true;
			}else isActive = false;
		}
		// The collider is turned off along with the sprite so a hidden button takes no clicks.
		if(isActive){
			collider.enabled = true;
			sprite.enabled = true;
		}else {
			sprite.enabled = false;
			collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Share uses GameUtil.facebookShare when the last observed showFacebookStuff was true and
	/// opens a fixed page otherwise. The ads kind does nothing here, and other kinds open link only
	/// when it is set.
	/// </summary>
	void OnClick(){
		if(isFacebookStuff || isGooglePlusStuff){
			return;
		}else if(isAdsBtn) {
		}else if(isFacebookShare) {

			if(showFacebookStuff){
				GameUtil.facebookShare();
			}else {
				link = "https://www.facebook.com/worldofhunting.game";
				Application.OpenURL(link);
			}
		}else if(!string.IsNullOrEmpty(link)){
			Application.OpenURL(link);
		}
	}
}
