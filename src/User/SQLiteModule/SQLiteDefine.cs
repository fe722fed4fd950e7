/*
 * Base classes wrap a GmSQLiteDatabase with table operations keyed by GetTableId. Each concrete
 * table class overrides GetTableId and derives from one of four abstract subclasses whose
 * constructor picks the database: master, user and extended databases come from GmMain. The local
 * database is loaded once from a file into the static mLocalDatabase and shared by every local
 * wrapper. LocalDBForceQuit closes and clears it, so the next local wrapper to be constructed
 * loads it again.
 */
using WelteNix;

namespace User.SQLiteModule
{
// データベース定義共通
public class SQLiteDefine
{
	/// <summary>
	/// Shared by all SQLiteLocal subclasses. It stays null until the first one is constructed or
	/// after LocalDBForceQuit runs.
	/// </summary>
	protected static GmSQLiteDatabase mLocalDatabase   = null;

	public static string LOCALDB_SAVENAME = "eva_local.bin";

	public static void LocalDBForceQuit()
	{
		if( mLocalDatabase != null )
		{
			mLocalDatabase.CloseForce();
			mLocalDatabase = null;
		}
	}
}

// SqliteDatabase定義
public abstract class SQLiteBase<T> : SQLiteDefine
{
	protected GmSQLiteDatabase mDatabase = null;	// DB情報保持用

	/// <summary>
	/// Passed as a column id to mean every column.
	/// </summary>
	public readonly int GET_ALLCOLUMN   = -1;							// カラム指定が全カラムを表す値(-1)

	protected readonly string	LOCALDB_FILENAME = @"Database/SqliteLocal";
	protected SQLiteBase(){}

	// テーブルidを返すように
	protected virtual int	GetTableId()
	{
		// Every wrapper that does not override this addresses table 0.
		return 0;
	}

	// レコード数取得
	protected int GetCountTableRecord()
	{
		return mDatabase.CountTable( GetTableId() );
	}

	// オール取得
	protected T[] GetSelectAll( int[] columnid )
	{
		// Counts the rows first and uses that count as the limit with offset 0, so this makes two
		// database calls.
		return mDatabase.SelectLine<T>(
			GetTableId(),
			columnid,
			GetCountTableRecord(),
			0
			);
	}

	// LIMIT & OFFSET で指定した行から行数分を取得
	protected T[] GetSelectLine( int[] columnid, int limit, int offset )
	{
		return mDatabase.SelectLine<T>(
			GetTableId(),
			columnid,
			limit,
			offset
			);
	}
	
	// 検索有り
	protected T[] GetSelectWhere( int[] columnid, int[] where_columnid, object[] where_data, GmSQLiteDatabase.WHERE_TYPE andor )
	{
		return mDatabase.SelectWhere<T>(
			GetTableId(),
			columnid,
			where_columnid,
			where_data,			
			andor
			);
	}

	// taijoudata insert or replace
	protected void DataInsert(int[] columnid, object[] insert_data)
	{
		mDatabase.InsertOrReplace(
			GetTableId(),
			columnid,
			insert_data
			);
	}

	// taijoudata update
	protected void DataUpdate(int[] columnid, object[] update_data)
	{
		// Issues the same InsertOrReplace call as DataInsert, so the two methods behave
		// identically.
		mDatabase.InsertOrReplace(
			GetTableId(),
			columnid,
			update_data
			);
	}

	// 検索有り
	protected T[] GetSelectMaxWhere( int columnid, int[] where_columnid, object[] where_data, GmSQLiteDatabase.WHERE_TYPE andor, string equal )
	{
		return mDatabase.SelectMax<T>(
			GetTableId(),
			columnid,
			where_columnid,
			where_data,			
			andor,
			equal
			);
	}

}

// マスターデータ用
namespace MstDB
{
	public abstract class SQLiteMst<T> : SQLiteBase<T>
	{
		protected SQLiteMst()
		{
			// Every base method dereferences mDatabase, so it has to be set here in the
			// constructor.
			mDatabase = GmMain.GetMasterDatabase();
		}
	}
}

// セーブデータ用
namespace UserDB
{
	public abstract class SQLiteUser<T> : SQLiteBase<T>
	{
		protected SQLiteUser(){
			mDatabase = GmMain.GetUserDatabase();
		}
	}
}

// 拡張データ用
namespace BtlDB
{
	public abstract class SQLiteBtl<T> : SQLiteBase<T>
	{
		protected SQLiteBtl()
		{
			mDatabase = GmMain.GetExDatabase();
		}
	}	
}

// 端末ローカルセーブ用
namespace LocalDB
{
	public abstract class SQLiteLocal<T> : SQLiteBase<T>
	{
		protected SQLiteLocal()
		{
			// Only the first construction loads the file. Later instances reuse the shared static
			// object.
			if( mLocalDatabase == null )
			{
				// 初回読み込み時のみ
				GmXMLDatabase lLoader = new GmXMLDatabase();
				GmSQLiteDatabase lDatabase = lLoader.LoadFile( LOCALDB_FILENAME ) as GmSQLiteDatabase;
				mLocalDatabase = lDatabase;		// 静的アクセスリンク
				// Init runs once, right after the load, on the object now shared by all local
				// wrappers.
				mLocalDatabase.Init();
			}
			mDatabase = mLocalDatabase;
		}

		protected void DropTable()
		{
			// Dropping and recreating the table from its own definition empties it. If no
			// definition exists for the id, nothing happens.
			GmSQLiteDatabase.TableDefine pTable = mDatabase.GetTableDefine( GetTableId() );
			
			if( pTable != null )
			{
				mDatabase.DropTable( pTable.name );
				mDatabase.CreateTable( pTable );
			}
		}

		protected void DeleteRecord( int[] where_columnid, object[] where_data, GmSQLiteDatabase.WHERE_TYPE andor )
		{
		}
		protected void Open()
		{
			mDatabase.Open(true);
		}
		protected void Close()
		{
			mDatabase.Close();
		}
	}
}
}
