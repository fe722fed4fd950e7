using System.Collections.Generic;
using User.SQLiteModule.MstDB;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mission_progress (ミッション進行: a row per unlocked mission of a normal quest;
	/// EntryCount = times the mission was started, ClearFlag = 1 once cleared).
	/// </summary>
	public class user_mission_progress_data
	{
		public int	QuestID;
		public int	MissionID;
		public int	EntryCount;
		public int	ClearFlag;
	}

	/// <summary>
	/// Access to the user table user_mission_progress.
	/// </summary>
	public class user_mission_progress_table : SQLiteUser<user_mission_progress_data>
	{
		private static user_mission_progress_table	mInstance = null;
		private List<user_mission_progress_data>	mData = null;

		public static user_mission_progress_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mission_progress_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 21;
		}

		// 全行 (cached until releaseDB; empty when the table is)
		private List<user_mission_progress_data> Data
		{
			get
			{
				if( mData == null )
				{
					mData = new List<user_mission_progress_data>();
					user_mission_progress_data[] all = GetSelectAll( new int[]{ GET_ALLCOLUMN } );
					if( all != null )
					{
						mData.AddRange( all );
					}
				}
				return mData;
			}
		}

		public void releaseDB()
		{
			mData = null;
		}

		private user_mission_progress_data Find( int questID, int missionID )
		{
			return Data.Find( row => row.QuestID == questID && row.MissionID == missionID );
		}

		// The quest has at least one unlocked mission
		public bool isExistTitle( int questID )
		{
			return Data.Exists( row => row.QuestID == questID );
		}

		// Every unlocked mission of the quest is cleared
		public bool isMissionAllClear( int questID )
		{
			return isExistTitle( questID ) && Data.TrueForAll( row => row.QuestID != questID || row.ClearFlag != 0 );
		}

		// The mission is unlocked
		public bool isExistMission( mst_mission_data mission )
		{
			return Find( mission.QuestID, mission.MissionID ) != null;
		}

		// Unlocked and never started yet (shown as NEW)
		public bool isEntryOnce( mst_mission_data mission )
		{
			user_mission_progress_data row = Find( mission.QuestID, mission.MissionID );
			return row != null && row.EntryCount == 0;
		}

		public bool isClear( mst_mission_data mission )
		{
			user_mission_progress_data row = Find( mission.QuestID, mission.MissionID );
			return row != null && row.ClearFlag != 0;
		}
	}
}
