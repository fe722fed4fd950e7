using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_lv_user (ユーザーレベルマスタ: exp needed to reach each level).
	/// </summary>
	public class mst_lv_user_data
	{
		public int	Lv;
		public int	Exp;
	}

	/// <summary>
	/// Access to the master table mst_lv_user.
	/// </summary>
	public class mst_lv_user_table : SQLiteMst<mst_lv_user_data>
	{
		private const int	COLUMN_LV = 0;

		private static mst_lv_user_table	mInstance = null;

		public static mst_lv_user_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_lv_user_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 6;
		}

		// 主キー検索: null when no row has the key
		public mst_lv_user_data FindFromPrimaryKey( int lv )
		{
			mst_lv_user_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_LV }, new object[]{ lv }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
