/*
 * Reads the support skill effect master through the SQLiteMst base. Instance creates one shared
 * table object on its first call, GetDataAll selects every column of every row, and
 * FindFromPrimaryKey selects the rows whose first column equals the given ID.
 */
using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_suport_skill_effect (サポートスキル効果マスタ).
	/// </summary>
	public class mst_suport_skill_effect_data
	{
		public int	SuportSkillEffectID;
		public int	EffectType;
		public int	Param1;
		public int	Param2;
		public int	Param3;
		public int	Param4;
		public int	Param5;
	}

	/// <summary>
	/// Access to the master table mst_suport_skill_effect.
	/// </summary>
	public class mst_suport_skill_effect_table : SQLiteMst<mst_suport_skill_effect_data>
	{
		/// <summary>
		/// Index of the ID column in the column list passed to GetSelectWhere.
		/// </summary>
		private const int	COLUMN_SUPORT_SKILL_EFFECT_ID = 0;

		private static mst_suport_skill_effect_table	mInstance = null;

		public static mst_suport_skill_effect_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_suport_skill_effect_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 17;
		}

		public mst_suport_skill_effect_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_suport_skill_effect_data FindFromPrimaryKey( int suportSkillEffectID )
		{
			mst_suport_skill_effect_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_SUPORT_SKILL_EFFECT_ID }, new object[]{ suportSkillEffectID }, GmSQLiteDatabase.WHERE_TYPE.AND );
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
