namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_shopitem_ios (ショップ商品の iOS 課金情報マスタ).
	/// </summary>
	public class mst_shopitem_ios_data
	{
		public int	ItemID;
		public string	ProductID;
		public int	Qunantity;
		public int	Price;
	}

	/// <summary>
	/// Access to the master table mst_shopitem_ios.
	/// </summary>
	public class mst_shopitem_ios_table : SQLiteMst<mst_shopitem_ios_data>
	{
		private static mst_shopitem_ios_table	mInstance = null;

		public static mst_shopitem_ios_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_shopitem_ios_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 14;
		}

		public mst_shopitem_ios_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
