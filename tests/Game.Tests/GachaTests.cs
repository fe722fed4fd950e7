using System.Linq;
using LitJson;
using Mono.Data.Sqlite;
using Xunit;

/// The gacha scripts on a user past the tutorial (FreeGacha 1, no core).
public class GachaTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public GachaTests(UserPastTutorial user) { run = user.Copy(); }

	/// The free draw costs nothing and clears FreeGacha, the x10 takes 2000 friend points, each
	/// drawn card is in the box and the collection (server and client), the limited draw without
	/// core is refused.
	[Fact]
	public void DrawsTakeTheirPriceAndAddTheDrawnCards()
	{
		run.EditUser(u => u["user_data"]["Fp"] = 2500);
		int before = run.User["user_card"].Count;

		string output = run.Run("gacha.txt");

		JsonData u = run.User;
		Assert.Equal(500, (int)u["user_data"]["Fp"]);
		Assert.Equal(0, (int)u["user_data"]["FreeGacha"]);
		Assert.Equal(before + 11, u["user_card"].Count);
		int[] collection = u["user_card_collection"].Cast<JsonData>().Select(c => (int)c["CardID"]).ToArray();
		Assert.All(u["user_card"].Cast<JsonData>(), c => Assert.Contains((int)c["CardID"], collection));
		Assert.Contains("[Scene] SCENE_GETCORE", output);
		using(SqliteConnection db = new SqliteConnection("Data Source=" + run.SavePath("dbuser")))
		{
			db.Open();
			Assert.Equal((long)before + 11, (long)new SqliteCommand("SELECT COUNT(*) FROM user_card", db).ExecuteScalar());
		}
	}

	/// The event banner shown from the saved files is tappable in its slot, and the device's first
	/// single draw of the event is free and draws from the event's pool.
	[Fact]
	public void EventBannerOpensTheEventDrawAndItsFirstDrawIsFree()
	{
		int before = run.User["user_card"].Count;

		run.Run("gacha-event-again.txt");

		JsonData cards = run.User["user_card"];
		Assert.Equal(before + 1, cards.Count);
		Assert.Contains((int)cards[cards.Count - 1]["CardID"], new[] { 130, 131, 134, 135, 140, 141 });
		Assert.Equal(0, (int)run.User["user_data"]["CoreCnt"]);
	}
}
