using System.Linq;
using LitJson;
using Xunit;

/// The deck menu from home: formation, card list, sale and the card-over dialog.
public class DeckTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public DeckTests(UserPastTutorial user) { run = user.Copy(); }

	/// The deck script: deck 1 reset and its second slot filled, saved on leaving; a card locked.
	[Fact]
	public void FormationChangeIsStoredOnTheServer()
	{
		run.Run("deck.txt");

		JsonData deck = run.User["user_deck"][0];
		Assert.Equal(new[] { 1001, 1002, 0, 0, 0 }, Enumerable.Range(1, 5).Select(slot => (int)deck["Card" + slot + "Num"]));
		Assert.Equal(1, (int)run.User["user_data"]["ActiveDeckID"]);
		Assert.Equal(1002L, run.Query("SELECT Card2Num FROM user_deck WHERE DeckNum = 1").Single());
		Assert.Equal(1, (int)Card(1004)["Bookmark"]);
	}

	/// Three cards more than the box holds: the card-over dialog's sale sells the two it may (the
	/// favourite and the deck card are refused), and home opens again without the dialog.
	[Fact]
	public void CardOverSaleRemovesTheCardsAndAddsTheirPrice()
	{
		run.EditUser(u =>
		{
			foreach(int serial in new[] { 1006, 1007, 1008 })
			{
				JsonData card = new JsonData();
				card["CardSerial"] = serial;
				card["CardID"] = 150;
				card["Lv"] = 1;
				card["Bookmark"] = serial == 1006 ? 1 : 0;
				u["user_card"].Add(card);
			}
			u["user_data"]["CardCntMax"] = 6;
		});
		int coins = (int)run.User["user_data"]["CoinCnt"];

		string output = run.Run("card-over-sale.txt");

		Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005, 1006 }, run.User["user_card"].Cast<JsonData>().Select(c => (int)c["CardSerial"]));
		Assert.Equal(coins + 2 * 120, (int)run.User["user_data"]["CoinCnt"]);
		Assert.Equal(6L, run.Query("SELECT COUNT(*) FROM user_card").Single());
		Assert.DoesNotContain("所持カードが上限", output);
	}

	/// A deck changed but still over the user's cost is not saved: leaving is refused.
	[Fact]
	public void DeckOverCostIsNotSaved()
	{
		run.EditUser(u => u["user_data"]["Cost"] = 15);

		string output = run.Run("deck-cost-over.txt");

		Assert.Contains("in scene SCENE_DECK_FORMATION", output);
		Assert.Equal(1005, (int)run.User["user_deck"][0]["Card5Num"]);
	}

	JsonData Card(int serial)
	{
		return run.User["user_card"].Cast<JsonData>().Single(c => (int)c["CardSerial"] == serial);
	}
}
