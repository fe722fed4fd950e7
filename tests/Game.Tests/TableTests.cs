/*
 * Stores a user_data row through the user database, then reads it back by key through
 * user_data_table.
 */
using User.SQLiteModule.UserDB;
using WelteNix;
using Xunit;

public class TableTests
{
	[Fact]
	public void RowStoredByTheDatabaseIsReadBackThroughItsTable()
	{
		GameEnvironment.Reset();
		GmDefine.USER_ID = 7;
		GmMain.GetUserDatabase().InsertOrReplace("user_data", new[] { "UserID", "UserName", "Lv" }, new object[] { 7, "Tester", 3 });

		user_data_data row = user_data_table.Instance().FindFromPrimaryKey(7);

		Assert.Equal("Tester", row.UserName);
		Assert.Equal(3, row.Lv);
		// A key with no stored row gives null.
		Assert.Null(user_data_table.Instance().FindFromPrimaryKey(8));
	}
}
