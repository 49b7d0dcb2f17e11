// Stand-in for Unity's Input and on-screen keyboard: they hold the state that the start's commands
// set (touch X Y, release, type TEXT).
namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape,
	}

	public static class Input
	{
		static bool s_bHeld, s_bDown, s_bUp;
		static Vector3 s_vPosition;
		static KeyCode s_eKeyDown;

		public static Vector3 mousePosition { get { return s_vPosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_bHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_bDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_bUp; }
		public static int touchCount { get { return s_bHeld || s_bUp ? 1 : 0; } }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && s_eKeyDown == key; }
		public static Touch GetTouch(int index) { return new Touch { position = s_vPosition }; }

		/// <summary>A finger at the screen point (x, y), held until Release.</summary>
		public static void Touch(float x, float y)
		{
			if (!s_bHeld) s_bDown = true;
			s_bHeld = true;
			s_vPosition = new Vector3(x, y, 0f);
		}
		public static void Release()
		{
			if (s_bHeld) s_bUp = true;
			s_bHeld = false;
		}

		/// <summary>The frame's end: a press or release is seen for one frame only.</summary>
		internal static void EndFrame()
		{
			s_bDown = false;
			s_bUp = false;
			s_eKeyDown = KeyCode.None;
		}
		internal static void Reset() { s_bHeld = false; EndFrame(); }
	}

	/// <summary>A finger on the screen: the player's one touch.</summary>
	public struct Touch
	{
		public Vector2 position;
	}

	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
	}

	public class TouchScreenKeyboard
	{
		/// <summary>The keyboard open now, that the start's "type" command fills.</summary>
		public static TouchScreenKeyboard Current { get; private set; }

		public string text;
		public bool active;
		public bool done;
		public bool wasCanceled;
		public TouchScreenKeyboardType type;

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			Current = new TouchScreenKeyboard { text = text, active = true, type = keyboardType };
			return Current;
		}

		/// <summary>Types the text into the open keyboard and closes it, as a player does.</summary>
		public static bool Type(string text)
		{
			if (Current == null || !Current.active) return false;
			Current.text = text;
			Current.done = true;
			Current.active = false;
			return true;
		}
		internal static void Reset() { Current = null; }
	}
}
