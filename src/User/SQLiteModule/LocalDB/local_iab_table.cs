using WelteNix;

namespace User.SQLiteModule.LocalDB
{
	/// <summary>
	/// One row of local_iab (課金ローカル保存: a purchase kept on the device until the server has it;
	/// consume = 1 once sent).
	/// </summary>
	public class local_iab_data
	{
		public string	order_id;
		public string	iab_data;
		public int	consume;
		public string	consume_time;
	}

	/// <summary>
	/// Access to the local table local_iab.
	/// </summary>
	public class local_iab_table : SQLiteLocal<local_iab_data>
	{
		private const int	COLUMN_ORDER_ID = 0;
		private const int	COLUMN_CONSUME = 2;

		private static local_iab_table	mInstance = null;

		// A new instance after LocalDBForceQuit, so the local database is loaded again
		public static local_iab_table Instance()
		{
			if( mInstance == null || mLocalDatabase == null )
			{
				mInstance = new local_iab_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 0;
		}

		// 主キー検索: null when no row has the key
		public local_iab_data FindFromPrimaryKey( string orderID )
		{
			local_iab_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_ORDER_ID }, new object[]{ orderID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// Writes the row (INSERT OR REPLACE by order_id); column ids follow SqliteLocal.xml
		public void TableDataInsert( local_iab_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2, 3 },
				new object[]{ data.order_id, data.iab_data, data.consume, data.consume_time } );
		}

		// 未消費 (consume == 0) rows: null when there are none
		public local_iab_data[] GetSelectWhereNotConsume()
		{
			local_iab_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_CONSUME }, new object[]{ 0 }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data;
		}

		// Deletes the consumed rows: keeps the unconsumed ones, recreates the table and writes them back, in one transaction
		public void IabDeleteRecord()
		{
			Open();
			local_iab_data[] keep = GetSelectWhereNotConsume();
			DropTable();
			if( keep != null )
			{
				for( int i = 0; i < keep.Length; i++ )
				{
					TableDataInsert( keep[i] );
				}
			}
			Close();
		}

		// Marks the order as consumed (consume = 1, consume_time = now)
		public void UpdateOldFlag( string orderID )
		{
			local_iab_data data = FindFromPrimaryKey( orderID );
			if( data == null )
			{
				return;
			}
			data.consume = 1;
			data.consume_time = System.DateTime.Now.ToString( GmDefine.DATE_FORMAT );
			TableDataInsert( data );
		}
	}
}
