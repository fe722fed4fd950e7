// Stand-in for the game's server: builds the master database file the client downloads
// (master.bin), from the mst_* tables of the master data set. Each table gets the columns of its
// rows; strings are stored as the client stores them with its settings' cryptDisable (base64 of
// the UTF-8 text), numbers as integers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;
using Mono.Data.Sqlite;

namespace GameServer
{
	static class MasterDatabase
	{
		public static byte[] Build(JsonData master)
		{
			string path = Path.GetTempFileName();
			try
			{
				using(SqliteConnection db = new SqliteConnection("Data Source=" + path))
				{
					db.Open();
					using(SqliteTransaction tx = db.BeginTransaction())
					{
						foreach(string table in master.Keys.Where(k => k.StartsWith("mst_")))
						{
							JsonData rows = master[table];
							if(rows.Count == 0){ continue; }
							List<string> columns = rows[0].Keys.ToList();
							string create = "CREATE TABLE " + table + " (" + string.Join(",", columns.Select(c => "'" + c + "' " + (rows[0][c].IsString ? "text" : "integer"))) + ")";
							new SqliteCommand(create, db, tx).ExecuteNonQuery();
							string insert = "INSERT INTO " + table + " VALUES (" + string.Join(",", columns.Select((c, i) => "@p" + i)) + ")";
							foreach(JsonData row in rows)
							{
								SqliteCommand cmd = new SqliteCommand(insert, db, tx);
								for(int i = 0; i < columns.Count; i++)
								{
									JsonData v = row[columns[i]];
									cmd.Parameters.AddWithValue("@p" + i, v.IsString ? (object)Convert.ToBase64String(Encoding.UTF8.GetBytes((string)v)) : (long)v);
								}
								cmd.ExecuteNonQuery();
							}
						}
						tx.Commit();
					}
				}
				return File.ReadAllBytes(path);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
