namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_puzzle_field (パズル盤面: the block in each cell).
	/// </summary>
	public class btl_puzzle_field_data
	{
		public int	id;
		public int	column;
		public int	row;
		public int	blockKind;
	}

	/// <summary>
	/// Access to the battle table btl_puzzle_field.
	/// </summary>
	public class btl_puzzle_field_table : SQLiteBtl<btl_puzzle_field_data>
	{
		private static btl_puzzle_field_table	mInstance = null;

		public static btl_puzzle_field_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_puzzle_field_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 5;
		}

		public btl_puzzle_field_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// Writes the row (INSERT OR REPLACE by the primary key); column ids follow ExDatabase.xml
		public void TableDataInsert( btl_puzzle_field_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2, 3 },
				new object[]{ data.id, data.column, data.row, data.blockKind } );
		}
	}
}
