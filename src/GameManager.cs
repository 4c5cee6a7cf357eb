/*
 * Drives the settings sliders and promotional content for a scene. While GameUtil.init is false it
 * loads saved data, starts GameUtil's helper coroutines and pulls a remote XML config. ReadXML
 * uses that config to fill store links in GameUtil, then a second XML lists up to three web ad
 * images. Slider callbacks store music, sound and quality values through SaveManager and apply
 * them, with quality applied after a half-second delay by restarting QualityTerrain. Start copies
 * textures already held in GameUtil onto this scene's widgets, and the exit panel, ad buttons and
 * focus handler forward to GameUtil and Time.timeScale.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using UnityEngine;


class GameManager : MonoBehaviour {

	public Camera mainCamera;
	public UISlider[] volumeBars;

	/// <summary>
	/// Static and never decremented, so only the first Start to run in the process assigns
	/// myInstance; every later one just logs the warning.
	/// </summary>
	static int instances;
	
	[HideInInspector]
	public bool existScreen;

	public UIPanel exitPanel;
	public UITexture bannerVitality;
	public UITexture[] ads1WebVitality;
	public UITexture[] ads2WebVitality;
	public UITexture[] ads3WebVitality;
	public GameObject adsVitality;
	[HideInInspector]
	public bool showInterstitial = true;
	[HideInInspector]
	public string xmlUrl = "https://www.garvazo.com/reclm/mobilegames.xml";
	[HideInInspector]
	public string adsWebUrl = "https://www.garvazo.com/reclm/supergames.xml";
	
	private WWW load = null;
	private WWW adsWebload = null;
	private bool bannerLoaded = false;
	private bool adsWebLoaded = false;
	
	private static GameManager myInstance = null;
	/// <summary>
	/// Returns the cached instance and falls back to a scene search when the cache is empty or its
	/// object was destroyed, since a destroyed Unity object compares equal to null.
	/// </summary>
	public static GameManager Instance {
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
			}
			
			return myInstance;
		}
	}
	
	void Awake () {
	
		// One-time setup and the remote fetch run only while GameUtil.init is false; otherwise
		// Awake goes straight to restoring slider values.
		if (!GameUtil.init) {
			SaveManager.CreateAndLoadData();
			GameUtil.Init();
			StartCoroutine(GameUtil.Wait());
			StartCoroutine(GameUtil.Statistics());
			try {
				// The random suffix runs from 1000 to 9998, because the integer upper bound is
				// exclusive, and gives each request a different URL. The try only covers starting
				// the coroutine: LoadXML yields at once, so errors after that are not caught here.
				StartCoroutine(LoadXML(xmlUrl+"?"+UnityEngine.Random.Range(1000,9999)));
			}
			catch(Exception e) {
				
			}
		}
		
		// volumeBars is indexed by role: 0 music, 1 sound effects, 2 quality, matching the
		// OnValueChange handlers.
		volumeBars[0].value = SaveManager.GetMusicVolume();
		AudioController.SetCategoryVolume("Music",volumeBars[0].value);
		
		volumeBars[1].value = SaveManager.GetSFXVolume();
		AudioController.SetCategoryVolume("SFX",volumeBars[1].value);
		
		// The saved quality level is divided by 5 to fit the slider's 0 to 1 range, e.g. level 3
		// gives 0.6.
		volumeBars[2].value = (SaveManager.GetQuality()/5f);
		

		// Started by name so OnValueChangeQuality can stop it with StopCoroutine(string), which
		// only stops coroutines started by name.
		StartCoroutine("QualityTerrain");
	} 

	void Start(){
		instances++;
		
		if (instances > 1)
		{
			Debug.Log("Warning: There are more than one GameManager at the level");
		}
		else
		{
			myInstance = this;
		}

		showInterstitial = true;
		
		if(GameUtil.bannerTexture!=null){
			bannerVitality.mainTexture = GameUtil.bannerTexture;
		}
		
		// Each group is switched on only if its slot holds a texture; ReadXMLAds fills the three
		// slots in order.
		if (!GameUtil.showFacebookStuff && GameUtil.adsWebTexture!=null) {
			foreach(UITexture spr in ads1WebVitality) {
				if(GameUtil.adsWebTexture[0]!=null) {
					spr.mainTexture = GameUtil.adsWebTexture[0];
					spr.gameObject.SetActive(true);
				}
			}
			foreach(UITexture spr in ads2WebVitality) {
				if(GameUtil.adsWebTexture[1]!=null) {
					spr.mainTexture = GameUtil.adsWebTexture[1];
					spr.gameObject.SetActive(true);
				}
			}
			foreach(UITexture spr in ads3WebVitality) {
				if(GameUtil.adsWebTexture[2]!=null) {
					spr.mainTexture = GameUtil.adsWebTexture[2];
					spr.gameObject.SetActive(true);
				}
			}
		}
	}

	
	/// <summary>
	/// Only deactivates the widgets; the textures stay in GameUtil, so Start in a later scene can
	/// show them again.
	/// </summary>
	public void hideAdsWeb() {
		foreach(UITexture spr in ads1WebVitality) {
			spr.gameObject.SetActive(false);
		}
		foreach(UITexture spr in ads2WebVitality) {
			spr.gameObject.SetActive(false);
		}
		foreach(UITexture spr in ads3WebVitality) {
			spr.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Restarting the delayed coroutine means a slider drag applies only the value that stays put
	/// for half a second.
	/// </summary>
	public void OnValueChangeQuality()
	{
		SaveManager.SetQuality(volumeBars[2].value);
		StopCoroutine("QualityTerrain");
		StartCoroutine("QualityTerrain");
	}
	
	/// <summary>
	/// Applies the saved level to QualitySettings and, when a camera is assigned, to terrain
	/// detail, draw distance, sky and fog. Levels other than 5 use linear formulas, e.g. level 2
	/// gives heightmap pixel error 110-44=66 and basemap and far clip distance 160+40=200, while
	/// level 0 gives 110 and 160. Level 5 instead shows the sky object, sets fog to end at 500 and
	/// moves the far clip plane to 1500.
	/// </summary>
	IEnumerator QualityTerrain()
    {
        yield return new WaitForSeconds(0.5f);
		int q = SaveManager.GetQuality();
		QualitySettings.SetQualityLevel(q);
        if(q==0){
        	if (mainCamera) {

				GameMenu.Instance.sky.SetActive(false);
				mainCamera.clearFlags = CameraClearFlags.Skybox;
				RenderSettings.fog = false;
				Terrain.activeTerrain.heightmapPixelError = 110 - 22 * q;
				Terrain.activeTerrain.basemapDistance = 160 + 20 * q;
				mainCamera.farClipPlane = 160 + 20 * q;
        	}
        }
        else if (q==5) {
        	if (mainCamera) {
				 
				GameMenu.Instance.sky.SetActive(true);
				mainCamera.clearFlags = CameraClearFlags.Depth;
				Terrain.activeTerrain.heightmapPixelError = 5.0f;
				Terrain.activeTerrain.basemapDistance = 200.0f;
				mainCamera.farClipPlane = 1500.0f;
				
				RenderSettings.fogEndDistance = 500.0f;
				RenderSettings.fog = true;
        	}
        }
        else {
			if (mainCamera) {
				GameMenu.Instance.sky.SetActive(false);
				mainCamera.clearFlags = CameraClearFlags.Skybox;
				RenderSettings.fog = false;
				Terrain.activeTerrain.heightmapPixelError = 110 - 22 * q;
				Terrain.activeTerrain.basemapDistance = 160 + 20 * q;
				mainCamera.farClipPlane = 160 + 20 * q;
			}
        }
    }

	
	
	public void OnValueChangeMusic()
	{
		SaveManager.SetMusicVolume(volumeBars[0].value);
		AudioController.SetCategoryVolume("Music",volumeBars[0].value);
	}
	
	public void OnValueChangeSFX()
	{
		SaveManager.SetSFXVolume(volumeBars[1].value);
		AudioController.SetCategoryVolume("SFX",volumeBars[1].value);
	}
	
	
	
	void Update () {

		
	}

	/// <summary>
	/// Hides the exit prompt and resumes only when a game is in progress, so dismissing it from a
	/// menu does not unpause anything.
	/// </summary>
	public void NoButton(){
		NGUITools.SetActive(exitPanel.gameObject  , false);
		existScreen = false;
		showInterstitial = true;
		
		if(GameUtil.isPlayingGame) {
			GameMenu.Instance.setPausedGame(false);
		}
	}
	
	public void YesButton(){
		GameUtil.ExitGame();
	}
	
	
	
	public void BannerButton(){
		GameUtil.BannerButton();
	}
	/// <summary>
	/// Slot indexes 0 to 2 follow the same order as the adsWebTexture and adsWebStrings slots
	/// filled by ReadXMLAds.
	/// </summary>
	public void Ads1Button(){
		GameUtil.AdsButton(0);
	}
	public void Ads2Button(){
		GameUtil.AdsButton(1);
	}
	public void Ads3Button(){
		GameUtil.AdsButton(2);
	}
	
	void EnableDisable (GameObject what,bool activate){
		what.SetActive(activate);
	}
	
	/// <summary>
	/// Expects e.data to hold a bool, and the cast throws otherwise. Regaining focus sets timeScale
	/// to 1 whatever it was before.
	/// </summary>
	void OnFocusChanged(UnionAssets.FLE.CEvent e) {
		bool focus = (bool)e.data;
		if(!focus ){
			Time.timeScale = 0;
		}else {
			Time.timeScale = 1;
		}
		
	}
	
	/// <summary>
	/// Waits 1.5 seconds and downloads only when GameUtil.showFacebookStuff is off. A request error
	/// ends the chain here, so ReadXML and the ads fetch it starts never run.
	/// </summary>
	public IEnumerator LoadXML(string filepath) {
		yield return new WaitForSeconds(1.5f);
		if(!GameUtil.showFacebookStuff){
			WWW call = new WWW(filepath);
			yield return call;
			if(call.error ==null){
				StringReader reader = new StringReader(call.text);
				XmlDocument XMLFile = new XmlDocument();
				// A null resolver keeps the parser from fetching external DTDs or entities named
				// in the downloaded text.
				XMLFile.XmlResolver = null;
				XMLFile.Load(reader);
				// Yielding a plain object only resumes on the next frame.
				yield return XMLFile;
				ReadXML(XMLFile);
			}
		}
	}
	
	/// <summary>
	/// Expects a root element named mobile whose third child lists game elements. For the game
	/// whose NUME equals GameUtil.gameName it copies the link element's ANDROID and IOS attributes,
	/// and FACEBOOK only when non-empty. A missing attribute throws, and the catch below ends the
	/// walk but keeps any links already set.
	/// </summary>
	void ReadXML(XmlDocument XMLFile){
		try {
			foreach(XmlNode node in XMLFile)
			{
				if(node.Name.Equals("mobile")) {
					foreach(XmlNode child in node.ChildNodes[2])
					{
						if(child.Name.Equals("game")) {
							if(child.Attributes.GetNamedItem("NUME").Value.Equals(GameUtil.gameName)){
								foreach(XmlNode gamex in child)
								{
									if(gamex.Name.Equals("link")) {
										GameUtil.linkAndroid = gamex.Attributes.GetNamedItem("ANDROID").Value;
										GameUtil.linkIOS = gamex.Attributes.GetNamedItem("IOS").Value;
										if(!string.IsNullOrEmpty(gamex.Attributes.GetNamedItem("FACEBOOK").Value)) {
											GameUtil.linkFacebook = gamex.Attributes.GetNamedItem("FACEBOOK").Value;
										}
									}
								}
							}
							
						}
					}
				}
			}
		}
		catch(Exception e) {
		}
		// Any store link that is non-empty, from this document or set earlier, is saved and its
		// promote flag raised; showFacebookPromoteButtons is raised without any link check.
		if(!GameUtil.showFacebookStuff){
			if(!string.IsNullOrEmpty(GameUtil.linkAndroid)){
				SaveManager.SetlinkAndroid(GameUtil.linkAndroid);
				GameUtil.showAndroidPromoteButtons = true;
			}
			if(!string.IsNullOrEmpty(GameUtil.linkIOS)){
				SaveManager.SetlinkIOS(GameUtil.linkIOS);
				GameUtil.showiOSPromoteButtons = true;
			}
							
			GameUtil.showFacebookPromoteButtons = true;
		}
		// Chained here, so the ads list is fetched only after the config downloaded without error.
		StartCoroutine(LoadXMLAds(adsWebUrl+"?"+UnityEngine.Random.Range(1000,9999)));
	}
	
	public IEnumerator LoadXMLAds(string filepath) {
		if(!GameUtil.showFacebookStuff){
			WWW call = new WWW(filepath);
			yield return call;
			if(call.error ==null){
				StringReader reader = new StringReader(call.text);
				XmlDocument XMLFile = new XmlDocument();
				XMLFile.XmlResolver = null;
				XMLFile.Load(reader);
				yield return XMLFile;
				loadWebAds(XMLFile);
			}
		}
	}
	
	void loadWebAds(XmlDocument XMLFile){
		try {
			StartCoroutine(ReadXMLAds(XMLFile));
		}
		catch(Exception e) {
		}
	}
	
	/// <summary>
	/// Collects LINK and URL from each image under game/ads in document order. It then downloads
	/// each non-empty URL in turn and shows it in the matching widget group as soon as it arrives.
	/// More than three image elements overflow the three-slot arrays and throw.
	/// </summary>
	IEnumerator ReadXMLAds(XmlDocument XMLFile){
			string[] url= {"","",""};
			
			int x = 0;
			
			// New arrays are assigned before downloading, so a slot whose URL is empty or whose
			// download fails stays null, and the null checks leave that group untouched.
			GameUtil.adsWebTexture = new Texture2D[3];
			GameUtil.adsWebStrings = new string[3];
			
			foreach(XmlNode node in XMLFile)
			{
				if(node.Name.Equals("game")) {
					foreach(XmlNode childs in node)
					{
						if(childs.Name.Equals("ads")) {
							foreach(XmlNode child in childs){
								if(child.Name.Equals("image")){

									GameUtil.adsWebStrings[x] = child.Attributes.GetNamedItem("LINK").Value;
									url[x] = child.Attributes.GetNamedItem("URL").Value;
									x++;
								}
							}
							
						}
					}
				}
			}
			
				for(int i=0;i<3;i++) {
					adsWebload=null;
					adsWebLoaded = false;
					if(!string.IsNullOrEmpty(url[i])){
						// Only spaces are encoded, e.g. "a b.png" becomes "a%20b.png".
						url[i] = url[i].Replace(" ","%20");
						adsWebload = new WWW (url[i]);
						yield return adsWebload;
						if(adsWebload.error ==null){
							// LoadImageIntoTexture resizes the texture to the downloaded image, so
							// 120x90 is only a starting size.
							GameUtil.adsWebTexture[i]  = new Texture2D(120,90,TextureFormat.DXT1,false);
							adsWebload.LoadImageIntoTexture(GameUtil.adsWebTexture[i] );
							
							// Checked again for each image because the flag can change while
							// downloads are pending.
							if (!GameUtil.showFacebookStuff) {
								switch(i) {
								case 0:
									foreach(UITexture spr in ads1WebVitality) {
										if(GameUtil.adsWebTexture[0]!=null) {
											spr.mainTexture = GameUtil.adsWebTexture[0];
											spr.gameObject.SetActive(true);
										}
									}
									break;
								case 1:
									foreach(UITexture spr in ads2WebVitality) {
										if(GameUtil.adsWebTexture[1]!=null) {
											spr.mainTexture = GameUtil.adsWebTexture[1];
											spr.gameObject.SetActive(true);
										}
									}
									break;
								case 2:
									foreach(UITexture spr in ads3WebVitality) {
										if(GameUtil.adsWebTexture[2]!=null) {
											spr.mainTexture = GameUtil.adsWebTexture[2];
											spr.gameObject.SetActive(true);
										}
									}
									break;
								}
							}
						}
					}
				}
		yield return 0;
	}
	
	/// <summary>
	/// Loads the XML synchronously with XmlDocument.Load. Under the mobile root it picks image
	/// entries from the first child whose TYPE equals type, keeping the last match, and downloads
	/// it into GameUtil.bannerTexture and the banner widget. When hasAds is set, active ad entries
	/// of that type in the second child supply DELAY and a list of ad images.
	/// </summary>
	public IEnumerator ReadXMLQ(string filepath) {
			XmlDocument XMLFile = new XmlDocument();
			XMLFile.Load(filepath);
			string url = "";
			string type = "";
			bool hasAds = false;
			
			foreach(XmlNode node in XMLFile)
			{
				if(node.Name.Equals("mobile")) {
					foreach(XmlNode child in node.FirstChild)
					{
						if(child.Name.Equals("image")) {
							if(child.Attributes.GetNamedItem("TYPE").Value.Equals(type)){
								url = child.Attributes.GetNamedItem("URL").Value;
								GameUtil.link = child.Attributes.GetNamedItem("LINK").Value;
							}
						}
					}
					if(!string.IsNullOrEmpty(url)) {
						load = new WWW (url);
						yield return load;
						if(load.error ==null){
							GameUtil.bannerTexture  = new Texture2D(300,250,TextureFormat.DXT1,false);
							load.LoadImageIntoTexture(GameUtil.bannerTexture);
							bannerVitality.mainTexture = GameUtil.bannerTexture;
						}
					}
					
					if(hasAds) {
						foreach(XmlNode childs in node.ChildNodes[1])
						{
							if(childs.Name.Equals("ad")) {
								if(childs.Attributes.GetNamedItem("TYPE").Value.Equals(type)) {
									if(childs.Attributes.GetNamedItem("ACTIVE").Value.Equals("true")) {
										
										if(!string.IsNullOrEmpty(childs.Attributes.GetNamedItem("DELAY").Value)) {
											int delay = GameUtil.delayAds;
											// TryParse writes 0 to delay when it fails, but the
											// assignment runs only on success, so an unparsable
											// DELAY keeps the previous GameUtil.delayAds.
											if(int.TryParse(childs.Attributes.GetNamedItem("DELAY").Value,out delay)){
												GameUtil.delayAds = delay;
											}
										}
										
										// Arrays are sized by counting image children first. x is
										// then reused as the write index and advances only on
										// success, e.g. with three images and the second failing,
										// slots 0 and 1 are filled and slot 2 stays null.
										int x = 0;
										foreach(XmlNode child in childs){
											if(child.Name.Equals("image")) {
												x++;
											}
										}
										
										GameUtil.adsTexture = new Texture2D[x];
										GameUtil.adsStrings = new string[x];
										
										x = 0;
										foreach(XmlNode child in childs){
											if(child.Name.Equals("image")) {
												bannerLoaded = false;
												load=null;
												if(!string.IsNullOrEmpty(child.Attributes.GetNamedItem("URL").Value)){
													load = new WWW (child.Attributes.GetNamedItem("URL").Value);
													yield return load;
													if(load.error ==null){
														Texture2D texture = new Texture2D(300,250,TextureFormat.DXT1,false);
														load.LoadImageIntoTexture(texture);
														GameUtil.adsTexture[x]  = texture;
														
														GameUtil.adsStrings[x] = child.Attributes.GetNamedItem("LINK").Value;
														
														// The first stored texture becomes the current ad
														// and is shown on the adsVitality renderer.
														if(x==0) {
															GameUtil.currentAdsId = 0;
		
															adsVitality.renderer.material.mainTexture = GameUtil.adsTexture[0];
														}
														
														x++;
													}
												}
												
											}
											GameUtil.enableAds = true;
										}
									}
								}
							}
						}

					}
				}
			}
	}
	
	
	/// <summary>
	/// Shows the interstitial through GameUtil after 1.5 seconds; it must be run with
	/// StartCoroutine.
	/// </summary>
	public IEnumerator WaitInterstitial()
	{
		yield return new WaitForSeconds(1.5f);
		
		GameUtil.showAd(GameUtil.SHOW_INTERSTITIAL);
	}
	
	/// <summary>
	/// Only waits for the request to finish; the caller reads the result from the WWW it passed in.
	/// </summary>
	public IEnumerator WaitForRequest(WWW www)
    {
        yield return www; 
		
		// check for errors
		if (www.error == null) {
		}		
    }
}
