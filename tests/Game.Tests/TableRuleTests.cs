/*
 * Tests that the game's table classes read back rows written straight into the databases. Each
 * test calls GameEnvironment.Reset, writes rows with InsertOrReplace, then reads them through a
 * table singleton or GameDocument. Settings such as GmDefine.DATE_FORMAT and USER_ID are static,
 * and tables keep what they read, so each test sets its own values and calls releaseDB where a
 * table must read again.
 */
using System;
using System.IO;
using User.SQLiteModule;
using User.SQLiteModule.LocalDB;
using User.SQLiteModule.MstDB;
using User.SQLiteModule.UserDB;
using User.Utillity;
using WelteNix;
using Xunit;

public class TableRuleTests
{
	/// <summary>
	/// Date columns are written in this form, and the test also parses consume_time with it.
	/// </summary>
	const string DateFormat = "yyyy-MM-dd HH:mm:ss";

	[Fact]
	public void DateWindowsAreCheckedAgainstTheServerTime()
	{
		// The databases, settings and table singletons are shared, so each test starts from a
		// reset.
		GameEnvironment.Reset();
		GmDefine.DATE_FORMAT = DateFormat;
		GmDefine.USER_ID = 7;
		// A server time years away from the device clock: the windows must follow the server.
		GmMain.GetUserDatabase().InsertOrReplace("user_master", new[] { "UserID", "ServerTime" }, new object[] { 7, "2031-03-10 12:00:00" });
		// This runs after the user_master row is written, so the checks below are measured from
		// that server time and not from the device clock.
		DateConverter.Instance().SvTimeUpdate();
		string[] columns = { "GachaID", "Price", "Publication_start", "Publication_end" };
		GmSQLiteDatabase master = GmMain.GetMasterDatabase();
		// This window runs from an hour before the server time to an hour after it, so it is open.
		master.InsertOrReplace("mst_gacha", columns, new object[] { 1, 5, "2031-03-10 11:00:00", "2031-03-10 13:00:00" });
		// This one starts half an hour after the server time, so it is not open yet.
		master.InsertOrReplace("mst_gacha", columns, new object[] { 2, 5, "2031-03-10 12:30:00", "2031-03-11 00:00:00" });
		// This one ended half an hour before the server time.
		master.InsertOrReplace("mst_gacha", columns, new object[] { 3, 5, "2031-03-09 00:00:00", "2031-03-10 11:30:00" });
		columns = new[] { "SpecialQuestID", "SpecialQuestName", "EventID", "StartDt", "EndDt" };
		master.InsertOrReplace("mst_special_quest", columns, new object[] { 1, "open", 0, "2031-03-01 00:00:00", "2031-03-20 00:00:00" });
		master.InsertOrReplace("mst_special_quest", columns, new object[] { 2, "coming", 0, "2031-03-11 00:00:00", "2031-03-20 00:00:00" });
		// Quest 3 ended one minute before the server time, so even a window that has only just
		// closed counts as closed.
		master.InsertOrReplace("mst_special_quest", columns, new object[] { 3, "over", 0, "2031-03-01 00:00:00", "2031-03-10 11:59:00" });

		mst_gacha_table gacha = mst_gacha_table.Instance();
		Assert.True(gacha.isDateTimeEnable(gacha.FindFromPrimaryKey(1)));
		Assert.False(gacha.isDateTimeEnable(gacha.FindFromPrimaryKey(2)));
		Assert.False(gacha.isDateTimeEnable(gacha.FindFromPrimaryKey(3)));
		mst_special_quest_table special = mst_special_quest_table.Instance();
		// Dropping what the table already read makes Data load the rows just written; the second
		// release stops other tests seeing them.
		special.releaseDB();
		Assert.True(special.isDateTimeEnable(special.Data.Find(q => q.SpecialQuestID == 1)));
		Assert.False(special.isDateTimeEnable(special.Data.Find(q => q.SpecialQuestID == 2)));
		Assert.False(special.isDateTimeEnable(special.Data.Find(q => q.SpecialQuestID == 3)));
		special.releaseDB();
	}

	[Fact]
	public void PurchasesStayOnTheDeviceUntilConsumedAndDeleted()
	{
		GameEnvironment.Reset();
		GmDefine.DATE_FORMAT = DateFormat;
		// The local database is closed before its file is deleted, so the purchase table starts
		// empty.
		SQLiteDefine.LocalDBForceQuit();
		File.Delete(Path.Combine(UnityEngine.Application.persistentDataPath, SQLiteDefine.LOCALDB_SAVENAME));
		local_iab_table iab = local_iab_table.Instance();
		// An empty result is null, not an empty array; this is asserted again after every row is
		// consumed.
		Assert.Null(iab.GetSelectWhereNotConsume());
		foreach(string order in new[] { "A", "B", "C" })
		{
			iab.TableDataInsert(new local_iab_data { order_id = order, iab_data = "receipt " + order, consume = 0, consume_time = "" });
		}

		// Marking order B sets consume to 1 and stamps consume_time; an order id that is not
		// stored adds no row.
		iab.UpdateOldFlag("B");
		iab.UpdateOldFlag("unknown");
		local_iab_data consumed = iab.FindFromPrimaryKey("B");
		Assert.Equal(1, consumed.consume);
		// The stamp is written in DateFormat and falls within a minute of the local clock.
		Assert.True(Math.Abs((DateTime.ParseExact(consumed.consume_time, DateFormat, null) - DateTime.Now).TotalMinutes) < 1);
		Assert.Null(iab.FindFromPrimaryKey("unknown"));
		Assert.Equal(new[] { "A", "C" }, Array.ConvertAll(iab.GetSelectWhereNotConsume(), r => r.order_id));

		// The rows are kept in a file: a restart of the local database still has them.
		SQLiteDefine.LocalDBForceQuit();
		// After a restart the rows are still there, and IabDeleteRecord removes only consumed
		// ones: B goes, A and C stay.
		iab = local_iab_table.Instance();
		iab.IabDeleteRecord();
		Assert.Null(iab.FindFromPrimaryKey("B"));
		Assert.Equal("receipt A", iab.FindFromPrimaryKey("A").iab_data);
		Assert.Equal(new[] { "A", "C" }, Array.ConvertAll(iab.GetSelectWhereNotConsume(), r => r.order_id));

		iab.UpdateOldFlag("A");
		iab.UpdateOldFlag("C");
		Assert.Null(iab.GetSelectWhereNotConsume());
		iab.IabDeleteRecord();
		Assert.Null(iab.FindFromPrimaryKey("A"));
		Assert.Null(iab.FindFromPrimaryKey("C"));
		SQLiteDefine.LocalDBForceQuit();
	}

	[Fact]
	public void QuestUpdateListsTheUnlockedQuestsAndMissionsWithTheirProgress()
	{
		GameEnvironment.Reset();
		GameDocument doc = GameDocument.Doc;
		GmSQLiteDatabase master = GmMain.GetMasterDatabase();
		foreach(int quest in new[] { 1, 2, 3 })
		{
			master.InsertOrReplace("mst_quest", new[] { "QuestID", "QuestName" }, new object[] { quest, "Quest " + quest });
		}
		string[] columns = { "QuestID", "MissionID", "MissionName", "Stamina", "BattleCnt" };
		master.InsertOrReplace("mst_mission", columns, new object[] { 1, 1, "Mission 1-1", 5, 3 });
		master.InsertOrReplace("mst_mission", columns, new object[] { 1, 2, "Mission 1-2", 6, 4 });
		master.InsertOrReplace("mst_mission", columns, new object[] { 1, 3, "Mission 1-3", 7, 5 });
		master.InsertOrReplace("mst_mission", columns, new object[] { 2, 1, "Mission 2-1", 8, 6 });
		master.InsertOrReplace("mst_mission", columns, new object[] { 3, 1, "Mission 3-1", 9, 7 });
		GmSQLiteDatabase user = GmMain.GetUserDatabase();
		columns = new[] { "QuestID", "MissionID", "EntryCount", "ClearFlag" };
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 1, 1, 2, 1 });
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 1, 2, 0, 0 });
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 1, 3, 1, 0 });
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 2, 1, 3, 1 });

		// Quest_Update lists a quest only if it has progress rows. A mission is new when its
		// EntryCount is 0, and a quest is clear only when all its listed missions are clear.
		doc.Quest_Update();

		// Quest 3 has no progress row yet, so neither it nor its mission is listed.
		Assert.Equal(2, doc.Title_getTitleNum(QuestType.Normal));
		Assert.Equal("NoTitle", doc.Title_getTitleName(QuestType.Normal, 3));
		Assert.True(doc.Title_isNew(QuestType.Normal, 1));
		Assert.False(doc.Title_isClear(QuestType.Normal, 1));
		Assert.False(doc.Title_isNew(QuestType.Normal, 2));
		Assert.True(doc.Title_isClear(QuestType.Normal, 2));
		Assert.Equal(4, doc.Title_getMissionNum(QuestType.Normal));
		Assert.Equal("NoTitle", doc.Mission_getTitle(QuestType.Normal, 3, 1));
		Assert.False(doc.Mission_isNew(QuestType.Normal, 1, 1));
		Assert.True(doc.Mission_isClear(QuestType.Normal, 1, 1));
		Assert.True(doc.Mission_isNew(QuestType.Normal, 1, 2));
		Assert.False(doc.Mission_isClear(QuestType.Normal, 1, 2));
		Assert.False(doc.Mission_isNew(QuestType.Normal, 1, 3));
		Assert.False(doc.Mission_isClear(QuestType.Normal, 1, 3));
		// Mission 1-2's energy and battle count come from its master row's Stamina (6) and
		// BattleCnt (4).
		Assert.Equal(6, doc.Mission_getEnergy(QuestType.Normal, 1, 2));
		Assert.Equal(4, doc.Mission_getBattleCount(QuestType.Normal, 1, 2));

		// Quest_Update releases what it read, so the next one sees new progress.
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 3, 1, 0, 0 });
		doc.Quest_Update();
		Assert.Equal(3, doc.Title_getTitleNum(QuestType.Normal));
		Assert.True(doc.Mission_isNew(QuestType.Normal, 3, 1));

		// Otherwise the progress table keeps what it read until releaseDB.
		user_mission_progress_table progress = user_mission_progress_table.Instance();
		// Missions 1-2 and 1-3 are not clear, so quest 1 is not all clear.
		Assert.False(progress.isMissionAllClear(1));
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 1, 2, 1, 1 });
		user.InsertOrReplace("user_mission_progress", columns, new object[] { 1, 3, 2, 1 });
		// It is still false because the cached rows are unchanged until releaseDB.
		Assert.False(progress.isMissionAllClear(1));
		progress.releaseDB();
		Assert.True(progress.isMissionAllClear(1));
		// Quest 4 has no progress rows, so it is not all clear.
		Assert.False(progress.isMissionAllClear(4));
		progress.releaseDB();
	}

	[Fact]
	public void SalePriceOfAnOwnedCardComesFromItsMasterRow()
	{
		GameEnvironment.Reset();
		GameDocument doc = GameDocument.Doc;
		GmSQLiteDatabase user = GmMain.GetUserDatabase();
		// PlayerDeck_Update rebuilds the owned cards only when all six decks are stored.
		for(int deck = 0; deck < 6; deck++)
		{
			// Six decks, numbered 0 to 5, each holding serial 101.
			user.InsertOrReplace("user_deck", new[] { "DeckNum", "UserID", "Card1Num" }, new object[] { deck, 7, 101 });
		}
		string[] columns = { "CardSerial", "CardID", "Lv" };
		user.InsertOrReplace("user_card", columns, new object[] { 101, 5, 1 });
		user.InsertOrReplace("user_card", columns, new object[] { 102, 6, 1 });
		GmMain.GetMasterDatabase().InsertOrReplace("mst_card", new[] { "CardID", "CardName", "SalePrice" }, new object[] { 5, "Card 5", 300 });

		doc.PlayerDeck_Update();

		// The price is looked up from serial to CardID to SalePrice: serial 101 is card 5, which
		// sells for 300. Serial 102 is card 6, which has no master row, and 999 is not owned, so
		// both give 0.
		Assert.Equal(300, mst_card_table.GetCardPriceValue(101));
		Assert.Equal(0, mst_card_table.GetCardPriceValue(102));
		Assert.Equal(0, mst_card_table.GetCardPriceValue(999));
	}
}
