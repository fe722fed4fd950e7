using System.Linq;
using Mono.Data.Sqlite;
using Xunit;

/// The shop from home (after the existing-user start), the user's core given in the server's state.
public class ShopTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public ShopTests(UserPastTutorial user) { run = user.Copy(); }

	void GiveCore(int core, int stamina)
	{
		run.EditUser(u =>
		{
			u["user_data"]["CoreCnt"] = core;
			u["user_data"]["Stamina"] = stamina;
		});
	}

	long ClientUser(string column)
	{
		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbuser")))
		{
			db.Open();
			return (long)new SqliteCommand("SELECT " + column + " FROM user_data", db).ExecuteScalar();
		}
	}

	[Fact]
	public void StaminaRecoveryTakesOneCoreAndFillsStamina()
	{
		GiveCore(5, 3);
		string output = run.Run("existing-user.txt", "shop-recover.txt");

		Assert.Contains("[Scene] SCENE_RECOVER_COMPLETE", output);
		Assert.Equal(4, (int)run.User["user_data"]["CoreCnt"]);
		Assert.Equal((int)run.User["user_data"]["StaminaMax"], (int)run.User["user_data"]["Stamina"]);
		Assert.Equal(4, ClientUser("CoreCnt"));
	}

	[Fact]
	public void BoughtWeaponIsStoredForItsPriceInCore()
	{
		GiveCore(30, 3);
		run.Run("existing-user.txt", "shop-weapon.txt");

		Assert.Equal(new[] { 1 }, run.User["user_weapon_collection"].Cast<LitJson.JsonData>().Select(w => (int)w["WeaponID"]));
		Assert.Equal(20, (int)run.User["user_data"]["CoreCnt"]);
		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbuser")))
		{
			db.Open();
			Assert.Equal(1L, (long)new SqliteCommand("SELECT WeaponID FROM user_weapon_collection", db).ExecuteScalar());
		}
	}

	/// The purchase reaches the store's set-up, which never finishes: nothing is paid, no core added.
	[Fact]
	public void CorePurchaseLeavesCoreUnchanged()
	{
		GiveCore(5, 3);
		string output = run.Run("existing-user.txt", "shop-core.txt");

		// The purchase popup closes on yes; the next plate then
		// opens none, the screen taking no touch while the purchase waits for the store.
		string[] byYes = output.Split(new[] { "[Script] tap 450 695" }, System.StringSplitOptions.None);
		Assert.Contains("購入しますか", byYes[0]);
		Assert.DoesNotContain("購入しますか", byYes[1]);
		Assert.Equal(5, (int)run.User["user_data"]["CoreCnt"]);
		Assert.Equal(5, ClientUser("CoreCnt"));
	}
}
