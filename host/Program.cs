using System;

/// <summary>
/// The start: plays the Unity player's part for the game's scripts (see Host).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		return Host.Run(args, Console.In, Console.Out);
	}
}
