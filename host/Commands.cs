// The host's typed commands: what the player's finger, the device's keys and the physics engine
// would do, sent to the game's objects as the engine and the UI camera send them.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Commands
{
	// Runs one command line; returns what it prints.
	public static string Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait":
				Engine.Play(float.Parse(arg, CultureInfo.InvariantCulture));
				return "";
			case "click":
			{
				GameObject go = Find(arg);
				// A tap is also the engine's mouse button 0 (touches drive it): down this frame, up the next.
				Input.PressKey(KeyCode.Mouse0);
				Press(go, true);
				Press(go, false);
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				// A second click on the same object within a quarter second is also a double click.
				if (go == _lastClicked && Time.realtimeSinceStartup - _lastClickTime < 0.25f)
					go.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
				_lastClicked = go;
				_lastClickTime = Time.realtimeSinceStartup;
				Engine.Frame();
				return "";
			}
			case "press":
				Press(Find(arg), true);
				Engine.Frame();
				return "";
			case "release":
				Press(Find(arg), false);
				Engine.Frame();
				return "";
			case "drag":
			{
				string[] parts = arg.Split(' ');
				GameObject go = Find(string.Join(" ", parts.Take(parts.Length - 2)));
				Vector2 delta = new Vector2(float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture));
				Press(go, true);
				go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
				Press(go, false);
				Engine.Frame();
				return "";
			}
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Engine.Frame();
				Engine.Frame();
				return "";
			case "contact":
			{
				string[] paths = arg.Split('|');
				// Either side may be prefab content that the code never touched (a tile's coin): the
				// placeholder rule makes it, as GameObject.Find does.
				GameObject a = GameObject.Find(paths[0].Trim()), b = GameObject.Find(paths[1].Trim());
				if (a == null || b == null) throw new ArgumentException("no active object '" + (a == null ? paths[0] : paths[1]).Trim() + "'");
				Engine.Contact(a, b);
				Engine.Frame();
				return "";
			}
			case "show":
			{
				GameObject go = Existing(arg);
				if (go == null) throw new ArgumentException("no active object '" + arg + "'");
				return Show(go, "");
			}
			default:
				throw new ArgumentException("unknown command '" + words[0] + "' (wait, click, press, release, drag, key, contact, show, quit)");
		}
	}

	static GameObject _lastClicked;
	static float _lastClickTime;

	// The object the UI camera would hit: active, and with its collider (if it has one) enabled.
	static GameObject Find(string path)
	{
		GameObject go = Existing(path);
		if (go == null) throw new ArgumentException("no active object '" + path + "'");
		if (go.GetComponents<Collider>().Any(c => !c.enabled)) throw new ArgumentException("'" + path + "' is disabled");
		return go;
	}

	// The active object at the path as it stands (GameObject.Find would make a placeholder's missing child).
	public static GameObject Existing(string path)
	{
		string[] names = path.Trim('/').Split('/');
		if (names.Length == 1) return GameObject.Find(path);
		Transform t = Engine.Roots().Where(r => r.activeInHierarchy && r.name == names[0]).Select(r => r.transform).FirstOrDefault();
		for (int i = 1; i < names.Length && t != null; i++) t = t.Cast<Transform>().FirstOrDefault(c => c.name == names[i]);
		return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	static void Press(GameObject go, bool pressed) { go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver); }

	// The object, whether it is active, its widgets' text and sprites, and its children.
	public static string Show(GameObject go, string indent)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(indent).Append(go.name).Append(go.activeSelf ? "" : " (inactive)");
		UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
		if (label != null) sb.Append(" label=\"").Append(label.text).Append('"');
		UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" sprite=").Append(sprite.spriteName);
		UIButton button = go.GetComponents<UIButton>().FirstOrDefault();
		if (button != null && !button.isEnabled) sb.Append(" (disabled)");
		sb.AppendLine();
		foreach (Transform child in go.transform) sb.Append(Show(child.gameObject, indent + "  "));
		return sb.ToString();
	}
}
