namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_card_field (カード配置: the card in each field column).
	/// </summary>
	public class btl_card_field_data
	{
		public int	id;
		public int	column;
		public int	cardid;
		public int	cardid_serial;
	}

	/// <summary>
	/// Access to the battle table btl_card_field.
	/// </summary>
	public class btl_card_field_table : SQLiteBtl<btl_card_field_data>
	{
		private static btl_card_field_table	mInstance = null;

		public static btl_card_field_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_card_field_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 1;
		}

		public btl_card_field_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// Writes the row (INSERT OR REPLACE by the primary key); column ids follow ExDatabase.xml
		public void TableDataInsert( btl_card_field_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2, 3 },
				new object[]{ data.id, data.column, data.cardid, data.cardid_serial } );
		}
	}
}
