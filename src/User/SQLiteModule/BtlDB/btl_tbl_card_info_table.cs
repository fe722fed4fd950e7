using WelteNix;

namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_tbl_card_info (参戦カード: keyed by the card serial).
	/// </summary>
	public class btl_tbl_card_info_data
	{
		public int	CardSerial;
		public int	CardID;
		public int	CardType;
		public int	SkillLv;
		public int	LeaderSkillID;
		public int	SupportSkillID;
		public int	Attackpoint;
		public int	Recovery;
		public int	turn;
	}

	/// <summary>
	/// Access to the battle table btl_tbl_card_info.
	/// </summary>
	public class btl_tbl_card_info_table : SQLiteBtl<btl_tbl_card_info_data>
	{
		private const int	COLUMN_CARD_SERIAL = 0;

		private static btl_tbl_card_info_table	mInstance = null;

		public static btl_tbl_card_info_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_tbl_card_info_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 7;
		}

		public btl_tbl_card_info_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public btl_tbl_card_info_data FindFromPrimaryKey( int cardSerial )
		{
			btl_tbl_card_info_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_CARD_SERIAL }, new object[]{ cardSerial }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// Writes the row (INSERT OR REPLACE by the primary key); column ids follow ExDatabase.xml
		public void TableDataInsert( btl_tbl_card_info_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2, 3, 4, 5, 6, 7, 8 },
				new object[]{ data.CardSerial, data.CardID, data.CardType, data.SkillLv, data.LeaderSkillID, data.SupportSkillID, data.Attackpoint, data.Recovery, data.turn } );
		}
	}
}
