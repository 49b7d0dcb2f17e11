// The start: loads the scene "Load" as Unity does when the game starts, then runs frames and reads
// commands, one a line, from standard input (see README).
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Player
{
	/// <summary>The scenes that the code loads: the root object and the project's classes on it.</summary>
	public static void RegisterScenes()
	{
		Engine.Scenes["Load"] = () =>
		{
			new GameObject("EffectLoadManagerObj").AddComponent<EffectLoadManager>();
			new GameObject("LoadManager").AddComponent<LoadManager>();
		};
		Engine.Scenes["Title"] = () => new GameObject("TitleManager").AddComponent<TitleManager>();
		Engine.Scenes["MapEditor"] = () => new GameObject("MapEditorProcObj").AddComponent<MapEditorProc>();
		Engine.Scenes["MapFullEditMode"] = () => new GameObject("MapEditorProcObj").AddComponent<MapEditorProc>();
		Engine.Scenes["MapViewer"] = () => new GameObject("MapEditorProcObj").AddComponent<MapEditorProc>();
		Engine.Scenes["Battle"] = () => new GameObject("BattleProcObj").AddComponent<BattleManager>();
	}

	public static int Main(string[] args)
	{
		Debug.Logged += line => Console.WriteLine(line);
		RegisterScenes();
		Engine.LoadScene("Load");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Only the start is trimmed: what follows "type " is kept as typed, spaces too.
			line = line.TrimStart();
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try
			{
				if (!Run(line)) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + e);
			}
		}
		return 0;
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
		case "frames":
			int n = w.Length > 1 ? int.Parse(w[1]) : 1;
			for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
			break;
		case "send":
			Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
			break;
		case "type":
			if (!TouchScreenKeyboard.Type(line.Length > 5 ? line.Substring(5) : "")) Console.WriteLine("no keyboard is open");
			break;
		case "touch":
			Input.Touch(float.Parse(w[1]), float.Parse(w[2]));
			break;
		case "release":
			Input.Release();
			break;
		case "show":
			Console.Write(Show(w.Length > 1 ? w[1] : null));
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + w[0]);
			break;
		}
		return true;
	}

	/// <summary>What a button's handler gets when tapped: the method on the object's components, with the
	/// argument read as the parameter's type (an object path for a GameObject).</summary>
	public static void Send(string path, string method, string arg)
	{
		GameObject go = GameObject.Find(path);
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
				if (m == null) continue;
				object[] a = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
				m.Invoke(mb, a);
				return;
			}
		}
		Console.WriteLine("no method " + method + " on " + path);
	}

	static object Convert(string arg, Type type)
	{
		if (type == typeof(GameObject)) return GameObject.Find(arg);
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(string)) return arg;
		return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>The objects under the path (all roots when none), active or not, with their labels' text.</summary>
	public static string Show(string path)
	{
		StringBuilder sb = new StringBuilder();
		if (path != null) Tree(GameObject.Find(path).transform, 0, sb);
		else foreach (GameObject root in Engine.Roots) Tree(root.transform, 0, sb);
		return sb.ToString();
	}

	static void Tree(Transform t, int depth, StringBuilder sb)
	{
		GameObject go = t.gameObject;
		sb.Append(new string(' ', depth * 2)).Append(go.name);
		if (!go.activeSelf) sb.Append(" (inactive)");
		UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
		if (label != null && !string.IsNullOrEmpty(label.text)) sb.Append(": \"").Append(label.text).Append('"');
		UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
		sb.Append('\n');
		foreach (Transform c in t) Tree(c, depth + 1, sb);
	}
}
