using System.Collections.Generic;
using User.Utillity;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_special_quest (イベントクエストマスタ: name, event flag and holding period).
	/// </summary>
	public class mst_special_quest_data
	{
		public int	SpecialQuestID;
		public string	SpecialQuestName;
		public int	EventID;
		public string	StartDt;
		public string	EndDt;
	}

	/// <summary>
	/// Access to the master table mst_special_quest.
	/// </summary>
	public class mst_special_quest_table : SQLiteMst<mst_special_quest_data>
	{
		private static mst_special_quest_table	mInstance = null;
		private List<mst_special_quest_data>	mData = null;

		public static mst_special_quest_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_special_quest_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 16;
		}

		// 全行 (cached until releaseDB; empty when the table is)
		public List<mst_special_quest_data> Data
		{
			get
			{
				if( mData == null )
				{
					mData = new List<mst_special_quest_data>();
					mst_special_quest_data[] all = GetSelectAll( new int[]{ GET_ALLCOLUMN } );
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

		// 開催期間内か: server time after StartDt and before EndDt
		public bool isDateTimeEnable( mst_special_quest_data data )
		{
			return DateConverter.Instance().CheckDateTimeForRange( data.StartDt, data.EndDt );
		}
	}
}
