using System;
using System.Linq;
using LitJson;
using Xunit;

/// The quest script (first normal mission to its result and home), the event mission with the event
/// points kept into the next start, and the energy check before a quest.
public class QuestTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public QuestTests(UserPastTutorial user) { run = user.Copy(); }

	[Fact]
	public void ClearedMissionGivesItsExperienceCoinsAndDropsAndOpensTheNextMission()
	{
		JsonData before = run.User["user_data"];
		string output = run.Run("quest.txt");

		JsonData u = run.User, data = u["user_data"];
		Assert.Contains("[Scene] SCENE_QUEST_RESULT", output);
		Assert.Contains("[Scene] SCENE_FRIEND_REQUEST", output);
		// Mission 1-1: 60 experience (level 2 at 50: one cost point), 120 coins, 4 energy.
		Assert.Equal(60, (int)data["Exp"]);
		Assert.Equal(2, (int)data["Lv"]);
		Assert.Equal((int)before["Cost"] + 1, (int)data["Cost"]);
		Assert.Equal((int)before["CoinCnt"] + 120, (int)data["CoinCnt"]);
		Assert.Equal((int)before["StaminaMax"] - 4, (int)data["Stamina"]);
		// Its drops (waves 1 and 2), the new one collected; a stand-in helper gives 5 friend points.
		Assert.Equal(new[] { 102, 150 }, u["user_card"].Cast<JsonData>().Skip(5).Select(c => (int)c["CardID"]));
		Assert.Contains(u["user_card_collection"].Cast<JsonData>(), c => (int)c["CardID"] == 150);
		Assert.Equal((int)before["Fp"] + 5, (int)data["Fp"]);
		JsonData[] progress = u["user_mission_progress"].Cast<JsonData>().ToArray();
		Assert.Equal(1, (int)progress.Single(p => (int)p["MissionID"] == 1)["ClearFlag"]);
		Assert.Equal(0, (int)progress.Single(p => (int)p["MissionID"] == 2)["ClearFlag"]);
	}

	[Fact]
	public void EventMissionPointsComeBackAtTheNextStart()
	{
		string output = run.Run("special-quest.txt");
		Assert.Contains("【＋30万ｋｗ】", output);
		Assert.Equal(30, (int)run.User["user_event_point"]["EventPoint"]);

		// The next start's user data brings the points the event check shows.
		output = run.Run("event-check.txt");
		Assert.Contains("[Scene] SCENE_EVENTQUEST_CHECK", output);
		Assert.Equal(30L, run.Query("SELECT EventPoint FROM user_event_point").Single());
	}

	[Fact]
	public void TooLittleEnergyIsRefusedToTheShop()
	{
		run.EditUser(u =>
		{
			u["user_data"]["Stamina"] = 2;
			u["user_data"]["StaminaDt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		});
		string output = run.Run("quest-no-energy.txt");

		Assert.Contains("[Scene] SCENE_SHOP", output);
		Assert.DoesNotContain("[Scene] SCENE_BATTLE", output);
		Assert.Equal(2, (int)run.User["user_data"]["Stamina"]);
	}
}
