// Stand-in for the Unity engine: touches, keys and the on-screen keyboard, fed by the host program.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, M = 109, X = 120, Z = 122 }
	public enum TouchScreenKeyboardType { Default = 0, NumbersAndPunctuation = 2, NumberPad = 4, PhonePad = 5 }

	public struct Touch
	{
		public Touch(Vector2 position) { this.position = position; }
		public Vector2 position { get; private set; }
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Vector3 mousePosition { get { return current.Length > 0 ? new Vector3(current[0].position.x, current[0].position.y, 0) : new Vector3(); } }
		public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
	}

	/// The host types into the keyboard that is open and closes it (done).
	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard open;

		TouchScreenKeyboard(string text) { this.text = text ?? ""; active = true; }

		public string text { get; set; }
		public bool done { get; internal set; }
		public bool active { get; internal set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			open = new TouchScreenKeyboard(text);
			return open;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			return Open(text, keyboardType);
		}
	}
}
