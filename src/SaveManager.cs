using UnityEngine;

/// <summary>
/// Saved settings and progress, kept in PlayerPrefs. Each hunting area has one trophy and keeps
/// the best stars won in it.
/// </summary>
public static class SaveManager
{
	// One trophy per hunting area; the level scene has as many areas.
	const int totalThrophies = 2;
	
	/// <summary>
	/// Writes the first-run value of every setting that is not saved yet; saved values stay.
	/// </summary>
	public static void CreateAndLoadData()
	{
		if (!PlayerPrefs.HasKey("MusicVolume")) SetMusicVolume(1);
		if (!PlayerPrefs.HasKey("SFXVolume")) SetSFXVolume(1);
		if (!PlayerPrefs.HasKey("Quality")) PlayerPrefs.SetInt("Quality", 3);
		if (!PlayerPrefs.HasKey("HasAds")) PlayerPrefs.SetInt("HasAds", 1);
		if (!PlayerPrefs.HasKey("CurrentLevel")) ResetData();
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Puts progress back to first-run values: stars, trophies, guns, level and instructions.
	/// Settings, store links and the play count stay.
	/// </summary>
	public static void ResetData()
	{
		PlayerPrefs.SetInt("ShowInstr", 1);
		PlayerPrefs.SetInt("CurrentLevel", 1);
		PlayerPrefs.SetInt("SelectableItems", 1);
		for (int i = 1; i <= totalThrophies; i++)
		{
			PlayerPrefs.SetInt("Stars" + i, 0);
			PlayerPrefs.SetInt("Trophy" + i, 0);
		}
		PlayerPrefs.Save();
	}
	
	public static float GetMusicVolume()
	{
		return PlayerPrefs.GetFloat("MusicVolume");
	}
	
	public static void SetMusicVolume(float volume)
	{
		PlayerPrefs.SetFloat("MusicVolume", volume);
	}
	
	public static float GetSFXVolume()
	{
		return PlayerPrefs.GetFloat("SFXVolume");
	}
	
	public static void SetSFXVolume(float volume)
	{
		PlayerPrefs.SetFloat("SFXVolume", volume);
	}
	
	/// <summary>
	/// The slider runs 0-1 and the level 0-5, so 0.6 is level 3.
	/// </summary>
	public static void SetQuality(float slider)
	{
		PlayerPrefs.SetInt("Quality", Mathf.RoundToInt(slider * 5));
	}
	
	public static int GetQuality()
	{
		return PlayerPrefs.GetInt("Quality");
	}
	
	public static bool GetCanShowInstr()
	{
		return PlayerPrefs.GetInt("ShowInstr") == 1;
	}
	
	public static void SetDontShowInstr()
	{
		PlayerPrefs.SetInt("ShowInstr", 0);
	}
	
	public static int GetCurrentLevel()
	{
		return PlayerPrefs.GetInt("CurrentLevel");
	}
	
	public static void SetCurrentLevel(int level)
	{
		PlayerPrefs.SetInt("CurrentLevel", level);
	}
	
	public static void SetPlayerPositions(Vector3 position, Vector3 rotation)
	{
		PlayerPrefs.SetFloat("PlayerX", position.x);
		PlayerPrefs.SetFloat("PlayerY", position.y);
		PlayerPrefs.SetFloat("PlayerZ", position.z);
		PlayerPrefs.SetFloat("PlayerRotX", rotation.x);
		PlayerPrefs.SetFloat("PlayerRotY", rotation.y);
		PlayerPrefs.SetFloat("PlayerRotZ", rotation.z);
	}
	
	/// <summary>
	/// True until the ads are bought off, which nothing in this build does.
	/// </summary>
	public static bool GetHasAds()
	{
		return PlayerPrefs.GetInt("HasAds") == 1;
	}
	
	public static int GetTotalThrophies()
	{
		return totalThrophies;
	}
	
	/// <summary>
	/// One entry per hunting area, in level order: 1 when its trophy is won, else 0.
	/// </summary>
	public static int[] GetUnlockedTrophies()
	{
		int[] trophies = new int[totalThrophies];
		for (int i = 0; i < totalThrophies; i++)
		{
			trophies[i] = PlayerPrefs.GetInt("Trophy" + (i + 1));
		}
		return trophies;
	}
	
	public static void SetUnlockedTrophies(int level)
	{
		PlayerPrefs.SetInt("Trophy" + level, 1);
	}
	
	/// <summary>
	/// Keeps the best stars won in the current level.
	/// </summary>
	public static void SetLeveStar(int stars)
	{
		string key = "Stars" + GetCurrentLevel();
		if (stars > PlayerPrefs.GetInt(key))
		{
			PlayerPrefs.SetInt(key, stars);
		}
	}
	
	/// <summary>
	/// The sum of the best stars of every hunting area.
	/// </summary>
	public static int GetColectedStars()
	{
		int stars = 0;
		for (int i = 1; i <= totalThrophies; i++)
		{
			stars += PlayerPrefs.GetInt("Stars" + i);
		}
		return stars;
	}
	
	public static int GetSelectableItems()
	{
		return PlayerPrefs.GetInt("SelectableItems");
	}
	
	/// <summary>
	/// Unlocks one more gun.
	/// </summary>
	public static void SetSelectableItems()
	{
		PlayerPrefs.SetInt("SelectableItems", GetSelectableItems() + 1);
	}
	
	public static string GetlinkAndroid()
	{
		return PlayerPrefs.GetString("linkAndroid");
	}
	
	public static void SetlinkAndroid(string link)
	{
		PlayerPrefs.SetString("linkAndroid", link);
	}
	
	public static string GetlinkIOS()
	{
		return PlayerPrefs.GetString("linkIOS");
	}
	
	public static void SetlinkIOS(string link)
	{
		PlayerPrefs.SetString("linkIOS", link);
	}
	
	public static int GetTimePlayed()
	{
		return PlayerPrefs.GetInt("TimePlayed");
	}
	
	public static void SetTimePlayed(int times)
	{
		PlayerPrefs.SetInt("TimePlayed", times);
	}
}
