namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_user_mission (挑戦中ミッション: the mission in progress (state 0 = none)).
	/// </summary>
	public class user_user_mission_data
	{
		public int	questId;
		public int	missionId;
		public int	missionType;
		public int	state;
	}

	/// <summary>
	/// Access to the user table user_user_mission.
	/// </summary>
	public class user_user_mission_table : SQLiteUser<user_user_mission_data>
	{
		private static user_user_mission_table	mInstance = null;

		public static user_user_mission_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_user_mission_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 28;
		}

		public user_user_mission_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
