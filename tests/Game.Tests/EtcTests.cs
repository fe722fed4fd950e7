using System.IO;
using System.Linq;
using LitJson;
using Xunit;

/// The other menu and the developer screens, each on its own copy of a user past the tutorial.
public class EtcTests : IClassFixture<UserPastTutorial>
{
	readonly PlayerRun run;

	public EtcTests(UserPastTutorial user) { run = user.Copy(); }

	/// A second user registers on another device (same server) and is made past the tutorial with
	/// the transfer code and ID the script types; the device change moves its cards onto this
	/// device's account (user 1), which the client loads on its new start. Without the debug menu
	/// flag no developer scene opens from the other menu.
	[Fact]
	public void DeviceChangeBringsTheOtherUsersCardsOntoThisAccount()
	{
		PlayerRun device2 = new PlayerRun();
		File.Copy(run.StatePath, device2.StatePath);
		device2.Run("new-user.txt");
		device2.EditUser(u =>
		{
			u["secretId"] = "a2b3c4d5e6";
			u["customId"] = 123456789;
			u["user_data"]["TutorialClear"] = 1;
			u["user_data"]["TutorialNum"] = 12;
		}, 2);
		int[] otherCards = device2.State["users"]["2"]["user_card"].Cast<JsonData>().Select(c => (int)c["CardSerial"]).ToArray();
		File.Copy(device2.StatePath, run.StatePath, true);

		string output = run.Run("etc.txt");

		Assert.DoesNotContain("[Scene] UTIL_SCENE", output);
		Assert.DoesNotContain("[Scene] SCENE_DECK_CARD_BOX_DEBUG", output);
		Assert.False(run.State["users"].Keys.Contains("2"));
		Assert.Equal(otherCards, run.User["user_card"].Cast<JsonData>().Select(c => (int)c["CardSerial"]).ToArray());
		Assert.Equal(otherCards, Ints("SELECT CardSerial FROM user_card ORDER BY CardSerial"));
	}

	/// With the debug menu flag the card level editor is reached; one tap on the first card raises
	/// its level by one, and the level sent is stored by the server and read back by the client.
	[Fact]
	public void CardLevelEditorSetsTheLevelOfTheTappedCard()
	{
		run.Options = "--debug-menu";
		string output = run.Run("developer.txt");

		Assert.Contains("[Scene] UTIL_SCENE_EFFECT_VIEWER", output);
		JsonData first = run.User["user_card"][0];
		Assert.Equal(2, (int)first["Lv"]);
		Assert.Equal(new[] { 2 }, Ints("SELECT Lv FROM user_card WHERE CardSerial = " + (int)first["CardSerial"]));
	}

	int[] Ints(string sql) { return run.Query(sql).Select(System.Convert.ToInt32).ToArray(); }
}
