namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_shopitem_android (ショップ商品の Android 課金情報マスタ).
	/// </summary>
	public class mst_shopitem_android_data
	{
		public int	ItemID;
		public string	ProductID;
		public int	Qunantity;
		public int	Price;
	}

	/// <summary>
	/// Access to the master table mst_shopitem_android.
	/// </summary>
	public class mst_shopitem_android_table : SQLiteMst<mst_shopitem_android_data>
	{
		private static mst_shopitem_android_table	mInstance = null;

		public static mst_shopitem_android_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_shopitem_android_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 13;
		}

		public mst_shopitem_android_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
