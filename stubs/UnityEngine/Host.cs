// Stand-in for the Unity engine: the host's side of the stand-in. The player program (the part of
// Unity that loads the start scene and runs the frame loop) drives the engine through this class.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine.Headless
{
	public static class Host
	{
		internal static readonly Stopwatch clock = Stopwatch.StartNew();

		/// Receives every engine log line (kind, text); by default it is written to standard output.
		public static Action<string, string> LogHandler = (kind, text) => Console.WriteLine("[" + kind + "] " + text);

		internal static void Log(string kind, object message) { LogHandler(kind, message == null ? "Null" : message.ToString()); }

		/// Makes the objects an engine scene holds when the game loads it additively (by scene name).
		public static Action<string> AdditiveSceneLoader;

		public static string ResourcesPath { get { return Resources.Root; } set { Resources.root = value; } }
		public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.dataPath = value; PlayerPrefs.Reset(); } }
		public static bool QuitRequested { get { return Application.quitRequested; } }
		public static int TargetFrameRate { get { return Application.targetFrameRate; } }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		/// One frame: Start and Update of every live behaviour, then the coroutines.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Behaviours.Frame();
			Coroutine.Frame();
			Input.pressed.Clear();
		}

		/// Touches held during the next frames, in screen pixels (origin bottom left).
		public static void SetTouches(params Vector2[] positions)
		{
			Touch[] touches = new Touch[positions.Length];
			for(int i = 0; i < positions.Length; i++){ touches[i] = new Touch(positions[i]); }
			Input.current = touches;
		}

		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

		/// Types the text into the open on-screen keyboard and closes it; false when none is open.
		public static bool TypeText(string text)
		{
			TouchScreenKeyboard kb = TouchScreenKeyboard.open;
			if(kb == null || kb.done){ return false; }
			kb.text = text;
			kb.done = true;
			kb.active = false;
			return true;
		}

		public static void SendMessageToAll(string message, params object[] args) { Behaviours.SendAll(message, args); }

		/// The texts on the screen: every text mesh that is active and drawn, with something in it.
		public static List<string> VisibleTexts()
		{
			var texts = new List<string>();
			var open = new Stack<GameObject>(GameObject.roots);
			while(open.Count > 0)
			{
				GameObject go = open.Pop();
				if(!go.activeInHierarchy){ continue; }
				TextMesh tm = go.GetComponent<TextMesh>();
				if(tm != null && go.renderer.enabled && tm.text.Trim().Length > 0){ texts.Add(tm.text); }
				foreach(Transform child in go.transform){ open.Push(child.gameObject); }
			}
			return texts;
		}

		/// What the engine does when the application ends: OnApplicationQuit, then the preferences are written.
		public static void Shutdown()
		{
			Behaviours.SendAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
