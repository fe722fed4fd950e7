using System.Collections.Generic;
using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_mission_drop (ミッションのドロップカードマスタ: up to five card ids per mission of a quest type).
	/// </summary>
	public class mst_mission_drop_data
	{
		public int	MissionType;
		public int	QuestID;
		public int	MissionID;
		public int	CardID1;
		public int	CardID2;
		public int	CardID3;
		public int	CardID4;
		public int	CardID5;
	}

	/// <summary>
	/// Access to the master table mst_mission_drop.
	/// </summary>
	public class mst_mission_drop_table : SQLiteMst<mst_mission_drop_data>
	{
		private const int	COLUMN_MISSION_TYPE = 0;
		private const int	COLUMN_QUEST_ID = 1;
		private const int	COLUMN_MISSION_ID = 2;

		private static mst_mission_drop_table	mInstance = null;

		public static mst_mission_drop_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_mission_drop_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 9;
		}

		// ドロップカード: the non-zero card ids of the mission, in slot order (at most 5)
		public List<int> getDropCardID( int questID, int missionID, QuestType missionType )
		{
			List<int> list = new List<int>();
			mst_mission_drop_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_MISSION_TYPE, COLUMN_QUEST_ID, COLUMN_MISSION_ID }, new object[]{ (int)missionType, questID, missionID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return list;
			}
			int[] cardID = { data[0].CardID1, data[0].CardID2, data[0].CardID3, data[0].CardID4, data[0].CardID5 };
			foreach( int id in cardID )
			{
				if( id > 0 )
				{
					list.Add( id );
				}
			}
			return list;
		}
	}
}
