// Stand-in for the Unity engine's services (UnityEngine): Time (60 frames a second of game time),
// Application, Screen, Input (fed by the host), Physics, RenderSettings, Resources (the game's
// text assets, else blank placeholders), PlayerPrefs (kept in a file) and Debug (standard output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;
		public static float timeScale { get { return _timeScale; } set { _timeScale = Mathf.Max(0, value); } }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Unsmoothed in this stub: it is just deltaTime, where Unity averages the frame time over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float time { get; private set; }
		// The frames are played, not waited for: real time is the frames' time.
		public static float realtimeSinceStartup { get; private set; }
		internal static void Advance()
		{
			deltaTime = Engine.FrameTime * _timeScale;
			time += deltaTime;
			realtimeSinceStartup += Engine.FrameTime;
		}
		internal static void Reset() { _timeScale = 1f; deltaTime = 0; time = 0; realtimeSinceStartup = 0; }
	}

	public static class Application
	{
		public static int targetFrameRate = 60;
		public static string loadedLevelName { get; internal set; }
		// The scene is replaced at the end of the frame, as the engine does.
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }
		/// <summary>
		/// The URL is only printed to standard output here; Unity opens it in the system's browser
		/// or handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
		/// <summary>
		/// Quit only prints and raises the engine's flag in this stub; Unity closes the running
		/// player.
		/// </summary>
		public static void Quit() { Console.WriteLine("[Quit]"); Engine.QuitRequested = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Mouse0 = 323, Mouse1 = 324 }
	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		// The host's key: down in the next frame, up in the one after.
		public static void PressKey(KeyCode key) { _down.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		internal static void EndFrame()
		{
			_up.Clear();
			_up.UnionWith(_down);
			_down.Clear();
		}
		internal static void Reset() { _down.Clear(); _up.Clear(); }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Engine.Raycast(origin, direction, distance); }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.white;
		public static float fogDensity = 0.01f;
		public static Color ambientLight = Color.black;
		public static Material skybox;
	}

	public static class Resources
	{
		// Where the game's shipped assets (its Resources folder) are found.
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string key = (type == typeof(Object) ? typeof(GameObject) : type).FullName + ":" + path;
			Object asset;
			if (_loaded.TryGetValue(key, out asset) && asset) return asset;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Past a text file found on disk, every path yields an asset in this stub (a blank
			// placeholder object, a component on one, or a new instance), where Unity's
			// Resources.Load gives null for a path with no asset.
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
				asset = new TextAsset(File.ReadAllText(file));
			else if (type == typeof(Object) || type == typeof(GameObject))
				asset = Engine.NewPlaceholder(Path.GetFileName(path), false, null);
			else if (typeof(Component).IsAssignableFrom(type))
				asset = Engine.NewPlaceholder(Path.GetFileName(path), false, null).GetComponent(type);
			else
				asset = (Object)Activator.CreateInstance(type);
			asset.name = Path.GetFileName(path);
			_loaded[key] = asset;
			return asset;
		}
		public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>("builtin/" + path); }
		/// <summary>
		/// An empty body in this stub; Unity frees unreferenced assets here and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		internal static void Reset() { _loaded.Clear(); }
	}

	// Kept in a JSON file; GAME_PREFS_FILE moves it. Written at the end of each frame that changed it.
	public static class PlayerPrefs
	{
		public static string FilePath = Environment.GetEnvironmentVariable("GAME_PREFS_FILE")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "bike-runner", "PlayerPrefs.json");
		static Dictionary<string, string> _values;
		static bool _dirty;

		static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null)
					_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return _values;
			}
		}
		static string Get(string key, string prefix) { string v; return Values.TryGetValue(key, out v) && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null; }
		static void Set(string key, string value) { Values[key] = value; _dirty = true; }

		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static void DeleteAll() { Values.Clear(); _dirty = true; }
		public static void Save() { _dirty |= _values != null; Flush(); }
		internal static void Flush()
		{
			if (!_dirty) return;
			_dirty = false;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		internal static void Reload() { _values = null; _dirty = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
