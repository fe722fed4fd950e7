using WelteNix;

namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_tbl_angel_info (敵の状態: keyed by the enemy serial).
	/// </summary>
	public class btl_tbl_angel_info_data
	{
		public int	AngelIDSerial;
		public int	AngelFlag;
		public int	Attr;
		public int	Hp;
		public int	MaxHp;
		public int	AttackPoint;
		public int	DefensePoint;
		public int	Turn;
		public int	MaxTurn;
		public int	ImageID;
		public int	BackgroundID;
	}

	/// <summary>
	/// Access to the battle table btl_tbl_angel_info.
	/// </summary>
	public class btl_tbl_angel_info_table : SQLiteBtl<btl_tbl_angel_info_data>
	{
		private const int	COLUMN_ANGEL_ID_SERIAL = 0;

		private static btl_tbl_angel_info_table	mInstance = null;

		public static btl_tbl_angel_info_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_tbl_angel_info_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 6;
		}

		public btl_tbl_angel_info_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public btl_tbl_angel_info_data FindFromPrimaryKey( int angelIDSerial )
		{
			btl_tbl_angel_info_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_ANGEL_ID_SERIAL }, new object[]{ angelIDSerial }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// Writes the row (INSERT OR REPLACE by the primary key); column ids follow ExDatabase.xml
		public void TableDataInsert( btl_tbl_angel_info_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 },
				new object[]{ data.AngelIDSerial, data.AngelFlag, data.Attr, data.Hp, data.MaxHp, data.AttackPoint, data.DefensePoint, data.Turn, data.MaxTurn, data.ImageID, data.BackgroundID } );
		}
	}
}
