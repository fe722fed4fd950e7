using System.Collections.Generic;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_special_mission (イベントミッションマスタ: missions numbered from 1 within a special quest).
	/// </summary>
	public class mst_special_mission_data
	{
		public int	SpecialQuestID;
		public int	SpecialMissionID;
		public string	SpecialMissionName;
		public int	Stamina;
		public int	BattleCnt;
	}

	/// <summary>
	/// Access to the master table mst_special_mission.
	/// </summary>
	public class mst_special_mission_table : SQLiteMst<mst_special_mission_data>
	{
		private static mst_special_mission_table	mInstance = null;
		private List<mst_special_mission_data>	mData = null;

		public static mst_special_mission_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_special_mission_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 15;
		}

		// 全行 (cached until releaseDB; empty when the table is)
		public List<mst_special_mission_data> Data
		{
			get
			{
				if( mData == null )
				{
					mData = new List<mst_special_mission_data>();
					mst_special_mission_data[] all = GetSelectAll( new int[]{ GET_ALLCOLUMN } );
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
