/*
 * Reads the mission card powerup master through SQLiteMst: Instance creates one shared object on
 * its first call, and GetDataAll selects every column of every row.
 */
namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_mission_card_powerup (イベントミッションのカード強化倍率マスタ).
	/// </summary>
	public class mst_mission_card_powerup_data
	{
		public int	SpecialQuestID;
		public int	SpecialMissionID;
		public int	CardID;
		public int	Magnification;
	}

	/// <summary>
	/// Access to the master table mst_mission_card_powerup.
	/// </summary>
	public class mst_mission_card_powerup_table : SQLiteMst<mst_mission_card_powerup_data>
	{
		private static mst_mission_card_powerup_table	mInstance = null;

		public static mst_mission_card_powerup_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_mission_card_powerup_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 8;
		}

		/// <summary>
		/// No keyed lookup is offered; finding a row by quest, mission or card means scanning this
		/// array.
		/// </summary>
		public mst_mission_card_powerup_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
