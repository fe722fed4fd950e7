using System.Text.RegularExpressions;
using LitJson;
using Mono.Data.Sqlite;
using Xunit;

/// The deck menu's weapon screen and the next quest battle.
public class WeaponTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public WeaponTests(UserPastTutorial user) { run = user.Copy(); }

	[Fact]
	public void EquippedWeaponIsStoredAndItsHpBonusIsInTheNextBattle()
	{
		run.EditUser(u =>
		{
			u["user_weapon_collection"] = new JsonData();
			foreach(int id in new[] { 1, 2 }){ JsonData w = new JsonData(); w["WeaponID"] = id; u["user_weapon_collection"].Add(w); }
		});
		string output = run.Run("weapon.txt");

		Assert.Equal(1, (int)run.User["user_data"]["WeaponID"]);
		// The battle's HP as the server sent it (logged when the client reads it), and as the client
		// saved it: weapon 1's skill (master data: effect type 5) adds 200 to the maximum.
		int serverHp = int.Parse(Regex.Match(output, @"HPMax=(\d+)").Groups[1].Value);
		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbex")))
		{
			db.Open();
			Assert.Equal((long)serverHp + 200, (long)new SqliteCommand("SELECT playerHPMax FROM btl_battle", db).ExecuteScalar());
		}
	}
}
