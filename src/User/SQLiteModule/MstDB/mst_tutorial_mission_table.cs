using System.Collections.Generic;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_tutorial_mission (チュートリアルミッションマスタ).
	/// </summary>
	public class mst_tutorial_mission_data
	{
		public int	TutorialQuestID;
		public int	TutorialMissionID;
		public string	TutorialMissionName;
		public int	Stamina;
		public int	BattleCnt;
	}

	/// <summary>
	/// Access to the master table mst_tutorial_mission.
	/// </summary>
	public class mst_tutorial_mission_table : SQLiteMst<mst_tutorial_mission_data>
	{
		private static mst_tutorial_mission_table	mInstance = null;
		private List<mst_tutorial_mission_data>	mData = null;

		public static mst_tutorial_mission_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_tutorial_mission_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 20;
		}

		// 全行 (cached until releaseDB; empty when the table is)
		public List<mst_tutorial_mission_data> Data
		{
			get
			{
				if( mData == null )
				{
					mData = new List<mst_tutorial_mission_data>();
					mst_tutorial_mission_data[] all = GetSelectAll( new int[]{ GET_ALLCOLUMN } );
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
	}
}
