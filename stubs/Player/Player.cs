// Stand-in for the host's part of the Unity player (Unity loads the start scene and runs the
// frame loop). It creates the objects the start scene holds that the game finds by name, then
// calls Start and Update once a frame with a fixed frame time, runs the coroutines, and feeds the
// device's input from a script. It stops on Application.Quit, at the end of the script's `quit`,
// or after the given number of frames, and prints the engine's log and each scene change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;

public static class Player
{
	const string Usage =
		"usage: Player [--script FILE] [--frames N] [--save DIR] [--resources DIR] [--quiet] [--debug-menu]\n" +
		"  --debug-menu            the start scene has GmMain's debug menu flag on (the developer screens)\n" +
		"script lines (# starts a comment):\n" +
		"  wait N                  run N frames\n" +
		"  waitscene NAME [N]      run until scene NAME is running, at most N frames (default 3000)\n" +
		"  tap X Y                 touch at screen pixel X,Y (origin top left) for 2 frames, then release\n" +
		"  drag X1 Y1 X2 Y2 [N]    touch at X1,Y1, move to X2,Y2 over N frames (default 10), release\n" +
		"  type TEXT               type TEXT into the open on-screen keyboard and close it (%NAME% is the\n" +
		"                          environment variable NAME, e.g. an ID another device was given)\n" +
		"  key NAME                press a key (Escape, M, X, Z) for one frame\n" +
		"  pause N                 the app goes to the background for N frames, then comes back\n" +
		"  texts                   print the texts on the screen\n" +
		"  quit                    stop";

	/// GmMain's inspector field __debugFlag_DebugMenuEnable as the start scene holds it (off unless
	/// --debug-menu is given).
	static bool debugMenu;

	public static int Main(string[] args)
	{
		string script = null, save = null, resources = null;
		int frames = 20000;
		bool quiet = false;
		for(int i = 0; i < args.Length; i++)
		{
			switch(args[i])
			{
			case "--script": script = args[++i]; break;
			case "--frames": frames = int.Parse(args[++i]); break;
			case "--save": save = args[++i]; break;
			case "--resources": resources = args[++i]; break;
			case "--quiet": quiet = true; break;
			case "--debug-menu": debugMenu = true; break;
			default: Console.Error.WriteLine(Usage); return 2;
			}
		}
		if(save != null){ Host.PersistentDataPath = Path.GetFullPath(save); }
		if(resources != null){ Host.ResourcesPath = Path.GetFullPath(resources); }
		if(quiet){ Host.LogHandler = (kind, text) => { if(kind != "Log"){ Console.WriteLine("[" + kind + "] " + text); } }; }
		List<string> lines = script == null ? new List<string>() : new List<string>(File.ReadAllLines(script));
		return Run(lines, frames);
	}

	/// Runs the start scene; 0 when the script ran to its end, 1 when a `waitscene` timed out.
	public static int Run(List<string> script, int maxFrames)
	{
		LoadStartScene();
		int frame = 0;
		string shownScene = null;
		Func<bool> step = () =>
		{
			if(frame >= maxFrames || Host.QuitRequested){ return false; }
			int fps = Host.TargetFrameRate > 0 ? Host.TargetFrameRate : 60;
			Host.Frame(1f / fps);
			frame++;
			string scene = CurrentScene();
			if(scene != shownScene)
			{
				Console.WriteLine("[Scene] " + (scene ?? "(none)") + " at frame " + frame);
				shownScene = scene;
			}
			return true;
		};

		int result = 0;
		foreach(string raw in script)
		{
			string line = raw.Split('#')[0].Trim();
			if(line.Length == 0){ continue; }
			string[] w = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = w.Length > 1 ? w[1].Trim() : "";
			Console.WriteLine("[Script] " + line);
			if(w[0] == "quit"){ break; }
			if(!Command(w[0], arg, step))
			{
				Console.WriteLine("[Script] failed: " + line);
				result = 1;
				break;
			}
		}
		if(script.Count == 0){ while(step()){ } }
		Console.WriteLine("[Player] stopped at frame " + frame + " in scene " + (CurrentScene() ?? "(none)"));
		Host.Shutdown();
		return result;
	}

	static bool Command(string verb, string arg, Func<bool> step)
	{
		string[] a = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch(verb)
		{
		case "wait":
			for(int i = int.Parse(a[0]); i > 0; i--){ if(!step()){ return false; } }
			return true;
		case "waitscene":
			for(int i = a.Length > 1 ? int.Parse(a[1]) : 3000; i > 0; i--)
			{
				if(CurrentScene() == a[0] && GmMain.GetSceneManager().sceneState == WelteNix.GmSceneManager.SCENE_STATE.UPDATE){ return true; }
				if(!step()){ return false; }
			}
			return false;
		case "tap":
			Host.SetTouches(new Vector2(float.Parse(a[0]), Screen.height - float.Parse(a[1])));
			bool ok = step() && step();
			Host.SetTouches();
			return ok && step();
		case "drag":
			int frames = a.Length > 4 ? int.Parse(a[4]) : 10;
			for(int i = 0; i <= frames; i++)
			{
				float t = (float)i / frames;
				float x = float.Parse(a[0]) + (float.Parse(a[2]) - float.Parse(a[0])) * t;
				float y = float.Parse(a[1]) + (float.Parse(a[3]) - float.Parse(a[1])) * t;
				Host.SetTouches(new Vector2(x, Screen.height - y));
				if(!step()){ return false; }
			}
			Host.SetTouches();
			return step();
		case "type":
			return Host.TypeText(Environment.ExpandEnvironmentVariables(arg)) && step();
		case "pause":
			Host.SendMessageToAll("OnApplicationPause", true);
			for(int i = int.Parse(a[0]); i > 0; i--){ if(!step()){ return false; } }
			Host.SendMessageToAll("OnApplicationPause", false);
			return step();
		case "texts":
			// The texts the game shows: each text object that is drawn, a rich text as a whole.
			GmMain.GetBaseLayout().FindObject((o, v) =>
			{
				WelteNix.GmObjText text = o as WelteNix.GmObjText;
				if(text != null && text.resultVisible && !(o.parent is WelteNix.GmObjRichText) && text.GetText().Trim().Length > 0)
				{
					Console.WriteLine("[Text] " + text.GetText().Replace("\n", " | "));
				}
				return false;
			});
			return true;
		case "key":
			Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
			return step();
		}
		throw new ArgumentException("unknown script command: " + verb + "\n" + Usage);
	}

	static string CurrentScene()
	{
		WelteNix.GmSceneManager mng = GmMain.GetSceneManager();
		return mng == null || mng.currentScene == null ? null : mng.currentScene.name;
	}

	/// The start scene: the main camera, the background camera with its two frame images, and the
	/// object carrying GmMain with its field defaults.
	static void LoadStartScene()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject bg = new GameObject("BackGroundCamera");
		bg.AddComponent<Camera>();
		AddFrame(bg, "FrameBg_Bottom", FrameSizeSetting.FRAEME_TYPE.BOTTOM);
		AddFrame(bg, "FrameBg_Top", FrameSizeSetting.FRAEME_TYPE.TOP);
		GmMain main = new GameObject("GmMain").AddComponent<GmMain>();
		// The scene sets the serialized field, as the engine's scene loader does.
		typeof(GmMain).GetField("__debugFlag_DebugMenuEnable").SetValue(main, debugMenu);
		Host.AdditiveSceneLoader = LoadAdditiveScene;
	}

	/// The engine scenes the game loads additively: the objects in them that the game finds by name.
	static void LoadAdditiveScene(string name)
	{
		if(name == "eva_puzzle_card_icon")
		{
			for(int i = 0; i < 36; i++)
			{
				GameObject icon = AddObject(null, string.Format("CardIcon_{0:00}", i), CardIconParts);
				// The card picture is touched (card level editor): icon-sized.
				foreach(Transform part in icon.transform){ if(part.name == "icon"){ part.GetComponent<PackedSprite>().SetTexture(new Texture2D(96, 96)); } }
				AddObject(icon, "level", new[] { "level_0", "level_1", "level_plate" });
				AddObject(icon, "number", new[] { "number_0", "number_1", "number_2", "number_3" });
			}
		}
		else if(name == "eva_puzzle_battle_sound")
		{
			// The battle's sounds (BattleEffectTask.SndTable binds them by name).
			foreach(string snd in new[] { "puzzle_del", "A5_02036", "Mech_014", "puzzle_move", "num_rollup", "hp",
				"electronic_8", "shito_bakuha", "A5_05164", "skill_ok", "B9_10160", "B9_10159", "atack_power_up",
				"A5_12373", "alert", "BattleLose", "BattleWin", "BattleIntro", "NormalBattle", "BossBattle",
				"B9_19309", "cutin_se", "todome" })
			{
				new GameObject(snd).AddComponent<AudioSource>();
			}
		}
		else if(name == "eva_puzzle_battle_prefab")
		{
			// The puzzle blocks (MapObjBlock binds "panel_C_R", the leader row "panel_C_-1_leader")
			// and the selection frame (MapObjSelect), block-sized: the blocks are touched.
			var blocks = new List<string> { "panel_select" };
			for(int row = -1; row < 4; row++)
			{
				for(int column = 0; column < 6; column++){ blocks.Add(string.Format(row < 0 ? "panel_{0}_{1}_leader" : "panel_{0}_{1}", column, row)); }
			}
			foreach(string block in blocks){ new GameObject(block).AddComponent<PackedSprite>().SetTexture(new Texture2D(105, 110)); }
			// The pooled effects' sprites, bound as "group/nameNN" (BattleEffect_00..05, 11, 12); a
			// combo of Effect_12 is itself a group of sprites.
			string[] comboParts = { "effect_12_combo", "num_1", "num_2", "damageRate_10000", "damageRate_01000",
				"damageRate_00100", "damageRate_00010", "damageRate_00001" };
			string[][] effects = { new[] { "Effect_00", "heart_", "32" }, new[] { "Effect_01", "light_", "4" },
				new[] { "Effect_02", "light_", "4" }, new[] { "Effect_03", "light_", "4" }, new[] { "Effect_04", "light_", "4" },
				new[] { "Effect_05", "light_", "4" }, new[] { "Effect_11", "erase_", "32" }, new[] { "Effect_12", "combo_", "32" } };
			foreach(string[] effect in effects)
			{
				GameObject group = new GameObject(effect[0]);
				for(int i = 0; i < int.Parse(effect[2]); i++)
				{
					bool isCombo = effect[0] == "Effect_12";
					GameObject sprite = AddObject(group, effect[1] + i.ToString("00"), isCombo ? comboParts : new string[0]);
					if(!isCombo){ sprite.AddComponent<PackedSprite>(); }
				}
			}
		}
	}

	/// The sprites of a card icon (DeckCardIcon binds them by name); "level" and "number" are
	/// groups of sprites.
	static readonly string[] CardIconParts = {
		"frame", "icon", "cardtype", "bookmark", "new", "use", "powerup", "check_0", "cost_and_level",
		"cost_plate", "cost_0", "cost_1", "held_plate", "held_0", "held_1" };

	static GameObject AddObject(GameObject parent, string name, string[] spriteChildren)
	{
		GameObject go = new GameObject(name);
		if(parent != null){ go.transform.parent = parent.transform; }
		foreach(string child in spriteChildren){ AddObject(go, child, new string[0]).AddComponent<PackedSprite>(); }
		return go;
	}

	static void AddFrame(GameObject parent, string name, FrameSizeSetting.FRAEME_TYPE type)
	{
		GameObject frame = new GameObject(name);
		frame.transform.parent = parent.transform;
		FrameSizeSetting setting = frame.AddComponent<FrameSizeSetting>();
		// The scene sets the serialized private field, as the engine's scene loader does.
		typeof(FrameSizeSetting).GetField("frameType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(setting, type);
	}
}
