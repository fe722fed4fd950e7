using System.Collections.Generic;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_tutorial_quest (チュートリアルクエストマスタ).
	/// </summary>
	public class mst_tutorial_quest_data
	{
		public int	TutorialQuestID;
		public string	TutorialQuestName;
	}

	/// <summary>
	/// Access to the master table mst_tutorial_quest.
	/// </summary>
	public class mst_tutorial_quest_table : SQLiteMst<mst_tutorial_quest_data>
	{
		private static mst_tutorial_quest_table	mInstance = null;
		private List<mst_tutorial_quest_data>	mData = null;

		public static mst_tutorial_quest_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_tutorial_quest_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 21;
		}

		// 全行 (cached until releaseDB; empty when the table is)
		public List<mst_tutorial_quest_data> Data
		{
			get
			{
				if( mData == null )
				{
					mData = new List<mst_tutorial_quest_data>();
					mst_tutorial_quest_data[] all = GetSelectAll( new int[]{ GET_ALLCOLUMN } );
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
