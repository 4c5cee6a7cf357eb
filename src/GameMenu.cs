/*
 * Runs a timed hunting round and the menus around it. Start reads saved trophies and opens the
 * game panel, startcounter resets scores and the timer, fills the target icons and fades in the
 * game view, and Update counts down and calls EndSesion at zero. SetGameScore is called with a
 * target name, adds time, lowers that target's remaining count and ends the round once every count
 * is zero. EndSesion stops play through End, then GoToResults awards stars, computes the score and
 * saves progress through SaveManager. Pausing shifts pauseTime so that paused seconds are left out
 * of the countdown.
 */
using UnityEngine;
using System.Collections;


public class GameMenu : MonoBehaviour
{
	public UIWorldMap worldMap;
		

	/// <summary>
	/// Parallel arrays: entry i names a target type and holds how many of it are still to be hit;
	/// AnimalsIcons[i + 1] shows that count.
	/// </summary>
	[HideInInspector]
	public string[] animalsTrNameList;
	[HideInInspector]
	public int[] animalsTrScoreList;
	[HideInInspector]
	public string trName = string.Empty;
	[HideInInspector]
	public bool hasTr;

	public Transform Animals;
	/// <summary>
	/// The icon named "Trophy" sits at index 0, because SetGameScore writes to AnimalsIcons[0] and
	/// animal icons use index i + 1.
	/// </summary>
	public Transform[] AnimalsIcons;
	[HideInInspector]
	public GameObject[] animalsList;
	
	[HideInInspector]
	public int animalsListSize;
	public int CountDownSeconds = 20;
	public bool gameWin = true;
		
	public UISlider staminaBar;
		
	public GameObject[] resultStars;
	public UILabel[] resultText;
		
	public LockSenzor[] lockSenzor;
		
	public UIPanel[] menuPanels;
	public GameObject load;

	


	static int instances=0;

	public GameObject endPanel;

	public UIButton pauseButton;
	public UIButton stopButton;
	public UIButton mapButton;
	public GameObject mapInfo;

	public VCButtonBase shootBtn;
	public VCButtonBase scopeBtn;
	public VCAnalogJoystickBase walkJoy;
	public VCAnalogJoystickBase lookJoy;



	public UISprite fadeBg;	
	public GameObject gameElem;
	public UILabel timeText;
	public UILabel scoreText;
	public UILabel newGunText;

	[HideInInspector]
	public int gameScore = 0;
	[HideInInspector]
	public int headScore = 0;
	[HideInInspector]
	public bool forMobile = false;
	[HideInInspector]
	public bool hasGun = false;

	bool isPaused = false;

	[HideInInspector]
	public static bool counter = false;
	float startTime;
	float restSeconds; 
	int roundedRestSeconds; 
	float displaySeconds; 
	float displayMinutes;   
		
	int CountDownSecondsOr;
	float elapsedTime;

	int lastThrophie = 0;

	[HideInInspector]
	public bool showWorldMap = false;
	
	[HideInInspector]
	public int totalAnimale;
	
	public GameObject sky;
	
	public GunHanddle gunhanddle;
	
	float pauseTime;
	bool instr;
	private AsyncOperation LoadingLevelOperation;

	private static GameMenu myInstance = null;

	/// <summary>
	/// Falls back to searching the scene when Start has not yet set the cached instance.
	/// </summary>
	public static GameMenu Instance {
		get {
			
			if( myInstance == null ) {
				myInstance = FindObjectOfType( typeof( GameMenu ) ) as GameMenu;
			}
			
			return myInstance;
		}
	}
	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad (load.transform.parent.gameObject);
		load.SetActive (false);


		// After the decrement below, animalsListSize is one less than the length of animalsList.
		animalsListSize = CountChildren (Animals);
		animalsList = new GameObject[animalsListSize];
		counter = false;
		int i = 0;
		foreach (Transform animal in Animals) {
			animalsList [i] = animal.gameObject;
			i++;
		}

		animalsListSize--;



		isPaused = false;

	}

	// The loading screen kept through the load goes once the next scene has replaced this one.
	void OnDestroy ()
	{
		Destroy (load.transform.parent.gameObject);
	}

	public int CountChildren (Transform pTransform)
	{                                   
		int count = 0;
		foreach (Transform child in pTransform) {
			count++;
		}
		return count;
	}
	void Start ()       
	{
		instances++; 
		if (instances > 1) {
			Debug.Log ("Warning: There are more than one WinLost at the level");
		} else {
			myInstance = this;
		}
		
		
		walkJoy.hideMovingPart = true;
		shootBtn.gameObject.SetActive (false);
		scopeBtn.gameObject.SetActive (false);
		forMobile = false;
		counter=false;
		// Keeps the configured round length, because SetGameScore raises CountDownSeconds during a
		// round and startcounter restores it from here.
		CountDownSecondsOr = CountDownSeconds;


		int[] trophis = SaveManager.GetUnlockedTrophies ();
		// Ends as the highest 1-based trophy number marked 1 in the save, or 1 if none is
		// unlocked; GoToResults centers on it when no new trophy was won.
		lastThrophie = 1;
		for (int i=1; i <= SaveManager.GetTotalThrophies(); i++)
		if (trophis[i-1]==1)
			lastThrophie=i;

		GoToGame ();
	}

	public void EnableMobileButtons (string type)
	{
	}

	public void startcounter ()
	{
		CountDownSeconds = CountDownSecondsOr;
		pauseTime = 0;
		gameScore = 0;
		headScore = 0;

		startTime = Time.time;
		counter = true;   
		// Head hits count double in the displayed score, for example gameScore 3 and headScore 2
		// show 7.
		scoreText.text = string.Empty + (gameScore + headScore * 2);
		StartCoroutine (fade (true));
		for (int i = AnimalsIcons.Length - 1; i >= 0; i--) {
			AnimalsIcons ai = AnimalsIcons [i].GetComponent<AnimalsIcons> ();
			if (AnimalsIcons [i].gameObject.name.Equals ("Trophy")) {
				ai.text.text = "1";
				ai.icon.spriteName = "Trophy_" + trName;
			} else {
				// Icon i takes list entry i - 1, so the lists must be one shorter than
				// AnimalsIcons.
				ai.text.text = string.Empty + animalsTrScoreList [i - 1];
				ai.icon.spriteName = "Icon_" + animalsTrNameList [i - 1];	
			}
		}
	}

	void Update ()
	{
		if (counter && !isPaused) {
			// pauseTime holds the pause start minus the resume time for each pause, so paused
			// seconds drop out: start at 0, pause at 10, resume at 15, and at 20 elapsed is 15.
			elapsedTime = Time.time + pauseTime - startTime;

			restSeconds = CountDownSeconds - elapsedTime;
			// Rounding up shows 0:01 until a full second is gone, for example 75.2 left becomes 76
			// and shows 01:16.
			roundedRestSeconds = Mathf.CeilToInt (restSeconds);               
			displaySeconds = roundedRestSeconds % 60;
			displayMinutes = roundedRestSeconds / 60;

			if (displayMinutes >= 0 && displaySeconds >= 0) { 
				// A negative remainder such as -1 gives seconds of -1, so the label stays at 00:00
				// instead.
				timeText.text = string.Format ("{0:00}:{1:00}", displayMinutes, displaySeconds);
			}

			if (displayMinutes <= 0 && displaySeconds <= 0) {

				// Fires once the rounded remainder is zero or less; End clears counter, so it does
				// not fire again.
				EndSesion ();

			}
		}
	}



	public void showEnd ()
	{
		if (counter) {
			NGUITools.SetActive (endPanel, true);
			// PauseGame toggles, so showEndNo and showEndYes call it again to undo this pause.
			PauseGame ();
			Screen.lockCursor=false;
		}

	}

	public void showEndNo ()
	{
		NGUITools.SetActive (endPanel, false);
		PauseGame ();
	}

	public void showEndYes ()
	{
		End ();
		gameScore = 0;
		headScore = 0;
		NGUITools.SetActive (endPanel, false);
		PauseGame ();
	}

	void End ()
	{
		counter = false;
		gameElem.SetActive (false);
		foreach (LockSenzor ls in lockSenzor)
			ls.Reset ();

		foreach (GameObject an in animalsList)
			if (an.activeInHierarchy) {
				// Only animals still active in the hierarchy are killed, so ones already gone are
				// skipped.
				an.GetComponent<Status> ().Die ();
			}

		GameUtil.showAd (GameUtil.SHOW_INTERSTITIAL);

	}

	public bool isPausedGame ()
	{
		return isPaused;
	}

	public void setPausedGame (bool val)
	{
		isPaused = val;
	}

	// Call when time is up
	public void EndSesion ()
	{
		End ();
		GoToResults ();


	}

	/// <summary>
	/// Returns bool if all the targets are dead.
	/// </summary>
	/// <returns><c>true</c> if the target array = 0; otherwise, <c>false</c>.</returns>
	public bool CheckScoreAn ()
	{
		// Loops over the length of the name list; with an empty list it returns true.
		bool res = true;
		for (int i = animalsTrNameList.Length - 1; i >= 0; i--) {
			if (animalsTrScoreList [i] != 0) {
				res = false;
				break;
			}
		}

		return res;
	}
	/// <summary>
	/// Sets the Game score.
	/// </summary>
	/// <param name="name">Animal name.</param>
	/// <param name="scr">Scr changed by.</param>
	/// <param name="time">Add to time.</param>
	/// <param name="isHead">If set to <c>true</c> is head.</param>
	public void SetGameScore (string name, int scr, int time = 5, bool isHead = false)
	{
		// Hits outside a running round change nothing.
		if (!counter)
			return;
		if (isHead) {
			headScore += scr; 
		} else {
			gameScore += scr;
		}
		// Each hit extends the round, by 5 seconds unless told otherwise.
		CountDownSeconds += time;
		scoreText.text = string.Empty + (gameScore + headScore * 2);

		if (trName.Equals (name)) {
			hasTr = true;
			AnimalsIcons [0].GetComponent<AnimalsIcons> ().text.text = "0";	
		} else {
			for (int i = animalsTrNameList.Length - 1; i >= 0; i--) {
				// Counts stop at zero, so extra hits on a finished target type do not go negative.
				if (animalsTrNameList [i].Equals (name) && animalsTrScoreList [i] > 0) {
					animalsTrScoreList [i]--;
					AnimalsIcons [i + 1].GetComponent<AnimalsIcons> ().text.text = string.Empty + animalsTrScoreList [i];	
				}
			}
		}
		// The trophy target is not tracked in the counts, so a trophy hit alone ends the round
		// only when all counts are already zero.
		if (CheckScoreAn ())
			EndSesion ();
	}

	public void GoToGame ()
	{
		GoToPanel (menuPanels [2]);
		hasTr = false;
		foreach (GameObject go in resultStars)
			go.SetActive(false);

	}

	public void GoToPause ()
	{
		GoToPanel (menuPanels [0]);
	}

	public void GoToResults ()
	{
		resultText [0].text = "Kills:" + (gameScore + headScore);
		resultText [1].text = "HeadShots: " + headScore;
		int x = 0;
		// x is the number of targets still left over all types.
		for (int i = animalsTrScoreList.Length - 1; i >= 0; i--) {
			x += animalsTrScoreList [i];
		}
		// Mai multe animale =< 1/3
		if (x >= totalAnimale - totalAnimale / 3) {
			if (hasTr) {
				resultStars [0].SetActive (true);
				SaveManager.SetLeveStar (1);
			}
			// Mai multe animale =< 2/3
		} else if (x >= totalAnimale - (totalAnimale / 3) * 2) {
			resultStars [0].SetActive (true);
			if (hasTr) {
				resultStars [1].SetActive (true);
				SaveManager.SetLeveStar (2);
			} else
				SaveManager.SetLeveStar (1);
		} else {
			if (x > 0) {
				resultStars [0].SetActive (true);
				resultStars [1].SetActive (true);
				SaveManager.SetLeveStar (2);
			} else {
				foreach (GameObject go in resultStars)
					go.SetActive (true);
				SaveManager.SetLeveStar (3);
			}
		}
		x = 0;
		if (gameScore == 0)
			x = headScore;
		// Head hits above half of gameScore earn 100 each: gameScore 4 and headScore 3 give 4 + 6
		// + 100 = 110, while gameScore 10 and headScore 2 give 14 with no bonus.
		x = gameScore + headScore * 2 + (100 * (headScore - gameScore / 2));
		if (headScore < gameScore / 2)
			x = gameScore + headScore * 2;
		resultText [2].text = "Score: " + x;

		GoToPanel (menuPanels [1]);
		// The new gun is granted once: after SetSelectableItems the count check stops this branch
		// from running again.
		if (SaveManager.GetColectedStars () >= 4 && SaveManager.GetSelectableItems () < 2) {
			// New gun

			newGunText.text = "NEW GUN UNLOCKED use Q to switch";
			SaveManager.SetSelectableItems ();
			gunhanddle.SwitchGun (1);
		} else if (SaveManager.GetColectedStars () >= 4)
			newGunText.text = " ";
		else
			newGunText.text = "Earn 4 stars to unlock a new gun";

		CenterOnItem.Instance.loading.SetActive (true);
		if (hasTr) {
			// Save Trophy
			SaveManager.SetUnlockedTrophies (SaveManager.GetCurrentLevel ());
			// Center on new scrop item
			StartCoroutine (CenterOn (SaveManager.GetCurrentLevel ()));
		} else {
			// Without a new trophy, the view centers on the highest one unlocked when the level
			// started.
			StartCoroutine (CenterOn (lastThrophie));
		}
		hasTr = false;
	}

	IEnumerator CenterOn (int tr)
	{
		// Waits 1.5 seconds before centering, giving the results panel time to show first.
		yield return new WaitForSeconds (1.5f);
		CenterOnItem.Instance.CenterOn (tr);
	}

	public void NextLevel ()
	{
		StartCoroutine (LoadLevelAsync ("Level_" + SaveManager.GetCurrentLevel ()));
	}

	public void RestartLevel ()
	{
		GoToGame ();
		// Levels are 1-based while lockSenzor is 0-based.
		lockSenzor [SaveManager.GetCurrentLevel () - 1].Restart ();
	}

	public void GoToMenu ()
	{
		StartCoroutine (LoadLevelAsync ("MainMenu"));
		GameUtil.showAd (GameUtil.SHOW_INTERSTITIAL);
	}

	public void PauseGame ()
	{
		if (isPaused) {
			isPaused = false;
			GameUtil.isPlayingGame = true;
			// Adding Time.time on pause and subtracting it on resume leaves pauseTime lower by the
			// paused duration after each pair of calls.
			pauseTime -= Time.time;
		} else {
			isPaused = true;
			GameUtil.isPlayingGame = false;
			pauseTime += Time.time;
		}
	}
		
	void GoToPanel (UIPanel targetPanel)
	{
		// Only the panel named "GameScreen" resumes play; every other panel pauses it, frees the
		// cursor and closes an open world map.
		if (targetPanel.name.Equals ("GameScreen")) {
			isPaused = false;
			GameUtil.isPlayingGame = true;
		} else {
			if (showWorldMap) {
				ToggleWorldMap (false);
			}
			isPaused = true;
			GameUtil.isPlayingGame = false;
			Screen.lockCursor=false;
		}
		foreach (UIPanel panel in menuPanels) {
			NGUITools.SetActive (panel.gameObject, false);
		}

		if (targetPanel.name.Equals ("GameScreen")) {
			NGUITools.SetActive (targetPanel.gameObject, true);
		} else {
			NGUITools.SetActive (targetPanel.gameObject, true);
						
		}

		// Change buttons
		pauseButton.disabledSprite = pauseButton.pressedSprite = pauseButton.normalSprite = pauseButton.hoverSprite = "iconpause";
		stopButton.disabledSprite = stopButton.pressedSprite = stopButton.normalSprite = stopButton.hoverSprite = "iconstop";
		mapButton.disabledSprite = mapButton.pressedSprite = mapButton.normalSprite = mapButton.hoverSprite = "iconmap";

	}
			
	public void ToggleWorldMap (bool showInstr = false)
	{
		if (worldMap) {
			showWorldMap = !showWorldMap;
			// The cursor is locked while the map is hidden and freed while it is shown.
			Screen.lockCursor=!showWorldMap;
			worldMap.Toggle ();
			// Any open instruction note is hidden first, then shown again when showInstr is true.
			if (instr) {
				instr = false;
				mapInfo.SetActive (false);
			}
			if (showInstr) {
				instr = true;
				mapInfo.SetActive (true);
			}
		}
	}

	IEnumerator LoadLevelAsync (string level)
	{
		foreach (UIPanel panel in menuPanels) {
			NGUITools.SetActive (panel.gameObject, false);
		}
		// The loading screen was kept by DontDestroyOnLoad in Awake, so it stays visible while the
		// scene changes.
		load.SetActive (true);
		// The name "currentLevel" reloads the scene that is already loaded rather than loading a
		// scene of that name.
		if (level.Equals ("currentLevel"))
			LoadingLevelOperation = Application.LoadLevelAsync (Application.loadedLevel);
		else
			LoadingLevelOperation = Application.LoadLevelAsync (level);
		
		while (!LoadingLevelOperation.isDone) {
			yield return null;	
		}
	}

	IEnumerator fade (bool isFirst)
	{
		float i = 0.0f;
		// At rate 4 each fade takes about a quarter of a second; Lerp clamps i once it passes 1.
		float rate = 4f;
		float startPos = 1.0f;
		float endPos = 0;
		if (isFirst) {
			startPos = 0;
			endPos = 1.0f;
			fadeBg.gameObject.SetActive (true);
		}
		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			fadeBg.alpha = Mathf.Lerp (startPos, endPos, i);
			yield return 0;
		}
		if (isFirst) {
			// The game elements are switched on while the screen is fully covered, then the second
			// fade reveals them and hides the background.
			gameElem.SetActive (true);

			StartCoroutine (fade (false));
		} else {
			fadeBg.gameObject.SetActive (false);
		}
	}
}
