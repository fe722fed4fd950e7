namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_friend (フレンド: friends and pending requests).
	/// </summary>
	public class user_friend_data
	{
		public int	FriendUserID;
		public string	UserName;
		public int	Lv;
		public int	LeaderCardId;
		public int	LeaderCardSerial;
		public int	State;
	}

	/// <summary>
	/// Access to the user table user_friend.
	/// </summary>
	public class user_friend_table : SQLiteUser<user_friend_data>
	{
		private static user_friend_table	mInstance = null;

		public static user_friend_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_friend_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 12;
		}

		public user_friend_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
