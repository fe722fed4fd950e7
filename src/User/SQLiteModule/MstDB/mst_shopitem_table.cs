namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_shopitem (ショップ商品マスタ).
	/// </summary>
	public class mst_shopitem_data
	{
		public int	ItemID;
		public string	Name;
		public int	Type;
		public int	Value;
		public int	Payment;
	}

	/// <summary>
	/// Access to the master table mst_shopitem.
	/// </summary>
	public class mst_shopitem_table : SQLiteMst<mst_shopitem_data>
	{
		private static mst_shopitem_table	mInstance = null;

		public static mst_shopitem_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_shopitem_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 12;
		}

		public mst_shopitem_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
