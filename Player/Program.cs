using System;

/// <summary>
/// The start: plays the Unity player's part for the game's scripts.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Console.Error.WriteLine("Player: the scenes are not wired yet.");
		return 0;
	}
}
