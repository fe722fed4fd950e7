using System.Linq;
using LitJson;
using Xunit;

/// <summary>
/// Two users past the tutorial, each registered on a device of its own against one server state,
/// made once for a test class; each test runs on a copy.
/// </summary>
public class TwoUsersPastTutorial
{
	readonly PlayerRun registered = new PlayerRun();

	public TwoUsersPastTutorial()
	{
		registered.Run("new-user.txt");
		registered.SecondDevice().Run("new-user.txt");
		for(int id = 1; id <= 2; id++)
		{
			registered.EditUser(u =>
			{
				u["user_data"]["TutorialClear"] = 1;
				u["user_data"]["TutorialNum"] = 12;
			}, id);
		}
	}

	public PlayerRun Copy() { return registered.Copy(); }
}

/// Friends between the two users: each script is what one of them does on its device; the ID a
/// user types is the one the other was given at registration.
public class FriendTests : IClassFixture<TwoUsersPastTutorial>
{
	readonly PlayerRun first, second;

	public FriendTests(TwoUsersPastTutorial users)
	{
		first = users.Copy();
		second = first.SecondDevice();
		first.Environment["FRIEND_ID"] = first.State["users"]["2"]["customId"].ToString();
		second.Environment["FRIEND_ID"] = first.State["users"]["1"]["customId"].ToString();
	}

	JsonData User(int id) { return first.State["users"][id.ToString()]; }

	static JsonData[] Rows(JsonData u, string table) { return u.Keys.Contains(table) ? u[table].Cast<JsonData>().ToArray() : new JsonData[0]; }

	[Fact]
	public void ApprovedRequestMakesBothUsersFriendsAndTheirMailArrives()
	{
		first.Run("friends.txt");
		Assert.Contains(Rows(User(2), "user_mail"), m => (int)m["Type"] == 0 && (int)m["SendID"] == 1);

		second.Run("friends-approve.txt");

		Assert.Equal(new[] { 2 }, Rows(User(1), "user_friend").Select(f => (int)f["FriendUserID"]));
		Assert.Equal(new[] { 1 }, Rows(User(2), "user_friend").Select(f => (int)f["FriendUserID"]));
		Assert.Empty(Rows(User(2), "user_mail"));
		JsonData mail = Assert.Single(Rows(User(1), "user_mail"));
		Assert.Equal(1, (int)mail["Type"]);
		Assert.Equal("Thanks for the request!", (string)mail["Message"]);
	}

	/// The operator's present (coins) and a friend's mail in the box: the mail is read, bookmarked
	/// and deleted, the present taken.
	[Fact]
	public void TakenPresentAddsItsItem()
	{
		first.EditUser(u =>
		{
			u["user_mail"] = JsonMapper.ToObject("[{\"MailSerial\":9001,\"SendID\":2,\"Type\":1,\"Title\":\"Tester\",\"Heading\":\"Hello\",\"Message\":\"Hello\",\"MailRead\":0,\"Bookmark\":0}]");
			u["user_present"] = JsonMapper.ToObject("[{\"PresentSerial\":9002,\"SendID\":0,\"ItemType\":1,\"ItemCount\":500,\"Title\":\"Coins\",\"Heading\":\"500 coins\",\"Message\":\"500 coins\",\"MailRead\":0}]");
		});
		int coins = (int)User(1)["user_data"]["CoinCnt"];

		first.Run("friends-mail.txt");

		Assert.Equal(coins + 500, (int)User(1)["user_data"]["CoinCnt"]);
		Assert.Equal(1, (int)Rows(User(1), "user_present").Single()["MailRead"]);
		Assert.Empty(Rows(User(1), "user_mail"));
	}

	[Fact]
	public void TakenCardPresentAddsTheCard()
	{
		first.EditUser(u => u["user_present"] = JsonMapper.ToObject("[{\"PresentSerial\":9001,\"SendID\":0,\"ItemType\":5,\"CardID\":102,\"Title\":\"Card\",\"Heading\":\"A card\",\"Message\":\"A card\",\"MailRead\":0}]"));
		int cards = Rows(User(1), "user_card").Count(c => (int)c["CardID"] == 102);

		string output = first.Run("friends-card.txt");

		Assert.Contains("[Scene] TEST_GACHA_EFFECT_2", output);
		Assert.Equal(cards + 1, Rows(User(1), "user_card").Count(c => (int)c["CardID"] == 102));
	}

	[Fact]
	public void RemovedFriendLeavesBothLists()
	{
		for(int id = 1; id <= 2; id++)
		{
			string row = "[{\"FriendUserID\":" + (3 - id) + ",\"State\":2}]";
			first.EditUser(u => u["user_friend"] = JsonMapper.ToObject(row), id);
		}

		first.Run("friends-remove.txt");

		Assert.Empty(Rows(User(1), "user_friend"));
		Assert.Empty(Rows(User(2), "user_friend"));
	}

	/// A wrong bonus code and an unknown friend code are refused; a right bonus code, a friend's
	/// code and, for that friend, having been named grant core.
	[Fact]
	public void BonusAndFriendCodesGrantCore()
	{
		second.Run("friends-bonus.txt");
		Assert.Equal(5, (int)User(2)["user_data"]["CoreCnt"]);

		first.Run("friends-bonus.txt");
		second.Run("bonus-reward.txt");

		Assert.Equal(5 + 2, (int)User(1)["user_data"]["CoreCnt"]);
		Assert.Equal(5 + 2, (int)User(2)["user_data"]["CoreCnt"]);
	}
}
