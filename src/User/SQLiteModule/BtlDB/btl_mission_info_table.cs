namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_mission_info (クエスト情報: the quest being played).
	/// </summary>
	public class btl_mission_info_data
	{
		public int	questID;
		public int	missionID;
		public int	missionType;
		public string	questName;
		public string	missionName;
		public int	friendCard;
		public int	expRate;
		public int	coinRate;
		public int	battleCount;
	}

	/// <summary>
	/// Access to the battle table btl_mission_info.
	/// </summary>
	public class btl_mission_info_table : SQLiteBtl<btl_mission_info_data>
	{
		private static btl_mission_info_table	mInstance = null;

		public static btl_mission_info_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_mission_info_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 4;
		}

		public btl_mission_info_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
