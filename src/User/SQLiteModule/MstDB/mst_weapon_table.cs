using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_weapon (武器マスタ).
	/// </summary>
	public class mst_weapon_data
	{
		public int	WeaponID;
		public string	WeaponName;
		public int	WeaponType;
		public int	Image1ID;
		public int	WeaponSkillID;
	}

	/// <summary>
	/// Access to the master table mst_weapon.
	/// </summary>
	public class mst_weapon_table : SQLiteMst<mst_weapon_data>
	{
		private const int	COLUMN_WEAPON_ID = 0;

		private static mst_weapon_table	mInstance = null;

		public static mst_weapon_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_weapon_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 22;
		}

		public mst_weapon_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_weapon_data FindFromPrimaryKey( int weaponID )
		{
			mst_weapon_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_WEAPON_ID }, new object[]{ weaponID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
