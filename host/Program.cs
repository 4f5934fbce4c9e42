// The start: does the engine's part. Loads the splash scene, plays frames at 60 a second and reads
// typed commands, one a line, from standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		SceneTable.Register();
		Engine.LoadScene(SceneTable.FirstScene);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			try { Console.Write(Commands.Run(line)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		PlayerPrefs.Save();
		return 0;
	}
}
