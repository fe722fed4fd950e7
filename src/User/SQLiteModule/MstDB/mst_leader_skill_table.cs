/*
 * Reads the leader skill master through one lazily created shared instance, either as every row or
 * as the single row matching a LeaderSkillID, using the base class's select helpers.
 */
using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_leader_skill (リーダースキルマスタ).
	/// </summary>
	public class mst_leader_skill_data
	{
		public int	LeaderSkillID;
		public string	LeaderSkillName;
		public string	LeaderSkillDetail;
		public int	LeaderSkillEffectID1;
	}

	/// <summary>
	/// Access to the master table mst_leader_skill.
	/// </summary>
	public class mst_leader_skill_table : SQLiteMst<mst_leader_skill_data>
	{
		/// <summary>
		/// Column index of LeaderSkillID, used as the only WHERE column of FindFromPrimaryKey.
		/// </summary>
		private const int	COLUMN_LEADER_SKILL_ID = 0;

		private static mst_leader_skill_table	mInstance = null;

		public static mst_leader_skill_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_leader_skill_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 4;
		}

		public mst_leader_skill_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_leader_skill_data FindFromPrimaryKey( int leaderSkillID )
		{
			mst_leader_skill_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_LEADER_SKILL_ID }, new object[]{ leaderSkillID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			// A null result and an empty array are handled alike; otherwise only the first
			// matching row is returned.
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
