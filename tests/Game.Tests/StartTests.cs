using System;
using System.Diagnostics;
using System.IO;
using GameServer;
using LitJson;
using Mono.Data.Sqlite;
using Xunit;

/// The player runs input scripts against the server stand-in, each in a process of its own as a
/// start from the command line: the sample new-user script (name entry, starter card, tutorial
/// window), then more lines of the test's own.
public class StartTests
{
	static readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
	readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

	string RunNewUser(params string[] more)
	{
		Directory.CreateDirectory(dir);
		string script = Path.Combine(dir, "script.txt");
		File.WriteAllText(script, File.ReadAllText(Path.Combine(bin, "..", "..", "..", "..", "..", "stubs", "Player", "scripts", "new-user.txt")));
		foreach(string file in more){ File.AppendAllText(script, File.ReadAllText(Path.Combine(bin, "..", "..", "..", "scripts", file))); }
		Server server = new Server(0, new Game(Path.Combine(dir, "state.json")));
		server.Start();
		try
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "Player.exe --quiet --save \"" + Path.Combine(dir, "save") + "\" --script \"" + script + "\"")
			{
				WorkingDirectory = bin,
				UseShellExecute = false,
				RedirectStandardOutput = true,
			};
			psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + server.Port;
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

	[Fact]
	public void NewUserIsRegisteredAndReachesTheFirstTutorialBattle()
	{
		string output = RunNewUser();

		Assert.Contains("[Scene] SCENE_BATTLE", output);
		JsonData user = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "state.json")))["users"]["1"];
		Assert.Equal("Tester", (string)user["user_data"]["UserName"]);
		Assert.Equal(130, (int)user["user_card"][0]["CardID"]);
	}

	/// The chains of the taught moves charge the cards of their colour, the cards attack, and the
	/// battle saves the enemies' HP for a resume (ex database).
	[Fact]
	public void FirstBattleMovesMakeTheCardsAttackAndTheDamageIsSaved()
	{
		RunNewUser("first-battle-turns.txt");

		using(SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(dir, "save", "dbex")))
		{
			db.Open();
			long hurt = (long)new SqliteCommand("SELECT COUNT(*) FROM btl_tbl_angel_info WHERE Hp < MaxHp", db).ExecuteScalar();
			Assert.True(hurt > 0);
		}
	}
}
