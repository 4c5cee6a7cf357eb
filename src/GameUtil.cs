/*
 * Static helper shared by the game's scenes for platform tasks. Init runs once: it reshapes the
 * host web page, restores saved store links and starts the Facebook SDK, whose completion callback
 * sets isInit, injects the page layout and sets the promote flags that menu code reads. Ad state
 * lives in static fields: a Google Mobile Ads banner and interstitial, whose handlers track
 * visibility and request a fresh interstitial after each one closes, plus a texture carousel
 * stepped by adsCarousel. Coroutines are handed to GameManager.Instance, because a static class
 * cannot start coroutines itself. A play counter kept through SaveManager is advanced by openPopup
 * and set to -1 by the rate popup callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnionAssets.FLE;
using GoogleMobileAds.Api;

public static class GameUtil
{	
	// Please change this to yours
	private const string MY_BANNERS_AD_UNIT_ID_Android = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID_Android = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	private const string SENDER_ID = "YOUR_GCM_SENDER_ID";
	
	private const string MY_BANNERS_AD_UNIT_ID_iOS = "YOUR_IOS_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID_iOS = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
	
	public const string SHOW_BANNER = "B";
	public const string HIDE_BANNER = "H";
	public const string SHOW_INTERSTITIAL = "I";
	
	private static bool existScreen = false;
	public static bool isInit = false;
	
	public static string gameName = "WorldOfHunting";
	/// <summary>
	/// Sent as a form field on registration, appended to the statistics URL and written into the
	/// injected page script as gameid.
	/// </summary>
	public static string gameId = "19";
	/// <summary>
	/// Hex colour without the leading '#'; the injected CSS adds it.
	/// </summary>
	public static string gameBgColor = "030301";
	
	private static string rateText = "If you enjoy playing, please take a moment to rate it. Thanks for your support!";
	private static string rateUrlAndroid = "market://details?id=com.example.worldofhunting";

	/// <summary>
	/// With timePlayed 5 and timePlayedFirst 2, openPopup's schedule test matches on plays 2, 7,
	/// 12, and so on.
	/// </summary>
	private static int timePlayed = 5;
	private static int timePlayedFirst = 2;
	
	private static int initTimes = 2;
	
	private static BannerView bannerView;
	private static InterstitialAd interstitial;
	
	/// <summary>
	/// Index into adsTexture of the texture on display; it starts at -1 so the first adsCarousel
	/// step lands on 0.
	/// </summary>
	public static int currentAdsId = -1;
	
	/// <summary>
	/// Seconds adsCarousel waits before switching textures.
	/// </summary>
	public static int delayAds = 1;
	
	private static bool IsRegistred = false;
	
	/// <summary>
	/// Guards Init's body so it runs once while this flag stays true; isInit is a separate flag,
	/// set by the Facebook SDK callback.
	/// </summary>
	public static bool init = false;
	
	public static string linkFacebook = string.Empty, linkAndroid = string.Empty, linkIOS = string.Empty;
	public static Texture2D bannerTexture = null;
	public static Texture2D[] adsWebTexture = null;
	public static string[] adsWebStrings = null;
	public static Texture2D[] adsTexture = null;
	public static string[] adsStrings = null;
	/// <summary>
	/// False while adsCarousel is waiting, true once a new texture is in place; Init resets it to
	/// false.
	/// </summary>
	public static bool enableAds = false;
	
	public static bool showFacebookStuff = false, 
					showGooglePlusStuff = false, 
					showFacebookPromoteButtons = false, 
					showMoreGamesPromoteButtons = false,
					showAndroidPromoteButtons = false,
					showiOSPromoteButtons = false;
	
	public static string vitalityLinkFacebook = "https://www.facebook.com/examplestudiogames", 
						vitalityLinkGooglePlus = "https://plus.google.com/100000000000000000000", 
						vitalityLinkTwitter = "https://twitter.com/examplestudiogames", 
						vitalityLinkMoreGames = "http://www.studio.example/";
	
	private static string sharePictureLink = "http://www.studio.example/reclm/mobile/world-of-hunting-banner-for-facebook-shares-512x512.jpg";
	/// <summary>
	/// Target opened by BannerButton; nothing opens while it is null or empty.
	/// </summary>
	public static string link;
	public static bool isPlayingGame = false;
	/// <summary>
	/// Both flags are written only by the banner event handlers below.
	/// </summary>
	private static bool bannerInit = false;
	private static bool bannerIsOnScreen = false;
	
	public static void Init()
	{
		if (!init)
		{
			init = true;

			// Script for the host page: it sets the player container's background and pins the
			// player to 950 by 534 pixels, centred, reapplying this on every window resize and
			// once straight away.
			string jsCode = @"
					var css11 = document.createElement('style');
					css11.type = 'text/css';
					css11.innerHTML = 'div.content div#unityPlayerEmbed  {background-color:#19202a !important;}';
					document.body.appendChild(css11);

		            window.onresize = function() {
		              var unity = UnityObject2.instances[0].getUnity();

		              var width =  window.innerWidth;
		              var height = window.innerHeight;

		              var appWidth = " + 950 + @";
		              var appHeight = " + 534 + @";

		              unity.style.width = appWidth + ""px"";
		              unity.style.height = appHeight + ""px"";
					  unity.style.margin = ""0 auto"";
		            }

		            window.onresize(); // force it to resize now";
            Application.ExternalCall(jsCode);
			
			// Saved links replace the empty defaults only when present, so a missing value leaves
			// string.Empty rather than null.
			if(!String.IsNullOrEmpty(SaveManager.GetlinkAndroid()))
			{
				linkAndroid = SaveManager.GetlinkAndroid();
			}
			
			if(!String.IsNullOrEmpty(SaveManager.GetlinkIOS()))
			{
				linkIOS = SaveManager.GetlinkIOS();
			}
			
			showMoreGamesPromoteButtons = true;
			
			// OnInitComplete runs when the SDK is ready; until then isInit stays false and
			// facebookShare falls back to linkFacebook.
			FB.Init(OnInitComplete, OnHideUnity, null);
			
			initAds();
		
			enableAds = false;
			
			delayAds = 1;
			currentAdsId = -1;
		}
		
		// This sits outside the guard, so every call keeps the screen from sleeping.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public static void RemoveAds()
	{
	}
	
	public static void AddAds()
	{
	}
	
	/// <summary>
	/// Coroutine that steps the ad texture cyclically after delayAds seconds, for example with
	/// three textures: -1, 0, 1, 2, 0. adsTexture must be set and non-empty.
	/// </summary>
	public static IEnumerator adsCarousel(GameObject ads)
    {
		enableAds = false;
		yield return new WaitForSeconds(delayAds);
		
		// The last index wraps back to the first.
		if(currentAdsId == adsTexture.Length-1)
		{
			currentAdsId = 0;
		}
		else
		{
			currentAdsId++;
		}
		
		ads.renderer.material.mainTexture = adsTexture[currentAdsId];
		
		enableAds = true;
	}
	
	/// <summary>
	/// Delays openPopup by 2 seconds when run through a MonoBehaviour's StartCoroutine.
	/// </summary>
	public static IEnumerator Wait()
	{
		yield return new WaitForSeconds(2f);
		
		openPopup();
	}
	
	private static void initAds()
	{
	}
	
	//simple ExitGame logic: quit application
	public static void ExitGame()
    {
     	Application.Quit();
    }
	
	public static void showAd(string type)
	{
	}
	
	private static void showBanner(bool bannerViz)
	{
		// bannerView must already exist from RequestBanner.
		if (bannerViz == true)
		{
			bannerView.Show();
		}
		else
		{
			bannerView.Hide();
		}
	}
	
	private static void showInterstitial()
	{
		// Each outside request starts with a fresh count, so it gets up to three load waits.
		tryTime = 0;
		ShowInterstitial();
	}
	
	/// <summary>
	/// tryTime counts WaitInterstitial retries while no interstitial is loaded; startTime holds
	/// Time.time at the last show and feeds the 2-second gate in ShowInterstitial.
	/// </summary>
	private static int tryTime = 0;
	private static float startTime = 0.0f;
	
	public static void facebookShare()
	{
		// Posts to the feed only once the SDK is initialised and the user is logged in; before
		// initialisation it opens linkFacebook when set.
		if(isInit)
		{
			if (FB.IsLoggedIn)
			{
				FB.Feed(string.Empty, "https://apps.facebook.com/worldofhunting/", "I'm playing World Of Hunting come and experience the thrill of hunting!", "studio.example", "Start playing now to earn all the trophies!", sharePictureLink);
			}
			else
			{
				// LoginCallbackShare calls this method again once a login succeeds, so the post
				// follows the login; a refused login ends there.
				FB.Login("public_profile,publish_actions", LoginCallbackShare);
			}
		}
		else
		{
			if(!String.IsNullOrEmpty(linkFacebook))
			{
				Application.OpenURL(linkFacebook);
			}
		}
	}
	
	public static void googleplusShareForCoins()
	{
	}
	
	private static void OnShareGPOK()
    {
    }
	
	public static void openPopup() 
	{
		// A count of -1 marks that the rate popup has been answered; from then on the counter is
		// neither checked nor advanced.
		int tp = SaveManager.GetTimePlayed();
		
		if(tp != -1)
		{
			// Worked case: tp 7 gives (7 - 2) % 5 == 0, a match; tp 8 gives 1, no match.
			if((tp-timePlayedFirst)%timePlayed == 0 || tp == timePlayedFirst)
			{
				if(tp != 0)
				{
				}
			}
			tp = SaveManager.GetTimePlayed();
			if(tp != -1)
			{
				// The count grows by one per call until it is set to -1.
				tp ++;
		
				SaveManager.SetTimePlayed(tp);
			}
		}
	}
	
	private static void OnRatePopUpCloseAndroid (CEvent e) 
	{
        (e.dispatcher as AndroidRateUsPopUp).removeEventListener(BaseEventDispatcher.COMPLETE, OnRatePopUpCloseAndroid);

        OnRatePopUpClose(e.data.ToString());
    }
	
	private static void OnRatePopUpCloseiOS (CEvent e) 
	{
        (e.dispatcher as IOSRateUsPopUp).removeEventListener(BaseEventDispatcher.COMPLETE, OnRatePopUpCloseiOS);
     
        OnRatePopUpClose(e.data.ToString());
    }
	
	/// <summary>
	/// Any result except REMIND writes -1, which stops openPopup from counting.
	/// </summary>
	private static void OnRatePopUpClose(string result)
    {
        if (result != "REMIND")
        {
            SaveManager.SetTimePlayed(-1);
        }
    }
	
	public static void BannerButton()
	{
		if(!String.IsNullOrEmpty(link))
		{
	        Application.OpenURL(link);
		}
	}
	
	public static void AdsButton(int btn)
	{
		// adsWebStrings must be set and btn must be a valid index into it.
		if(!String.IsNullOrEmpty(adsWebStrings[btn]))
		{
	        Application.OpenURL(adsWebStrings[btn]);
		}
	}
	
	/// <summary>
	/// Posts the push registration id with gameId as a form, handing the request to a GameManager
	/// coroutine to run.
	/// </summary>
	private static void OnRegistration (CEvent e) 
	{
		string regId = GoogleCloudMessageService.instance.registrationId;
		
		string url = "http://www.partner.example/gcm/register.php";
		
		WWWForm form = new WWWForm();
    	form.AddField( "regId", regId );
    	form.AddField( "gameId", gameId );

		WWW www = new WWW(url, form);
	    GameManager.Instance.StartCoroutine(GameManager.Instance.WaitForRequest(www));
	}
	
	public static IEnumerator Statistics()
    {
		// The domain field carries only the host of the page URL, reduced by formatUrl.
		string url = "https://www.studio.example/gactive/gat_data.php?game_id=" + gameId + "&domain=" + formatUrl(Application.absoluteURL);
		
		WWWForm form = new WWWForm();
		
		WWW www = new WWW(url, form);
    	// Waits for the request to finish; the response is not read.
    	yield return www;
	}
	
	public static string formatUrl(string url)
	{
		if(url.Contains("https://"))
		{
			url = url.Replace("https://","");
			// Cuts at the first slash after the scheme, so a slash must follow the host.
			url = url.Substring(0,url.IndexOf('/'));
		}
		else if(url.Contains("http://"))
		{
			url = url.Replace("http://","");
			url = url.Substring(0,url.IndexOf('/'));
		}
		
		return url;
	}
	
	private static void OnHideUnity(bool isGameShown)
    {
    }
	
	private static void LoginCallbackShare(FBResult result)
    {
        if (FB.IsLoggedIn)
		{
			facebookShare();
        }
    }
	
	/// <summary>
	/// Completes initialisation, then starts a share straight away.
	/// </summary>
	private static void OnInitCompleteSh()
    {
		OnInitComplete();
		facebookShare();
    }
	
	private static void OnInitComplete()
    {
        isInit = true;

		injectionFb();
    }
	
	/// <summary>
	/// Builds the number one digit at a time: "123" gives 1, then 12, then 123; 48 is the code of
	/// '0'. It expects only the characters '0' to '9'.
	/// </summary>
	public static int IntParseFast(string value)
    {
	    int result = 0;
	    for (int i = 0; i < value.Length; i++)
        {
	        char letter = value[i];
	        result = 10 * result + (letter - 48);
	    }
		
	    return result;
	}
	
	/// <summary>
	/// Runs once the SDK is ready. It styles the page and surrounds the player with header, side,
	/// bottom and clear blocks, each holding an iframe whose URL carries the game id and a random
	/// number, so the URL differs on each load.
	/// </summary>
	private static void injectionFb()
	{
		// The side blocks sit at 50% plus or minus 475 pixels, half the 950-pixel player width, so
		// they border it. Each insert index is read after the earlier inserts, so reordering the
		// blocks moves the later ones.
		string jsCode = @"
var gameid=" + gameId + @"
var css10 = document.createElement('style');
css10.type = 'text/css';
css10.innerHTML = 'div.content div#unityPlayerEmbed  { background-color:#" + gameBgColor + @" !important; width: 100%; height:100%; tex-align:center; position: relative; overflow: hidden; } div.content div#unityPlayerEmbed embed {width:950px; height:534px; margin: 0 auto; display: inline-block;} div.content, iframe#iframe_canvas, div#contentArea, div#pagelet_canvas_content, div#app_content_FACEBOOK_APP_ID, div#pagelet_iframe_canvas_content {background-color:#" + gameBgColor + @" !important;}';
document.body.appendChild(css10);

var headerElement = document.createElement('div');
headerElement.className = 'topdiv';
var css = document.createElement('style');
css.type = 'text/css';
css.innerHTML = '.topdiv { width: 100%; height: 75px; text-align:center; display: inline-block;}';
document.body.appendChild(css);
headerElement.innerHTML = ('<iframe src=\'https://www.studio.example/reclm/fb_top_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var bodyhtml = document.getElementById('unityPlayerEmbed');
var insertionPoint = bodyhtml.children[0];
bodyhtml.insertBefore(headerElement, insertionPoint);

var rightElement = document.createElement('div');
rightElement.className = 'rightdiv';
var css3 = document.createElement('style');
css3.type = 'text/css';
css3.innerHTML = '.rightdiv { display: inline-block; position: absolute; width:160px; left: calc(50% + 475px); }';
document.body.appendChild(css3);
rightElement.innerHTML = ('<iframe src=\'https://www.studio.example/reclm/fb_right_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var insertionPoint3 = bodyhtml.children[2];
bodyhtml.insertBefore(rightElement, insertionPoint3);

var leftElement = document.createElement('div');
leftElement.className = 'leftdiv';
var css4 = document.createElement('style');
css4.type = 'text/css';
css4.innerHTML = '.leftdiv { display: inline-block; position: absolute; width:160px; right: calc(50% + 475px); }';
document.body.appendChild(css4);
leftElement.innerHTML = ('<iframe src=\'https://www.studio.example/reclm/fb_left_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var insertionPoint4 = bodyhtml.children[1];
bodyhtml.insertBefore(leftElement, insertionPoint4);

var bottomElement = document.createElement('div');
bottomElement.className = 'bottomdiv';
var css2 = document.createElement('style');
css2.type = 'text/css';
css2.innerHTML = '.bottomdiv { width: 100%; height:812px; text-align:center; display: inline-block; }';
document.body.appendChild(css2);
bottomElement.innerHTML = ('<iframe src=\'https://www.studio.example/reclm/fb_bottom_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var insertionPoint2 = bodyhtml.children[4];
bodyhtml.insertBefore(bottomElement, insertionPoint2);

var clearElement = document.createElement('div');
clearElement.className = 'cleardiv';
var css6 = document.createElement('style');
css6.type = 'text/css';
css6.innerHTML = '.cleardiv { clear: both;}';
document.body.appendChild(css6);
var insertionPoint5 = bodyhtml.children[4];
bodyhtml.insertBefore(clearElement, insertionPoint5);
			";
        Application.ExternalEval(jsCode);
		
		// Leaves only the Facebook flag on, so menus, such as the credits panel, switch to their
		// Facebook variants, and web ads are hidden.
		showFacebookStuff = true;
		showGooglePlusStuff = false;
		showiOSPromoteButtons = false;
		showAndroidPromoteButtons = false;
		showFacebookPromoteButtons = false;
		showMoreGamesPromoteButtons = false;
		
		GameManager.Instance.hideAdsWeb();
	}
	
	/// <summary>
	/// Creates a smart banner at the bottom of the screen, attaches the banner handlers, then
	/// starts loading.
	/// </summary>
	private static void RequestBanner()
	    {
	        string adUnitId = "unexpected_platform";
	
	        // Create a smart banner at the bottom of the screen.
	        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
	        // Register for ad events.
	        bannerView.AdLoaded += HandleAdLoaded;
	        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
	        bannerView.AdOpened += HandleAdOpened;
	        bannerView.AdClosing += HandleAdClosing;
	        bannerView.AdClosed += HandleAdClosed;
	        bannerView.AdLeftApplication += HandleAdLeftApplication;
	        // Load a banner ad.
	        bannerView.LoadAd(createAdRequest());
	    }
	
	
	/// <summary>
	/// Each new interstitial gets the handlers again, including the one that replaces it on close.
	/// </summary>
	private static void RequestInterstitial()
	    {
	        string adUnitId = "unexpected_platform";
	
	        // Create an interstitial.
	        interstitial = new InterstitialAd(adUnitId);
	        // Register for ad events.
	        interstitial.AdLoaded += HandleInterstitialLoaded;
	        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
	        interstitial.AdOpened += HandleInterstitialOpened;
	        interstitial.AdClosing += HandleInterstitialClosing;
	        interstitial.AdClosed += HandleInterstitialClosed;
	        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
	        // Load an interstitial ad.
	        interstitial.LoadAd(createAdRequest());
	    }
	
	
	private static AdRequest createAdRequest()
	    {
	        // A request with no targeting or test settings.
	        return new AdRequest.Builder().Build();
	    }
	
	
	/// <summary>
	/// Gate for ShowInterstitial: true means a show may go ahead; it turns false after a show and
	/// when checkTime runs.
	/// </summary>
	private static bool oneTime = true;
	private static void checkTime()
	{
		// Closes the gate; it reopens on the first ShowInterstitial call more than 2 seconds after
		// the last startTime.
		oneTime = false;
	}
	
	/// <summary>
	/// Shows the interstitial when one is loaded and the gate is open; otherwise it asks
	/// GameManager to wait and retry, at most three times per showInterstitial call.
	/// </summary>
	private static void ShowInterstitial()
	{
		if(!oneTime)
		{
			// Worked case: shown at Time.time 10, a call at 11 returns here, while a call at 12.5
			// reopens the gate.
			if((startTime+2f)<Time.time)
			{
				oneTime = true;
			}
			else
			{
				return;
			}
		}
		
		if (interstitial != null && oneTime)
        {
			if (interstitial.IsLoaded())
			{
				startTime = Time.time;
				oneTime = false;
				tryTime = 0;
	            interstitial.Show();
			}
			else
			{
				// The retry itself lives in GameManager.WaitInterstitial; tryTime caps how many
				// waits start.
				if(tryTime < 3)
				{
					GameManager.Instance.StartCoroutine(GameManager.Instance.WaitInterstitial());
					tryTime++;
			
				}
			}
        }
	}
	
	// Handle banner ad events.

	private static void HandleAdLoaded(object sender, EventArgs args)
    {
        // Marks the banner as created and showing once its first ad arrives.
        bannerInit = true;
		bannerIsOnScreen = true;
    }

    private static void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    private static void HandleAdOpened(object sender, EventArgs args)
    {
		// An opened banner ad counts as on screen.
		bannerIsOnScreen = true;
    }

    private static void HandleAdClosing(object sender, EventArgs args)
    {
        
    }

    private static void HandleAdClosed(object sender, EventArgs args)
    {
		// Cleared when the banner's ad closes.
		bannerIsOnScreen = false;
    }

    private static void HandleAdLeftApplication(object sender, EventArgs args)
    {
        
    }
	
	// Handle interstitial ad events.

    private static void HandleInterstitialLoaded(object sender, EventArgs args)
    {
    }

    private static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    private static void HandleInterstitialOpened(object sender, EventArgs args)
    {
    }

    private static void HandleInterstitialClosing(object sender, EventArgs args)
    {
    }

    private static void HandleInterstitialClosed(object sender, EventArgs args)
    {
		// An interstitial object is shown only once, so the closed one is destroyed and a new one
		// is requested and loaded for the next show.
		interstitial.Destroy();
		
		RequestInterstitial();
    }

    private static void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
    }
}
