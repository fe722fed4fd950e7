using WelteNix;

namespace User.SQLiteModule.BtlDB
{
	/// <summary>
	/// One row of btl_battle (バトル状態: the single row (id 1) of the running battle).
	/// </summary>
	public class btl_battle_data
	{
		public int	id;
		public int	playerHP;
		public int	playerHPMax;
		public int	playerContinue;
		public int	progBtlCnt;
		public int	turnCount;
		public int	getCoinNum;
		public int	getExp;
		public int	getCard_1;
		public int	getCard_2;
		public int	getCard_3;
		public int	getCard_4;
		public int	getCard_5;
		public int	getCard_6;
		public int	getCard_7;
		public int	getCard_8;
		public int	getCard_9;
		public int	getCard_10;
		public int	CoreCnt;
	}

	/// <summary>
	/// Access to the battle table btl_battle.
	/// </summary>
	public class btl_battle_table : SQLiteBtl<btl_battle_data>
	{
		private const int	COLUMN_ID = 0;

		private static btl_battle_table	mInstance = null;

		public static btl_battle_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new btl_battle_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 0;
		}

		public btl_battle_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public btl_battle_data FindFromPrimaryKey( int id )
		{
			btl_battle_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_ID }, new object[]{ id }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// Writes the row (INSERT OR REPLACE by the primary key); column ids follow ExDatabase.xml
		public void TableDataInsert( btl_battle_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18 },
				new object[]{ data.id, data.playerHP, data.playerHPMax, data.playerContinue, data.progBtlCnt, data.turnCount, data.getCoinNum, data.getExp, data.getCard_1, data.getCard_2, data.getCard_3, data.getCard_4, data.getCard_5, data.getCard_6, data.getCard_7, data.getCard_8, data.getCard_9, data.getCard_10, data.CoreCnt } );
		}
	}
}
