// Starts the game as the host does (same engine loop and scene table), with its own save file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// A new start on a new save file; returns that file's path.
	public static string Start()
	{
		return Start(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json"));
	}

	// A new start on the given save file (a later start of the same player), in a device language.
	public static string Start(string prefsFile, string language = "en")
	{
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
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
