using System.Linq;
using LitJson;
using Mono.Data.Sqlite;
using Xunit;

/// Synchro and evolve from the deck menu.
public class SynchroTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public SynchroTests(UserPastTutorial user) { run = user.Copy(); }

	/// The leader (card 130, level 1) fed with a Trainee Red of its attribute (120 x 1.25) and a
	/// Scout (607): 757 experience times the success kind the client was told, the levels of the
	/// client's curve, the materials gone, 2 x 300 coins.
	[Fact]
	public void SynchroRaisesTheBaseAndRemovesTheMaterials()
	{
		run.EditUser(u =>
		{
			foreach(int[] c in new[] { new[] { 1006, 101 }, new[] { 1007, 150 } })
			{
				JsonData card = new JsonData();
				card["CardSerial"] = c[0];
				card["CardID"] = c[1];
				card["Lv"] = 1;
				card["Exp"] = 0;
				card["Bookmark"] = 0;
				u["user_card"].Add(card);
			}
		});

		run.Run("synchro.txt");

		long kind;
		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbuser")))
		{
			db.Open();
			kind = (long)new SqliteCommand("SELECT succesResult FROM user_enhance_success", db).ExecuteScalar();
		}
		JsonData leader = Card(1001);
		Assert.Equal(new[] { 757, 1135, 1514 }[kind - 1], (int)leader["Exp"]);
		Assert.Equal(kind == 1 ? 5 : 6, (int)leader["Lv"]);
		Assert.Null(Card(1006));
		Assert.Null(Card(1007));
		Assert.Equal(1000 - 600, (int)run.User["user_data"]["CoinCnt"]);
	}

	/// The leader at its max level evolves into its NextCardID under the same serial, at level 1;
	/// its material is gone, ((rarity 3 + 1) x 1 x 10) squared coins taken, the new card collected.
	[Fact]
	public void EvolvedCardReplacesTheBase()
	{
		run.EditUser(u =>
		{
			u["user_card"][0]["Lv"] = 25;
			u["user_data"]["CoinCnt"] = 2000;
			u["user_deck"][0]["Card2Num"] = 0;
		});

		run.Run("evolve.txt");

		Assert.Equal(131, (int)Card(1001)["CardID"]);
		Assert.Equal(1, (int)Card(1001)["Lv"]);
		Assert.Null(Card(1002));
		Assert.Equal(2000 - 1600, (int)run.User["user_data"]["CoinCnt"]);
		Assert.Contains(131, run.User["user_card_collection"].Cast<JsonData>().Select(c => (int)c["CardID"]));
	}

	/// The only copy of the material is in deck 1: the evolve screen refuses and nothing changes.
	[Fact]
	public void EvolveWithADeckMaterialIsRefused()
	{
		run.EditUser(u =>
		{
			u["user_card"][0]["Lv"] = 25;
			u["user_data"]["CoinCnt"] = 2000;
		});

		string output = run.Run("evolve-deck-material.txt");

		Assert.Contains("「デッキ」又は「お気に入り」", output);
		Assert.Equal(130, (int)Card(1001)["CardID"]);
		Assert.NotNull(Card(1002));
		Assert.Equal(2000, (int)run.User["user_data"]["CoinCnt"]);
	}

	JsonData Card(int serial)
	{
		return run.User["user_card"].Cast<JsonData>().SingleOrDefault(c => (int)c["CardSerial"] == serial);
	}
}
