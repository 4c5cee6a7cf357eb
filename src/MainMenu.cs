/*
 * Drives the main menu scene. Panels are switched through GoToPanel, which pushes the previous
 * panel onto a back stack that GoToLast pops, and sets the header buttons and credits variant from
 * the target panel's name. GoToLevel hides the panels and loads the level asynchronously behind a
 * loading screen whose parent survives the scene change. Other members handle the reset
 * confirmation window, credit links and a recursive child search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;

public class MainMenu : MonoBehaviour
{
    public GameObject resetWindow;
	
    public UIPanel[] menuPanels;
	
	public GameObject[] creditPanels;
	
	public UIButton[] menuButtons;
 
    public GameObject load;
	
	private UIPanel currentPanel = null;

	private List<UIPanel> backStack = new List<UIPanel>();

    public Transform levelHolder, itemPlatform;

    private List<Transform> levelList = new List<Transform>();
	
    private int selectedItem = 1;
	
	private bool click = false;
	
	private AsyncOperation LoadingLevelOperation;

    private void Awake()
    {
        Application.targetFrameRate = 30;
        
		// Keeps the loading screen's parent alive across the level load; OnDestroy removes it.
		DontDestroyOnLoad(load.transform.parent.gameObject);
		
        load.SetActive(false);
    }

    // The loading screen kept through the load goes once the level has replaced the menu.
    private void OnDestroy()
    {
        Destroy(load.transform.parent.gameObject);
    }

    private void Start()
    {
        // Starts the menu music only when it is not already playing, so returning to the menu does
        // not restart it.
        if (!AudioController.IsPlaying("Menu"))
        {
            AudioController.PlayMusic("Menu");
        }
		
		// Clears the game-running flag shared through GameUtil.
		GameUtil.isPlayingGame = false;

		GoToStartMenu();
    }
	
	public void GoToLevel()
    {
        StartCoroutine(LoadLevelAsync("Level"));
    }
	
	public void GoToStartMenu()
    {
        // By the GoTo methods, index 0 is settings, 1 credits and 2 the start screen.
        GoToPanel(menuPanels[2]);
    }
	
	public void GoToCredits()
    {
        GoToPanel(menuPanels[1]);
    }
	
	public void GoToSettings()
    {
        GoToPanel(menuPanels[0]);
    }
	
	private IEnumerator LoadLevelAsync(string level)
    {
        // Hides every panel so only the loading screen is visible while the level loads.
        foreach (UIPanel panel in menuPanels)
        {
            NGUITools.SetActive(panel.gameObject, false);
        }
       
		load.SetActive(true);
		
		LoadingLevelOperation = Application.LoadLevelAsync(level);
	
        // Polls once per frame until the load finishes.
        while (!LoadingLevelOperation.isDone)
        {
            yield return null;
        }
    }
	
	public void GoToLast()
    {
		UIPanel panel;
		
		// Pops the latest panel. With an empty stack, it falls back to the panel listed before the
		// current one, for example Credits at 1 goes to Settings at 0, and to the start screen
		// when no name matches.
		if (backStack.Count > 0)
		{
            panel = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
        }
        else
		{
            panel = menuPanels[2];
			
			for(int i = 0; i < menuPanels.Length; i++)
			{
				if(currentPanel.name == menuPanels[i].name)
				{
					panel = menuPanels[i - 1];
				}
			}
        }
		
        // isBack stops GoToPanel from pushing the panel being left, so repeated back steps keep
        // unwinding the stack.
        GoToPanel(panel, true);
    }
	
	private void GoToPanel(UIPanel targetPanel, bool isBack = false)
	{
		// The first call has no current panel, so nothing is pushed.
		if(currentPanel != null && !isBack)
		{
			backStack.Add(currentPanel);
		}
		
		// menuButtons[1] is hidden on the start screen and menuButtons[0] on Settings and Credits;
		// both rely on panel names.
		if(targetPanel.name.Equals("StartScreen"))
		{
			NGUITools.SetActive(menuButtons[1].gameObject, false);
		}
		else
		{
			NGUITools.SetActive(menuButtons[1].gameObject, true);
		}
		
		if(targetPanel.name.Equals("Settings") || targetPanel.name.Equals("Credits"))
		{
			NGUITools.SetActive(menuButtons[0].gameObject, false);
		}
		else
		{
			NGUITools.SetActive(menuButtons[0].gameObject, true);
		}
	    foreach (UIPanel panel in menuPanels)
	    {
	        NGUITools.SetActive(panel.gameObject, false);
	    }
	    NGUITools.SetActive(targetPanel.gameObject, true);
		
		// Chooses the credits variant from GameUtil.showFacebookStuff, which becomes true once the
		// Facebook page layout has been injected.
		if(targetPanel.name.Equals("Credits"))
		{
			if(GameUtil.showFacebookStuff)
			{
				creditPanels[0].SetActive(false);
				creditPanels[1].SetActive(true);
			}
			else
			{
				creditPanels[1].SetActive(false);
				creditPanels[0].SetActive(true);
			}
		}
		
		currentPanel = targetPanel;
	}
	
	/// <summary>
	/// Rotates obj from its current Euler angles to end over about 0.67 seconds (rate 1.5 per
	/// second); click stays false until it finishes. Vector3.Lerp clamps i, so the last step lands
	/// on end exactly.
	/// </summary>
	IEnumerator Move(Transform obj, Vector3 end)
	{
		click = false;
		
		float i = 0.0F;
	  	float rate = 1.5F;
	  	Vector3 startPos = obj.eulerAngles;
		Vector3 endPos = end;
	  
	  	while (i < 1.0) 
		{
	    	i += Time.deltaTime * rate;
	    	obj.eulerAngles = Vector3.Lerp(startPos, endPos, i);
	    	yield return 0;
	  	} 
		
		click = true;
	}
	
	public void ResetData()
	{	
		resetWindow.SetActive(true);
	}
	
	public void ResetDataYes()
	{	
		// Clears saved data, then closes the confirmation window.
		SaveManager.ResetData();
		
		ResetDataNo();
	}
	
	public void ResetDataNo()
	{	
		resetWindow.SetActive(false);
	}

    public void GoToNextItem()
    {
      
    }

    public void GoToPrevItem()
    {
        
    }

    public void GoToSelect()
    {
      
    }

    public void GoToLevelSelect()
    {
        
    }
	
	public void creditsFacebook()
	{
		openLink(GameUtil.vitalityLinkFacebook);
	}
	
	public void creditsGooglePlus()
	{
		openLink(GameUtil.vitalityLinkGooglePlus);
	}
	
	public void creditsTwitter()
	{
		openLink(GameUtil.vitalityLinkTwitter);
	}
	
	public void creditsMoreGames()
	{
		openLink(GameUtil.vitalityLinkMoreGames);
	}
	
	public void openLink(string link)
	{
		// Skips null or empty links.
		if(!string.IsNullOrEmpty(link))
		{
	        Application.OpenURL(link);
		}
	}

    #region Static Helpers

    /// <summary>
    /// Depth-first search that checks target itself first and then each child in order, returning
    /// the first transform with a matching name, or null when none matches.
    /// </summary>
    public static Transform Search(Transform target, string name)
    {
        if (target.name == name) return target;

        for (var i = 0; i < target.childCount; ++i)
        {
            var result = Search(target.GetChild(i), name);

            if (result != null) return result;
        }

        return null;
    }

    #endregion
}
