using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part for the game's scripts (see Host).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Saved settings and progress last from one run to the next, as the player keeps them per user.
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "hunting-game-scripts");
		Directory.CreateDirectory(folder);
		PlayerPrefs.file = Path.Combine(folder, "PlayerPrefs.txt");
		return Host.Run(args, Console.In, Console.Out);
	}
}
