using System;
using UnityEngine;

/// <summary>
/// dotnet run --project host [scene] [seed]: loads the scene (default MainMenu) and reads one command a line.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Game game = new Game(args.Length > 0 ? args[0] : "MainMenu", args.Length > 1 ? int.Parse(args[1]) : 1);
		Console.WriteLine(Game.Status());
		string line;
		while (!game.Over && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine(game.Run(line));
		}
	}
}
