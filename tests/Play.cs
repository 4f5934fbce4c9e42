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
		prefsFile = prefsFile ?? SaveWith("");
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

	// A new save file holding these prefs (JSON members such as "IsTutorialClear":"i:1").
	public static string SaveWith(string prefs)
	{
		string file = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(file, "{" + prefs + "}");
		return file;
	}

	// A start on the save (past the tutorial run), played until the main menu is up; returns the save.
	public static string ToMainMenu(string prefsFile)
	{
		Start(prefsFile);
		Until(() => Application.loadedLevelName == "MainMenuScene", 5);
		Engine.Frame();
		return prefsFile;
	}

	// What the game prints (Debug.Log, the stand-ins) while the action runs.
	public static string Log(Action action)
	{
		TextWriter standard = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(standard); }
		return log.ToString();
	}

	// The object at the path if it is there and shown (GameObject.Find would make it on a placeholder).
	public static GameObject Shown(string path) { return Commands.Existing(path); }

	public static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	public static bool PopupOpen() { return GameObject.Find("UI Root/PopupWindow").GetComponent<UIPanel>().enabled; }
}
