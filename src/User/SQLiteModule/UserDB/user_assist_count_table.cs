using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_assist_count (助っ人回数: assists given since the last login).
	/// </summary>
	public class user_assist_count_data
	{
		public int	AssistCount;
		public int	AssistPoint;
		public int	FriendAssistCount;
		public int	FriendAssistPoint;
	}

	/// <summary>
	/// Access to the user table user_assist_count.
	/// </summary>
	public class user_assist_count_table : SQLiteUser<user_assist_count_data>
	{
		private const int	COLUMN_USER_ID = 0;

		private static user_assist_count_table	mInstance = null;

		public static user_assist_count_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_assist_count_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 2;
		}

		// 主キー検索: null when no row has the key
		public user_assist_count_data FindFromPrimaryKey( int userID )
		{
			user_assist_count_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_USER_ID }, new object[]{ userID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
