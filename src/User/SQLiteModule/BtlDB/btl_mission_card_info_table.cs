namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_mission_card_info (ドロップカード候補: per battle count).
	/// </summary>
	public class btl_mission_card_info_data
	{
		public int	BattleCount;
		public int	CardID1;
		public int	CardID2;
		public int	CardID3;
		public int	CardID4;
		public int	CardID5;
	}

	/// <summary>
	/// Access to the battle table btl_mission_card_info.
	/// </summary>
	public class btl_mission_card_info_table : SQLiteBtl<btl_mission_card_info_data>
	{
		private static btl_mission_card_info_table	mInstance = null;

		public static btl_mission_card_info_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_mission_card_info_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 2;
		}

		public btl_mission_card_info_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
