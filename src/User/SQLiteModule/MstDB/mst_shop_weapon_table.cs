namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_shop_weapon (武器交換ショップマスタ).
	/// </summary>
	public class mst_shop_weapon_data
	{
		public int	ProductID;
		public int	WeaponID;
		public int	Price;
	}

	/// <summary>
	/// Access to the master table mst_shop_weapon.
	/// </summary>
	public class mst_shop_weapon_table : SQLiteMst<mst_shop_weapon_data>
	{
		private static mst_shop_weapon_table	mInstance = null;

		public static mst_shop_weapon_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_shop_weapon_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 11;
		}

		public mst_shop_weapon_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
