/*
 * Controls the first-play instruction overlay. Awake shows the desktop panel only while
 * SaveManager allows it. The first hideMoveInstr call stores that the instructions are done, then
 * after 3 seconds hides the move hint and opens the world map through GameMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class Instructions : MonoBehaviour 
{
	public GameObject instr;
	public GameObject instrMobile;
    public GameObject[] moveObjM;
    public GameObject moveObj;
	
	public bool isInstr = false;
	
	 private static int instances = 0;
	
	 private static Instructions myInstance = null;
    public static Instructions Instance
    {
        get
        {
            // Looked up in the scene on first use, then cached; it stays null if none exists.
            if(myInstance == null) 
            {
                myInstance = FindObjectOfType(typeof(Instructions)) as Instructions;
            }

            return myInstance;
        }
    }
	
	private bool hideMove = false;
	
	void Awake()
	{
		if(SaveManager.GetCanShowInstr())
		{
			isInstr = true;
			
			instr.SetActive (true);
			
			// The mobile panel is hidden in both branches.
			instrMobile.SetActive (false);
		}
		else
		{
			isInstr = false;
			
			instr.SetActive (false);
			
			instrMobile.SetActive (false);
		}
		
		hideMove = false;
	}
	
	public void hideMoveInstr()
	{		
		if(!isInstr) return;
		
		// Only the first call acts, so the save write and the coroutine happen once.
		if(hideMove) return;
		
		hideMove = true;
		
		StartCoroutine(hideMoveC());
		
		SaveManager.SetDontShowInstr();
	}
	
	IEnumerator hideMoveC()
    {
        yield return new WaitForSeconds(3);
		
		moveObj.SetActive (false);
		
		showInstr();
    }
	
	public void showInstr()
	{
		// Opens the world map when it is closed; when it is already open, shows its info panel
		// instead.
		if (!GameMenu.Instance.showWorldMap)
		{
            GameMenu.Instance.ToggleWorldMap(true);
        }
		else
		{
			GameMenu.Instance.mapInfo.SetActive(true);
		}
	}
}
