using WelteNix;
using User.Utillity;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_gacha (ガチャマスタ: price and publication window of each gacha).
	/// </summary>
	public class mst_gacha_data
	{
		public int	GachaID;
		public int	Price;
		public string	Publication_start;
		public string	Publication_end;
	}

	/// <summary>
	/// Access to the master table mst_gacha.
	/// </summary>
	public class mst_gacha_table : SQLiteMst<mst_gacha_data>
	{
		private const int	COLUMN_GACHA_ID = 0;

		private static mst_gacha_table	mInstance = null;

		public static mst_gacha_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_gacha_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 2;
		}

		public mst_gacha_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_gacha_data FindFromPrimaryKey( int gachaID )
		{
			mst_gacha_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_GACHA_ID }, new object[]{ gachaID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// 公開期間内か: server time after Publication_start and before Publication_end
		public bool isDateTimeEnable( mst_gacha_data data )
		{
			return DateConverter.Instance().CheckDateTimeForRange( data.Publication_start, data.Publication_end );
		}
	}
}
