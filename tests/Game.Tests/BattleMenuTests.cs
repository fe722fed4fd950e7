using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using Xunit;

/// A quest battle left early: retired from its menu, stopped mid-battle and started again (with
/// the device's saved battle, or sent anew without it), lost and continued for core.
public class BattleMenuTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public BattleMenuTests(UserPastTutorial user) { run = user.Copy(); }

	[Fact]
	public void RetiredMissionGivesNoRewardStaysUnclearedAndGoesHome()
	{
		JsonData before = run.User;
		string output = run.Run("battle-retire.txt");

		JsonData u = run.User, data = u["user_data"];
		Assert.Contains("[Scene] SCENE_N_QUEST", output.Substring(output.IndexOf("[Scene] SCENE_BATTLE")));
		Assert.DoesNotContain("[Scene] SCENE_QUEST_RESULT", output);
		Assert.Equal((int)before["user_data"]["Exp"], (int)data["Exp"]);
		Assert.Equal((int)before["user_data"]["CoinCnt"], (int)data["CoinCnt"]);
		Assert.Equal(before["user_card"].Count, u["user_card"].Count);
		Assert.Equal((int)before["user_data"]["StaminaMax"] - 4, (int)data["Stamina"]);
		Assert.Equal(0, (int)u["user_mission_progress"].Cast<JsonData>().Single(p => (int)p["MissionID"] == 1)["ClearFlag"]);
		Assert.Equal(0, u["user_user_mission"].Count);
		// The sound setting's choice (both off) kept in the device's preferences.
		string prefs = File.ReadAllText(run.SavePath("PlayerPrefs.txt"));
		Assert.Contains("BGM_ONOFF\ti0", prefs);
		Assert.Contains("SE_ONOFF\ti0", prefs);
	}

	[Fact]
	public void RestartGoesBackIntoTheBattleWithTheEnemyHpSavedBeforeTheStop()
	{
		run.Run("battle-resume.txt");
		long[] saved = Column("SELECT Hp FROM btl_tbl_angel_info ORDER BY AngelIDSerial");
		string output = run.Run("battle-restart.txt");

		Assert.DoesNotContain("[Scene] SCENE_N_QUEST", output);
		Assert.True(saved[0] <= 0);
		// The enemies as the client read them when it reopened the battle.
		long[] after = Regex.Matches(output, @"^\[HP (-?\d+)\]", RegexOptions.Multiline).Cast<Match>().Select(m => long.Parse(m.Groups[1].Value)).ToArray();
		Assert.Equal(saved, after);
	}

	[Fact]
	public void RestartWithoutTheSavedBattleGetsTheMissionSentAgainFromItsStart()
	{
		run.Run("battle-resume.txt");
		File.Delete(run.SavePath("dbex"));
		run.Run("battle-restart.txt");

		Assert.Equal(1, Column("SELECT missionID FROM btl_mission_info").Single());
		Assert.Equal(1, Column("SELECT progBtlCnt FROM btl_battle").Single());
		Assert.Equal(0, Column("SELECT COUNT(*) FROM btl_tbl_angel_info WHERE Hp < MaxHp").Single());
	}

	[Fact]
	public void ContinueTakesOneCoreAndTheBattleGoesOnAtFullHp()
	{
		run.Run("battle-resume.txt");
		// One HP left, before an enemy too strong to fall that strikes after the next move.
		Column("UPDATE btl_battle SET playerHP = 1");
		Column("UPDATE btl_tbl_angel_info SET Hp = 100000, MaxHp = 100000, AttackPoint = 100000, Turn = 1 WHERE Hp > 0");
		run.EditUser(u => u["user_data"]["CoreCnt"] = 5);
		run.Run("battle-restart.txt", "battle-continue.txt");

		Assert.Equal(4, (int)run.User["user_data"]["CoreCnt"]);
		Assert.Equal(1, Column("SELECT playerContinue FROM btl_battle").Single());
		Assert.Equal(0, Column("SELECT playerHPMax - playerHP FROM btl_battle").Single());
	}

	/// The first column of a query on the device's saved battle (ex database); none for a change.
	long[] Column(string sql) { return run.Query(sql, "dbex").Select(System.Convert.ToInt64).ToArray(); }
}
