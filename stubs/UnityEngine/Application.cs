// Stand-in for the Unity engine: application, screen, time, resources, preferences, log and asset
// bundles. The host program sets what a device would report (see Headless.Host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, LinuxPlayer = 13, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static bool quitRequested;
		internal static string dataPath;

		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always LinuxPlayer, unlike Unity, which reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Always reports a local network connection, unlike Unity, which reports the device's
		/// actual reachability.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// A real folder: the host's save folder, else the environment's PERSISTENT_DATA_PATH, else ./save.
		public static string persistentDataPath
		{
			get
			{
				if(dataPath == null)
				{
					dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "save");
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
		/// <summary>
		/// Only sets quitRequested, unlike Unity, which shuts the player down.
		/// </summary>
		public static void Quit() { quitRequested = true; }

		/// Engine scenes are not part of the project: an additive load completes at once, after the
		/// host has made the objects of that scene the game looks up (Host.AdditiveSceneLoader).
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Debug.Log("[LoadLevelAdditive] " + levelName);
			if(Headless.Host.AdditiveSceneLoader != null){ Headless.Host.AdditiveSceneLoader(levelName); }
			return new AsyncOperation();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always done with full progress, unlike Unity, where an operation finishes over later
		/// frames.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)Headless.Host.clock.Elapsed.TotalSeconds; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "Headless"; } }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Headless.Host.Log("Log", message); }
		public static void LogWarning(object message) { Headless.Host.Log("Warning", message); }
		public static void LogError(object message) { Headless.Host.Log("Error", message); }
		/// <summary>
		/// Only logs, unlike Unity, where Debug.Break pauses the editor.
		/// </summary>
		public static void Break() { Headless.Host.Log("Break", "Debug.Break"); }
	}

	public sealed class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public override string ToString() { return text; }
	}

	/// Reads the game's Resources folder: text files load as TextAsset, PNG/JPEG as a Texture2D of
	/// the image's size, and a ".prefab" file (one component type name a line) as a GameObject.
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static string root;

		public static Object Load(string path)
		{
			Object obj;
			if(cache.TryGetValue(path, out obj) && obj != null){ return obj; }
			string file = Find(path);
			if(file == null){ return null; }
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if(ext == ".prefab"){ obj = LoadPrefab(path, file); }
			else if(Array.IndexOf(textExtensions, ext) >= 0)
			{
				obj = new TextAsset(File.ReadAllText(file, new UTF8Encoding(false)).TrimStart('\uFEFF'));
			}
			else
			{
				Texture2D tex = new Texture2D(0, 0);
				if(!tex.LoadImage(File.ReadAllBytes(file))){ return null; }
				obj = tex;
			}
			obj.name = Path.GetFileName(path);
			cache[path] = obj;
			return obj;
		}

		/// <summary>
		/// Unloads nothing and completes at once, unlike Unity, which frees the assets no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static string Find(string path)
		{
			// An empty path names no resource.
			if(string.IsNullOrEmpty(path)){ return null; }
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if(!Directory.Exists(dir)){ return null; }
			string name = Path.GetFileName(path);
			foreach(string f in Directory.GetFiles(dir, name + ".*"))
			{
				if(Path.GetFileNameWithoutExtension(f) == name){ return f; }
			}
			return null;
		}

		static GameObject LoadPrefab(string path, string file)
		{
			GameObject go = new GameObject(Path.GetFileName(path));
			foreach(string line in File.ReadAllLines(file))
			{
				string typeName = line.Trim();
				if(typeName.Length == 0){ continue; }
				Type t = FindType(typeName);
				if(t == null){ Debug.LogWarning("prefab " + path + ": unknown component " + typeName); continue; }
				if(go.GetComponent(t.Name) == null){ go.AddComponent(t); }
			}
			// A prefab is an asset, not an object of the scene.
			GameObject.roots.Remove(go);
			go.asset = true;
			return go;
		}

		static Type FindType(string name)
		{
			foreach(var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach(Type t in asm.GetTypes())
				{
					if(t.Name == name && typeof(Component).IsAssignableFrom(t)){ return t; }
				}
			}
			return null;
		}

		/// The folder set by the host, else the first "Resources" above the working
		/// folder or above the program.
		internal static string Root
		{
			get
			{
				if(root != null){ return root; }
				foreach(string start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
				{
					for(string d = start; d != null; d = Path.GetDirectoryName(d))
					{
						string r = Path.Combine(d, "Resources");
						if(Directory.Exists(r)){ return root = r; }
					}
				}
				return root = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			}
		}
	}

	/// Preferences kept in a file under persistentDataPath, written by Save and when the host stops.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if(values != null){ return values; }
				values = new Dictionary<string, string>();
				if(File.Exists(FilePath))
				{
					foreach(string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if(tab > 0){ values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1)); }
					}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = "i" + value; }
		public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = "s" + value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && v[0] == 'i' && int.TryParse(v.Substring(1), out i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			float f;
			return Values.TryGetValue(key, out v) && v[0] == 'f'
				&& float.TryParse(v.Substring(1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
		}

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach(var kv in Values){ sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n'); }
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		internal static void Reset() { values = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				if(s[i] != '\\' || i + 1 == s.Length){ sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public AssetBundle assetBundle { get; private set; }
	}

	/// Bundles are built by the Unity editor; this stand-in reads none and holds no assets.
	public sealed class AssetBundle : Object
	{
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(new AssetBundle()); }
		public Object Load(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
