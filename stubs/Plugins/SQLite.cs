// Stand-in for the SQLite plug-in (SQLiteDB / SQLiteQuery / SQLiteAPI): the real work is handed on
// to Mono.Data.Sqlite over the system's libsqlite3.
using System;
using System.Data;
using Mono.Data.Sqlite;

public static class SQLiteAPI
{
	public const int TYPE_INTEGER = 1;
	public const int TYPE_FLOAT = 2;
	public const int TYPE_TEXT = 3;
	public const int TYPE_BLOB = 4;
	public const int TYPE_NULL = 5;
}

public class SQLiteDB
{
	internal SqliteConnection connection;

	public void Open(string path) { OpenWith("Data Source=" + path); }
	public void OpenInMemory() { OpenWith("Data Source=:memory:"); }

	void OpenWith(string connectionString)
	{
		connection = new SqliteConnection(connectionString);
		connection.Open();
	}

	public void Close()
	{
		if(connection != null){ connection.Close(); connection = null; }
	}
}

/// The statement runs when the query is made (an SQL error throws here, as a failed prepare
/// does); Step moves to the next row and is false once there is none.
public class SQLiteQuery
{
	SqliteCommand command;
	SqliteDataReader reader;

	public SQLiteQuery(SQLiteDB db, string sql)
	{
		command = new SqliteCommand(sql, db.connection);
		reader = command.ExecuteReader();
	}

	public bool Step() { return reader != null && reader.Read(); }

	public string[] Names
	{
		get
		{
			string[] names = new string[reader.FieldCount];
			for(int i = 0; i < names.Length; i++){ names[i] = reader.GetName(i); }
			return names;
		}
	}

	/// The storage class of the column's value in the current row.
	public int GetFieldType(string column)
	{
		object v;
		try
		{
			v = reader.GetValue(reader.GetOrdinal(column));
		}
		catch(FormatException)
		{
			return SQLiteAPI.TYPE_TEXT;
		}
		if(v == null || v is DBNull){ return SQLiteAPI.TYPE_NULL; }
		if(v is string){ return SQLiteAPI.TYPE_TEXT; }
		if(v is double || v is float || v is decimal){ return SQLiteAPI.TYPE_FLOAT; }
		if(v is byte[]){ return SQLiteAPI.TYPE_BLOB; }
		return SQLiteAPI.TYPE_INTEGER;
	}

	public string GetString(string column)
	{
		object v = reader.GetValue(reader.GetOrdinal(column));
		return v is DBNull ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	public int GetInteger(string column)
	{
		object v = reader.GetValue(reader.GetOrdinal(column));
		return v is DBNull ? 0 : (int)Convert.ToInt64(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	public void Release()
	{
		if(reader != null){ reader.Dispose(); reader = null; }
		if(command != null){ command.Dispose(); command = null; }
	}
}
