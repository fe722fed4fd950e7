using System;
using System.Diagnostics;
using System.IO;
using GameServer;
using LitJson;
using Xunit;

public class StartTests
{
	/// The player runs the sample new-user script (name entry, starter card, tutorial window)
	/// against the server stand-in, in a process of its own as a start from the command line.
	[Fact]
	public void NewUserIsRegisteredAndReachesTheFirstTutorialBattle()
	{
		string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Server server = new Server(0, new Game(Path.Combine(dir, "state.json")));
		server.Start();
		try
		{
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			string script = Path.Combine(bin, "..", "..", "..", "..", "..", "stubs", "Player", "scripts", "new-user.txt");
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
			Assert.Contains("[Scene] SCENE_BATTLE", output);
			JsonData user = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "state.json")))["users"]["1"];
			Assert.Equal("Tester", (string)user["user_data"]["UserName"]);
			Assert.Equal(130, (int)user["user_card"][0]["CardID"]);
		}
		finally
		{
			server.Stop();
		}
	}
}
