using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_master (サーバー情報: the server time).
	/// </summary>
	public class user_master_data
	{
		public string	ServerTime;
	}

	/// <summary>
	/// Access to the user table user_master.
	/// </summary>
	public class user_master_table : SQLiteUser<user_master_data>
	{
		private const int	COLUMN_USER_ID = 0;

		private static user_master_table	mInstance = null;

		public static user_master_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_master_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 20;
		}

		// 主キー検索: null when no row has the key
		public user_master_data FindFromPrimaryKey( int userID )
		{
			user_master_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_USER_ID }, new object[]{ userID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
