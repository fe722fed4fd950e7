using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_event_reward (イベント報酬: the text of the reward reached in the last quest).
	/// </summary>
	public class user_event_reward_data
	{
		public string	AchieveText;
	}

	/// <summary>
	/// Access to the user table user_event_reward.
	/// </summary>
	public class user_event_reward_table : SQLiteUser<user_event_reward_data>
	{
		private const int	COLUMN_USER_ID = 0;

		private static user_event_reward_table	mInstance = null;

		public static user_event_reward_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_event_reward_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 11;
		}

		// 主キー検索: null when no row has the key
		public user_event_reward_data FindFromPrimaryKey( int userID )
		{
			user_event_reward_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_USER_ID }, new object[]{ userID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
