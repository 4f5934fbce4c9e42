// Starts the game as the host does (same engine loop and scene table), with its own save file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// A new start, on the given save file (a later start of the same player) or a new one, in a
	// device language; returns the save file's path.
	public static string Start(string prefsFile = null, string language = "en")
	{
		prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
		PlayerPrefs.Save();
		PlayerPrefs.FilePath = prefsFile;
		Engine.Reset();
		SceneTable.Register();
		Engine.LoadScene(SceneTable.FirstScene);
		return prefsFile;
	}

	// Plays frames until the condition holds, for at most the given seconds.
	public static void Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !condition(); i++) Engine.Frame();
	}

	public static void Run(string command) { Console.Write(Commands.Run(command)); }
}
