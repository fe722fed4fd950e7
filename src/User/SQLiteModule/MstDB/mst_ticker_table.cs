using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_ticker (ティッカーマスタ).
	/// </summary>
	public class mst_ticker_data
	{
		public int	TickerID;
		public string	TickerText;
	}

	/// <summary>
	/// Access to the master table mst_ticker.
	/// </summary>
	public class mst_ticker_table : SQLiteMst<mst_ticker_data>
	{
		private const int	COLUMN_TICKER_ID = 0;

		private static mst_ticker_table	mInstance = null;

		public static mst_ticker_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_ticker_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 19;
		}

		// 主キー検索: null when no row has the key
		public mst_ticker_data FindFromPrimaryKey( int tickerID )
		{
			mst_ticker_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_TICKER_ID }, new object[]{ tickerID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
