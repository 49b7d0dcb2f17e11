// Stand-in for Unity's Application, Time, Screen, SystemInfo and Debug. Scene changes go through the
// scene table that the start registers (Engine.Scenes); time is a fixed 1/30 s a frame, so runs repeat.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		WindowsEditor,
		IPhonePlayer,
		Android,
	}

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whatever machine runs it, where Unity reports the platform
		/// the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; }
		public static string lastOpenedURL { get; private set; }

		/// <summary>The project's assets folder: the one that holds Resources.</summary>
		public static string dataPath { get { return Resources.AssetsFolder; } }

		/// <summary>The folder named by the setting GAME_DATA (default userdata/ in the working folder).</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(dir)) dir = "userdata";
				dir = Path.GetFullPath(dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(string name) { Engine.s_strNextScene = name; Engine.s_pNextSceneOp = null; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			// Progress reads 0.9 from the start here, before anything is loaded, where Unity's
			// climbs while the scene loads.
			op.m_fProgress = 0.9f;
			Engine.s_strNextScene = name;
			Engine.s_pNextSceneOp = op;
			return op;
		}
		public static void OpenURL(string url)
		{
			// Only records and logs the address; Unity opens it.
			lastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_fProgress;
		internal bool m_bDone;
		public bool allowSceneActivation = true;
		public bool isDone { get { return m_bDone; } }
		public float progress { get { return m_fProgress; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get { return time; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size in this stub, where Unity gives the real screen's size.
		/// </summary>
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return Environment.StackTrace; }
	}

	public static class Debug
	{
		/// <summary>Every line logged, as it comes; the start prints them.</summary>
		public static event Action<string> Logged;

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			if (Logged != null) Logged(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}
}
