/*
 * Reads the support skill master, names and details included, through SQLiteMst. Instance creates
 * one shared object on its first call, GetDataAll selects every column of every row, and
 * FindFromPrimaryKey selects the rows whose first column equals the given ID.
 */
using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_support_skill (サポートスキルマスタ).
	/// </summary>
	public class mst_support_skill_data
	{
		public int	SuportSkillID;
		public string	SuportSkillName;
		public string	SuportSkillDetail;
		public int	SuportSkillEffectID1;
		public int	SuportSkillTurn;
	}

	/// <summary>
	/// Access to the master table mst_support_skill.
	/// </summary>
	public class mst_support_skill_table : SQLiteMst<mst_support_skill_data>
	{
		/// <summary>
		/// Index of the ID column in the column list passed to GetSelectWhere.
		/// </summary>
		private const int	COLUMN_SUPORT_SKILL_ID = 0;

		private static mst_support_skill_table	mInstance = null;

		public static mst_support_skill_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_support_skill_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 18;
		}

		public mst_support_skill_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_support_skill_data FindFromPrimaryKey( int suportSkillID )
		{
			mst_support_skill_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_SUPORT_SKILL_ID }, new object[]{ suportSkillID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			// A null or an empty result both give null; when several rows match, the first one
			// returned is used.
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
