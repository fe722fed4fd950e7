using System.Collections.Generic;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_quest (クエストマスタ (normal quests)).
	/// </summary>
	public class mst_quest_data
	{
		public int	QuestID;
		public string	QuestName;
	}

	/// <summary>
	/// Access to the master table mst_quest.
	/// </summary>
	public class mst_quest_table : SQLiteMst<mst_quest_data>
	{
		private static mst_quest_table	mInstance = null;
		private List<mst_quest_data>	mData = null;

		public static mst_quest_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_quest_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 10;
		}

		// 全行 (cached until releaseDB; empty when the table is)
		public List<mst_quest_data> Data
		{
			get
			{
				if( mData == null )
				{
					mData = new List<mst_quest_data>();
					mst_quest_data[] all = GetSelectAll( new int[]{ GET_ALLCOLUMN } );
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
