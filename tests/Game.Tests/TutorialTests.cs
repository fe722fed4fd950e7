using System.Linq;
using LitJson;
using Mono.Data.Sqlite;
using Xunit;

/// The tutorial from the first battle to its end, as a new user follows it: new-user.txt leaves the
/// first battle, tutorial-start.txt starts again, wins it and leaves the second battle,
/// tutorial.txt starts again and goes on from that battle to the end.
public class TutorialTests
{
	readonly PlayerRun run = new PlayerRun();

	/// Cleared, with the deck edit (battle 2's card 1007 in slot 4), the synchro (the leader 1001
	/// fed with battle 3's card 1008) and the limited draw (the card the client was shown, paid
	/// with battle 4's core) applied on the server.
	[Fact]
	public void NewUserFollowingTheTutorialClearsItWithTheSynchroAndTheDrawApplied()
	{
		run.Run("new-user.txt");
		run.Run("tutorial-start.txt");
		Assert.Equal(3, (int)run.User["user_data"]["TutorialNum"]);
		run.Options = "--frames 30000";
		run.Run("tutorial.txt");

		JsonData u = run.User;
		Assert.Equal(1, (int)u["user_data"]["TutorialClear"]);
		Assert.Equal(1007, (int)u["user_deck"][0]["Card4Num"]);
		JsonData[] cards = u["user_card"].Cast<JsonData>().ToArray();
		Assert.True((int)cards.First(c => (int)c["CardSerial"] == 1001)["Lv"] > 1);
		Assert.DoesNotContain(cards, c => (int)c["CardSerial"] == 1008);
		long drawn;
		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbuser")))
		{
			db.Open();
			drawn = (long)new SqliteCommand("SELECT cardSerial FROM user_gacha_result", db).ExecuteScalar();
		}
		Assert.Contains(cards, c => (int)c["CardSerial"] == drawn);
		Assert.Equal(0, (int)u["user_data"]["CoreCnt"]);
	}
}
