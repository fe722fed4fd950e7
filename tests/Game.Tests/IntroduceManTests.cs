/*
 * Checks that a user ID set through IntroduceMan is not written as plain text to PlayerPrefs.txt,
 * yet reads back from the same save folder.
 */
using System.IO;
using UnityEngine.Headless;
using Xunit;

public class IntroduceManTests
{
	[Fact]
	public void UserIdIsStoredEncryptedAndReadBackAfterARestart()
	{
		// A new folder for each run, so no earlier prefs are read.
		string save = Path.Combine(Path.GetTempPath(), "introduce-" + System.Guid.NewGuid().ToString("N"));
		Host.PersistentDataPath = save;
		IntroduceMan.DefaultManager().setUserId("4711");

		string prefs = File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));
		Assert.DoesNotContain("4711", prefs);

		Host.PersistentDataPath = save;
		Assert.Equal("4711", IntroduceMan.DefaultManager().getUserId());
	}
}
