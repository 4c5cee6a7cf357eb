using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : Play, IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own folder, and Dispose
	/// deletes it with everything inside.
	/// </summary>
	string dir = Directory.CreateTempSubdirectory("menu").FullName;

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	string File(string name, string text)
	{
		string path = Path.Combine(dir, name);
		System.IO.File.WriteAllText(path, text);
		return "file://" + path;
	}

	// A PNG's signature and IHDR chunk: all LoadImageIntoTexture reads of it.
	string Png(string name, int width, int height)
	{
		// Width goes into bytes 18–19 and height into 22–23, high byte first, with only the low 16
		// bits kept. For example, 300 becomes 1 and 44. All other bytes past the copied prefix
		// stay zero.
		byte[] png = new byte[33];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(png, 0);
		png[18] = (byte)(width >> 8); png[19] = (byte)width;
		png[22] = (byte)(height >> 8); png[23] = (byte)height;
		string path = Path.Combine(dir, name);
		System.IO.File.WriteAllBytes(path, png);
		return "file://" + path;
	}

	/// <summary>
	/// The list puts another game first. Because the tests expect this game's links, they show the
	/// entry is picked by the name GameUtil.gameName and not by its position. The link markup is
	/// inserted as given, so it can drop attributes.
	/// </summary>
	string PromoList(string link)
	{
		return File("mobile.xml", "<mobile><news/><banners/><games><game NUME=\"Other\"><link ANDROID=\"market://other\" IOS=\"\" FACEBOOK=\"\"/></game>"
			+ "<game NUME=\"" + GameUtil.gameName + "\">" + link + "</game></games></mobile>");
	}

	[Fact]
	public void PanelsNavigateAndGoBack()
	{
		Start();
		Do("wait 0.1\nsend MainMenu GoToSettings");
		Assert.True(Get<UIPanel>("Settings").gameObject.activeSelf);
		Assert.Null(GameObject.Find("StartScreen"));
		Assert.Null(GameObject.Find("MenuButton"));
		// Back after Credits returns to Settings, so the history unwinds in the order the panels
		// were visited.
		Do("send MainMenu GoToCredits\nsend MainMenu GoToLast");
		Assert.NotNull(GameObject.Find("Settings"));
		Assert.Null(GameObject.Find("Credits"));
		Do("send MainMenu GoToLast");
		Assert.NotNull(GameObject.Find("StartScreen"));
		Assert.Null(GameObject.Find("BackButton"));
		// With no history left, back goes to the panel before the current one.
		Do("send MainMenu GoToLast");
		Assert.NotNull(GameObject.Find("Credits"));
	}

	[Fact]
	public void PlayShowsAHintAndLoadsTheLevel()
	{
		Start();
		// The hint label is taken from the loading object before the level loads. Its text is
		// checked afterwards, once LoadingScreen can no longer be found.
		UILabel hint = Get<MainMenu>("MainMenu").load.GetComponent<Hints>().hintText;
		string shown = Do("wait 0.1\nsend MainMenu GoToLevel\nwait 0.5");
		Assert.Contains("Scene loaded: Level", shown);
		Assert.Null(GameObject.Find("LoadingScreen"));
		Assert.Contains(hint.text, new[] {
			"By holding down SHIFT key, you will run faster, but only for a limited amount of time.",
			"If your stamina bar has reach 0, wait for it to recharge and you will be able to run again.",
			"Struggling with your weapons aim, reload speed or weight? Earn enough stars and you will get a better one: lighter, faster and reduced recoil." });
		Assert.NotNull(GameObject.Find("GameMenu"));
		Assert.Null(GameObject.Find("MainMenu"));
	}

	[Fact]
	public void ResetDataAsksAndKeepsSettings()
	{
		Start();
		// These values are seeded so the reset has something to clear. Music volume checks that
		// settings survive the reset.
		SaveManager.SetCurrentLevel(2);
		SaveManager.SetLeveStar(3);
		SaveManager.SetUnlockedTrophies(2);
		SaveManager.SetMusicVolume(0.3f);
		Do("wait 0.1\nsend MainMenu GoToSettings\nsend MainMenu ResetData");
		Assert.NotNull(GameObject.Find("ResetWindow"));
		// Answering no closes the window and leaves the 3 stars in place.
		Do("send MainMenu ResetDataNo");
		Assert.Null(GameObject.Find("ResetWindow"));
		Assert.Equal(3, SaveManager.GetColectedStars());
		// Answering yes zeroes the stars and both trophies and sets the level back to 1. The 0.3
		// music volume is kept.
		Do("send MainMenu ResetData\nsend MainMenu ResetDataYes");
		Assert.Null(GameObject.Find("ResetWindow"));
		Assert.Equal(0, SaveManager.GetColectedStars());
		Assert.Equal(new[] { 0, 0 }, SaveManager.GetUnlockedTrophies());
		Assert.Equal(1, SaveManager.GetCurrentLevel());
		Assert.Equal(0.3f, SaveManager.GetMusicVolume());
	}

	[Fact]
	public void SettingsAreSavedAndApplied()
	{
		Start();
		// Each slider move is followed by its GameManager handler. A quality slider at 0.2 gives
		// quality level 1.
		string shown = Do("wait 0.1\nsend MainMenu GoToSettings\nslide MusicSlider 0.4\nsend GameManager OnValueChangeMusic\n"
			+ "slide SFXSlider 0.2\nsend GameManager OnValueChangeSFX\nslide QualitySlider 0.2\nsend GameManager OnValueChangeQuality\nwait 1");
		Assert.Contains("Volume: Music 0.4", shown);
		Assert.Contains("Volume: SFX 0.2", shown);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		// After the level loads, the saved volumes carry over. This quality also sets the terrain
		// pixel error to 88 and the far clip plane to 180.
		shown = Do("send MainMenu GoToLevel\nwait 1");
		Assert.Contains("Volume: Music 0.4", shown);
		Assert.Equal(0.2f, GameManager.Instance.volumeBars[2].value, 3);
		Assert.Equal(88, Terrain.activeTerrain.heightmapPixelError);
		Assert.Equal(180, Get<Camera>("Main Camera").farClipPlane);
	}

	[Fact]
	public void TheBestQualityTurnsOnSkyAndFog()
	{
		Start();
		// Going to the top and then down to 0.6 stores quality 3 with fog off.
		Do("wait 0.1\nsend MainMenu GoToLevel\nwait 1\nsend GameMenu GoToPause\nslide QualitySlider 1\nsend GameManager OnValueChangeQuality\nwait 0.3\n"
			+ "slide QualitySlider 0.6\nsend GameManager OnValueChangeQuality\nwait 0.3");
		Assert.Equal(3, SaveManager.GetQuality());
		Assert.False(RenderSettings.fog);
		// The slider at 1 gives level 5. It turns on fog and the Sky object and makes the camera
		// clear only depth.
		Do("slide QualitySlider 1\nsend GameManager OnValueChangeQuality\nwait 1");
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.True(RenderSettings.fog);
		Assert.NotNull(GameObject.Find("Sky"));
		Assert.Equal(CameraClearFlags.Depth, Get<Camera>("Main Camera").clearFlags);
	}

	[Fact]
	public void ExitDialogQuitsOrGoesBackToTheGame()
	{
		Start();
		Do("wait 0.1\nsend MainMenu GoToLevel\nwait 1\nenter Area1 Player\nwait 1\nsend GameMenu setPausedGame true");
		Assert.True(GameMenu.Instance.isPausedGame());
		// No unpauses the game and clears existScreen. Yes ends the output with "Quit".
		Do("send GameManager NoButton");
		Assert.False(GameMenu.Instance.isPausedGame());
		Assert.False(GameManager.Instance.existScreen);
		Assert.EndsWith("Quit" + Environment.NewLine, Do("send GameManager YesButton"));
	}

	[Fact]
	public void LinksAndMarketingButtonsOpenTheirPages()
	{
		Start();
		// Five clicks are sent but only four URLs are expected. With no promo list, the Android
		// button's sprite and collider are both disabled.
		string shown = Do("wait 0.1\nsend MainMenu creditsTwitter\nsend MainMenu creditsMoreGames\nsend MoreGamesButton OnClick\n"
			+ "send FacebookShareButton OnClick\nsend AndroidButton OnClick");
		Assert.Contains("OpenURL: " + GameUtil.vitalityLinkTwitter, shown);
		Assert.Contains("OpenURL: " + GameUtil.vitalityLinkMoreGames, shown);
		Assert.Equal(4, shown.Split("OpenURL: ").Length - 1);
		Assert.Contains("OpenURL: https://www.facebook.com/", shown);
		Assert.True(Get<UISprite>("MoreGamesButton").enabled);
		Assert.True(Get<UISprite>("RemoveAdsButton").enabled);
		Assert.False(Get<UISprite>("AndroidButton").enabled);
		Assert.False(Get<Collider>("AndroidButton").enabled);
		Assert.False(Get<UISprite>("FacebookLikeBox").enabled);
	}

	[Fact]
	public void PromotionListsTurnOnStoreButtonsAndAdImages()
	{
		// Two ads are listed, sized 120×90 and 300×250. Ads2 gets the second, and no Ads3 object
		// exists.
		string ads = File("ads.xml", "<game><ads><image LINK=\"https://one.example/\" URL=\"" + Png("one.png", 120, 90) + "\"/>"
			+ "<image LINK=\"https://two.example/\" URL=\"" + Png("two.png", 300, 250) + "\"/></ads></game>");
		Start("--promo-list", PromoList("<link ANDROID=\"market://details?id=game\" IOS=\"itms://game\" FACEBOOK=\"https://fb.example/game\"/>"), "--ads-list", ads);
		// The wait gives the list and image downloads time to complete before the asserts.
		Do("wait 3");
		Assert.Equal("market://details?id=game", SaveManager.GetlinkAndroid());
		Assert.Equal("itms://game", SaveManager.GetlinkIOS());
		Assert.True(Get<UISprite>("AndroidButton").enabled);
		Assert.True(Get<UISprite>("iOSButton").enabled);
		Assert.Equal(300, Get<UITexture>("Ads2").mainTexture.width);
		Assert.Null(GameObject.Find("Ads3"));
		string shown = Do("send AndroidButton OnClick\nsend FacebookButton OnClick\nsend GameManager Ads2Button\nsend GameManager Ads3Button");
		// The exact match shows that Ads3Button prints nothing.
		Assert.Equal("OpenURL: market://details?id=game" + Environment.NewLine + "OpenURL: https://fb.example/game" + Environment.NewLine
			+ "OpenURL: https://two.example/" + Environment.NewLine, shown);
	}

	[Fact]
	public void APromotionListMissingAnAttributeKeepsWhatWasRead()
	{
		// IOS is empty and FACEBOOK is missing. The Android link read before the gap is kept and
		// the iOS button stays off. The Facebook button is on, but neither it nor an ad with an
		// empty LINK opens anything.
		Start("--promo-list", PromoList("<link ANDROID=\"market://details?id=game\" IOS=\"\"/>"), "--ads-list", File("ads.xml", "<game><ads><image LINK=\"\" URL=\"" + Png("one.png", 8, 8) + "\"/></ads></game>"));
		Do("wait 3");
		Assert.Equal("market://details?id=game", GameUtil.linkAndroid);
		Assert.True(Get<UISprite>("AndroidButton").enabled);
		Assert.False(Get<UISprite>("iOSButton").enabled);
		Assert.True(Get<UISprite>("FacebookButton").enabled);
		Assert.DoesNotContain("OpenURL", Do("send GameManager Ads1Button\nsend FacebookButton OnClick"));
		Assert.NotNull(GameObject.Find("Ads1"));
	}

	[Fact]
	public void InTheFacebookCanvasOnlyFacebookItemsShowAndShareFollowsLogin()
	{
		Start("--facebook", "--promo-list", PromoList("<link ANDROID=\"market://details?id=game\" IOS=\"itms://game\" FACEBOOK=\"\"/>"));
		string shown = Do("wait 3\nsend MainMenu GoToCredits");
		// The whole log is searched, because the canvas setup is printed during Start, before Do
		// begins collecting.
		Assert.Contains("ExternalEval: var gameid=19", output.ToString());
		// In the canvas, no GET requests are made for the lists.
		Assert.DoesNotContain("WWW: GET", shown);
		Assert.True(Get<UISprite>("FacebookLikeBox").enabled);
		Assert.False(Get<UISprite>("MoreGamesButton").enabled);
		Assert.False(Get<UISprite>("AndroidButton").enabled);
		Assert.True(GameObject.Find("CreditsFacebook").activeSelf);
		Assert.Null(GameObject.Find("CreditsStandard"));
		shown = Do("send FacebookShareButton OnClick");
		Assert.Contains("FB.Login: public_profile,publish_actions", shown);
		Assert.Contains("FB.Feed: https://apps.facebook.com/", shown);
	}

	[Fact]
	public void StartUpCountsThePlayRequestsStatisticsAndKeepsTheScreenAwake()
	{
		// Both Run calls share one prefs file, so the second run loads the volume and play count
		// saved by the first.
		string prefs = Path.Combine(dir, "prefs.txt");
		string shown = Run(prefs, "wait 2.5\nsend MainMenu GoToSettings\nslide MusicSlider 0.4\nsend GameManager OnValueChangeMusic"
			+ "\nsend MainMenu GoToLevel\nwait 1\nsend GameMenu GoToMenu\nwait 3", "--page", "https://games.example/play/index.html");
		// The POST's domain comes from the host of the --page URL.
		Assert.Contains("WWW: POST https://www.studio.example/gactive/gat_data.php?game_id=19&domain=games.example", shown);
		Assert.Contains("ExternalCall: var css11", shown);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal(1, SaveManager.GetTimePlayed());
		// The next run starts with what this one saved.
		shown = Run(prefs, "wait 2.5");
		Assert.Contains("Volume: Music 0.4", shown);
		Assert.Equal(2, SaveManager.GetTimePlayed());
	}
}
