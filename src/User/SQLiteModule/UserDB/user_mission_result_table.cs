namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mission_result (クエスト結果: the result of the last quest).
	/// </summary>
	public class user_mission_result_data
	{
		public int	questID;
		public int	missionID;
		public int	missionType;
		public int	coin;
		public int	exp;
		public int	scoreEventPoint;
		public int	missionTitleClearFlag;
	}

	/// <summary>
	/// Access to the user table user_mission_result.
	/// </summary>
	public class user_mission_result_table : SQLiteUser<user_mission_result_data>
	{
		private static user_mission_result_table	mInstance = null;

		public static user_mission_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mission_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 22;
		}

		public user_mission_result_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
