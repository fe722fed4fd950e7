using Mono.Data.Sqlite;
using Xunit;

/// The sample new-user script (name entry, starter card, tutorial window), then more lines of the
/// test's own.
public class StartTests
{
	readonly PlayerRun run = new PlayerRun();

	[Fact]
	public void NewUserIsRegisteredAndReachesTheFirstTutorialBattle()
	{
		string output = run.Run("new-user.txt");

		Assert.Contains("[Scene] SCENE_BATTLE", output);
		Assert.Equal("Tester", (string)run.User["user_data"]["UserName"]);
		Assert.Equal(130, (int)run.User["user_card"][0]["CardID"]);
	}

	/// The chains of the taught moves charge the cards of their colour, the cards attack, and the
	/// battle saves the enemies' HP for a resume (ex database).
	[Fact]
	public void FirstBattleMovesMakeTheCardsAttackAndTheDamageIsSaved()
	{
		run.Run("new-user.txt", "first-battle-turns.txt");

		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbex")))
		{
			db.Open();
			long hurt = (long)new SqliteCommand("SELECT COUNT(*) FROM btl_tbl_angel_info WHERE Hp < MaxHp", db).ExecuteScalar();
			Assert.True(hurt > 0);
		}
	}
}
