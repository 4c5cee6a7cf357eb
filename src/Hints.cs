/*
 * Shows gameplay tips on a UI label. Start picks one of three tips at random with equal chance,
 * and Change, when started, cycles through a second list every 5 seconds by starting itself again
 * after each wait.
 */
using UnityEngine;
using System.Collections;

public class Hints : MonoBehaviour {
	
	public UILabel hintText;
	
	private int cT = 0;
	
	string[] hint = new string[] 
	{  
	   "By holding down SHIFT key, you will run faster, but only for a limited amount of time.",
	   "If your stamina bar has reach 0, wait for it to recharge and you will be able to run again.",
	   "Struggling with your weapons aim, reload speed or weight? Earn enough stars and you will get a better one: lighter, faster and reduced recoil."
	};
	
	string[] hintM = new string[]
	{
		"Small animals give you more time but they are harder to hunt",
		"Each hunting area has a trophy that you can win",
		"Struggling with your weapons aim, reload speed or weight? Earn enough stars and you will get a better one: lighter, faster and reduced recoil."
	};
	
	void Start()
	{
		// Range(0, 300) yields 0 to 299, a hundred values for each hint.
		int rand = Random.Range(0, 300);
		if (rand >= 0 && rand < 100)
		{
		    rand = 0;
		}
		else if (rand >= 100 && rand < 200)
		{
		    rand = 1;
		}
		else
		{
		    rand = 2;
		}
		
		// rand has been reduced to 0, 1 or 2, each valid for the three-entry array.
		hintText.text = hint[rand];
	}
	
	IEnumerator Change()
	{
		// Wraps the index so the rotation repeats without end.
		if(cT >= hintM.Length)
		{
			cT = 0;
		}
		
		hintText.text = hintM[cT];
		
		cT ++;
		
		yield return new WaitForSeconds(5);
		
		StartCoroutine(Change());
	}
}
