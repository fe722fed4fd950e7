using System;
using LitJson;
using Xunit;

/// The home screen and its daily login (home-login.txt), for a user past the tutorial.
public class HomeTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public HomeTests(UserPastTutorial user) { run = user.Copy(); }

	/// A start on a new server day: the login counts the day, adds its bonus and the event's, and
	/// the popups show them before the notices of the unread present and mail.
	[Fact]
	public void NewDaysStartGivesTheLoginBonus()
	{
		int coins = 0;
		run.EditUser(u =>
		{
			u["user_data"]["LoginDt"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
			coins = (int)u["user_data"]["CoinCnt"];
			u["user_present"] = JsonMapper.ToObject("[{\"PresentSerial\":1,\"Title\":\"Gift\",\"Heading\":\"\",\"Message\":\"\",\"MailRead\":0,\"ItemType\":1,\"SendID\":0}]");
			u["user_mail"] = JsonMapper.ToObject("[{\"MailSerial\":2,\"SendID\":0,\"Type\":2,\"Title\":\"Hi\",\"Message\":\"\",\"Heading\":\"\",\"MailRead\":0,\"Bookmark\":0}]");
		});

		string output = run.Run("home-login.txt");

		Assert.Equal(1, (int)run.User["login_count"]);
		Assert.Equal(coins + 100 + 200, (int)run.User["user_data"]["CoinCnt"]);
		Assert.Contains("[Text] Login day 1: 100 coins.", output);
		Assert.Contains("[Text] Event day 1: 200 coins.", output);
		Assert.Contains("[Text] You have new mail.", output);
	}
}
