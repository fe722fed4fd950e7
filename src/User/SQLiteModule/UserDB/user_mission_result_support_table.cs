namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mission_result_support (クエスト結果の助っ人: the helper of the last quest).
	/// </summary>
	public class user_mission_result_support_data
	{
		public int	SupportID;
		public string	UserName;
		public int	Lv;
		public int	CardID;
		public int	CardLv;
		public int	State;
	}

	/// <summary>
	/// Access to the user table user_mission_result_support.
	/// </summary>
	public class user_mission_result_support_table : SQLiteUser<user_mission_result_support_data>
	{
		private static user_mission_result_support_table	mInstance = null;

		public static user_mission_result_support_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mission_result_support_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 24;
		}

		public user_mission_result_support_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
