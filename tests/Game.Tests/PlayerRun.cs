using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GameServer;
using LitJson;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>
/// A device's save folder and the server stand-in's state in one temporary folder, and the player
/// run on input scripts against that server, each run in a process of its own as a start from the
/// command line. Scripts are looked up in stubs/Player/scripts, then in the tests' scripts folder;
/// several scripts run one after another in one start. A second device has a save folder of its
/// own beside the first and plays against the same server state.
/// </summary>
public class PlayerRun
{
	static readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
	static readonly string root = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "..", ".."));

	public readonly string Dir;
	readonly string save;

	/// Environment variables the player gets (a script's `type %NAME%`).
	public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();

	public PlayerRun() : this(Path.Combine(Path.GetTempPath(), "run-" + Guid.NewGuid().ToString("N"))) { }

	PlayerRun(string dir, string save = "save")
	{
		Dir = dir;
		this.save = save;
		Directory.CreateDirectory(Path.Combine(Dir, save));
	}

	/// The second device: its own save folder, the same server state.
	public PlayerRun SecondDevice() { return new PlayerRun(Dir, "save2"); }

	public string SavePath(string file) { return Path.Combine(Dir, save, file); }

	public string StatePath { get { return Path.Combine(Dir, "state.json"); } }

	/// Options given to the player (as --debug-menu: the start scene's debug menu flag on).
	public string Options = "";

	/// A new folder holding a copy of this one's save folder and server state.
	public PlayerRun Copy()
	{
		PlayerRun copy = new PlayerRun();
		foreach(string folder in Directory.GetDirectories(Dir))
		{
			Directory.CreateDirectory(Path.Combine(copy.Dir, Path.GetFileName(folder)));
			foreach(string file in Directory.GetFiles(folder)){ File.Copy(file, Path.Combine(copy.Dir, Path.GetFileName(folder), Path.GetFileName(file))); }
		}
		if(File.Exists(StatePath)){ File.Copy(StatePath, copy.StatePath); }
		return copy;
	}

	/// Starts the server stand-in on this state and the player on the scripts; the player's output.
	public string Run(params string[] scripts)
	{
		string script = Path.Combine(Dir, "script.txt");
		File.WriteAllText(script, "");
		foreach(string name in scripts)
		{
			string file = Path.Combine(root, "stubs", "Player", "scripts", name);
			if(!File.Exists(file)){ file = Path.Combine(root, "tests", "Game.Tests", "scripts", name); }
			File.AppendAllText(script, File.ReadAllText(file) + "\n");
		}
		Server server = new Server(0, new Game(StatePath));
		server.Start();
		try
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "Player.exe --quiet --save \"" + Path.Combine(Dir, save) + "\" --script \"" + script + "\" " + Options)
			{
				WorkingDirectory = bin,
				UseShellExecute = false,
				RedirectStandardOutput = true,
			};
			psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + server.Port;
			foreach(var variable in Environment){ psi.EnvironmentVariables[variable.Key] = variable.Value; }
			Process player = Process.Start(psi);
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit();
			Assert.True(player.ExitCode == 0, output);
			return output;
		}
		finally
		{
			server.Stop();
		}
	}

	/// The server stand-in's state as it was saved.
	public JsonData State { get { return JsonMapper.ToObject(File.ReadAllText(StatePath)); } }

	/// The first column of each row of a query on one of the device's databases (the user database
	/// by default); none for a change.
	public List<object> Query(string sql, string database = "dbuser")
	{
		using(SqliteConnection db = new SqliteConnection("Data Source=" + SavePath(database)))
		{
			db.Open();
			List<object> values = new List<object>();
			using(SqliteDataReader reader = new SqliteCommand(sql, db).ExecuteReader())
			{
				while(reader.Read()){ values.Add(reader.GetValue(0)); }
			}
			return values;
		}
	}

	/// The state of the first registered user.
	public JsonData User { get { return State["users"]["1"]; } }

	/// Changes a registered user's state (the first by default) between two runs (as the server's
	/// operator would).
	public void EditUser(Action<JsonData> edit, int id = 1)
	{
		JsonData state = State;
		edit(state["users"][id.ToString()]);
		StringWriter text = new StringWriter();
		state.ToJson(new JsonWriter(text));
		File.WriteAllText(StatePath, text.ToString());
	}
}

/// <summary>
/// A user registered through the sample new-user script and then marked past the tutorial in the
/// server stand-in's state, made once for a test class; each test runs on a copy.
/// </summary>
public class UserPastTutorial
{
	readonly PlayerRun registered = new PlayerRun();

	public UserPastTutorial()
	{
		registered.Run("new-user.txt");
		registered.EditUser(u =>
		{
			u["user_data"]["TutorialClear"] = 1;
			u["user_data"]["TutorialNum"] = 12;
		});
	}

	public PlayerRun Copy() { return registered.Copy(); }
}
