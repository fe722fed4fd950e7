using System;
using System.IO;
using UnityEngine.Headless;
using WelteNix;
using Xunit;

// The game keeps its managers and databases in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What GmMain.Start sets up for the databases and the document, without a scene: the settings'
/// cryptDisable, the user, master and ex databases loaded from their definitions in Resources, and
/// the server document (GameDocument.setup, as the user main does). Both are made once per test run
/// (the table classes keep their database, and the document is made once a process); Reset empties
/// every table.
/// </summary>
static class GameEnvironment
{
	static bool loaded;

	public static void Reset()
	{
		if(!loaded)
		{
			Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			GmDefine.debug_CryptDisable = true;
			GmMain.SetUserDatabase(Load("Database/UserDatabase"));
			GmMain.SetMasterDatabase(Load("Database/MasterDatabase"));
			GmMain.SetExDatabase(Load("Database/ExDatabase"));
			GameDocument.setup();
			loaded = true;
		}
		foreach(GmSQLiteDatabase db in new[] { GmMain.GetUserDatabase(), GmMain.GetMasterDatabase(), GmMain.GetExDatabase() })
		{
			db.DropTableAll();
			db.Init();
		}
	}

	static GmSQLiteDatabase Load(string definition)
	{
		GmSQLiteDatabase db = new GmXMLDatabase().LoadFile(definition) as GmSQLiteDatabase;
		db.Init();
		return db;
	}
}
