using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_information (お知らせマスタ: title and text of a notice, keyed by two numbers).
	/// </summary>
	public class mst_information_data
	{
		public int	InfoID;
		public int	InfoNo;
		public string	Title;
		public string	Text;
	}

	/// <summary>
	/// Access to the master table mst_information.
	/// </summary>
	public class mst_information_table : SQLiteMst<mst_information_data>
	{
		private const int	COLUMN_INFO_ID = 0;
		private const int	COLUMN_INFO_NO = 1;

		private static mst_information_table	mInstance = null;

		public static mst_information_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_information_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 3;
		}

		// 主キー検索: null when no row has the key
		public mst_information_data FindFromPrimaryKey( int infoID, int infoNo )
		{
			mst_information_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_INFO_ID, COLUMN_INFO_NO }, new object[]{ infoID, infoNo }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
