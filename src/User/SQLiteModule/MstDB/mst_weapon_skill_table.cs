using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_weapon_skill (武器スキルマスタ).
	/// </summary>
	public class mst_weapon_skill_data
	{
		public int	WeaponSkillID;
		public string	WeaponSkillName;
		public string	WeaponSkillDetail;
	}

	/// <summary>
	/// Access to the master table mst_weapon_skill.
	/// </summary>
	public class mst_weapon_skill_table : SQLiteMst<mst_weapon_skill_data>
	{
		private const int	COLUMN_WEAPON_SKILL_ID = 0;

		private static mst_weapon_skill_table	mInstance = null;

		public static mst_weapon_skill_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_weapon_skill_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 23;
		}

		public mst_weapon_skill_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_weapon_skill_data FindFromPrimaryKey( int weaponSkillID )
		{
			mst_weapon_skill_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_WEAPON_SKILL_ID }, new object[]{ weaponSkillID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
