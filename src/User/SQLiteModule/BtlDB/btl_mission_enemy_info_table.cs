namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_mission_enemy_info (敵: the enemies of the quest).
	/// </summary>
	public class btl_mission_enemy_info_data
	{
		public int	EnemyIDSerial;
		public int	EnemyID;
		public int	EnemyNo;
		public int	BattleCount;
		public int	EnemyDropCardID;
		public int	EnemyDropCoin;
	}

	/// <summary>
	/// Access to the battle table btl_mission_enemy_info.
	/// </summary>
	public class btl_mission_enemy_info_table : SQLiteBtl<btl_mission_enemy_info_data>
	{
		private static btl_mission_enemy_info_table	mInstance = null;

		public static btl_mission_enemy_info_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_mission_enemy_info_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 3;
		}

		public btl_mission_enemy_info_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
