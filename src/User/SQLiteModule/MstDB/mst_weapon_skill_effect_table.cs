using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_weapon_skill_effect (武器スキル効果マスタ: keyed by the weapon skill id).
	/// </summary>
	public class mst_weapon_skill_effect_data
	{
		public int	WeaponSkillID;
		public int	EffectType;
		public int	Param1;
		public int	Param2;
		public int	Param3;
		public int	Param4;
		public int	Param5;
	}

	/// <summary>
	/// Access to the master table mst_weapon_skill_effect.
	/// </summary>
	public class mst_weapon_skill_effect_table : SQLiteMst<mst_weapon_skill_effect_data>
	{
		private const int	COLUMN_WEAPON_SKILL_ID = 0;

		private static mst_weapon_skill_effect_table	mInstance = null;

		public static mst_weapon_skill_effect_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_weapon_skill_effect_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 24;
		}

		// 主キー検索: null when no row has the key
		public mst_weapon_skill_effect_data FindFromPrimaryKey( int weaponSkillID )
		{
			mst_weapon_skill_effect_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_WEAPON_SKILL_ID }, new object[]{ weaponSkillID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
