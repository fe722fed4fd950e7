using WelteNix;

namespace User.SQLiteModule.MstDB
{
	/// <summary>
	/// One row of mst_card (カードマスタ: one row per card id).
	/// </summary>
	public class mst_card_data
	{
		public int	CardID;
		public string	CardName;
		public int	CardType;
		public int	CardImageID;
		public int	Rarity;
		public int	AttrLeader;
		public int	Cost;
		public int	hp;
		public int	Attackpoint;
		public int	Recovery;
		public int	MaxHp;
		public int	MaxAttackpoint;
		public int	MaxRecovery;
		public int	MaxLevel;
		public int	LevelCorrection;
		public int	NeedExp;
		public int	MaterialExp;
		public int	MaterialLevelUnitExp;
		public int	LeaderSkillID;
		public int	SupportSkillID;
		public int	NextCardID;
		public int	ProductNo;
		public int	SalePrice;
	}

	/// <summary>
	/// Access to the master table mst_card.
	/// </summary>
	public class mst_card_table : SQLiteMst<mst_card_data>
	{
		private const int	COLUMN_CARD_ID = 0;

		private static mst_card_table	mInstance = null;

		public static mst_card_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new mst_card_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 0;
		}

		public mst_card_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public mst_card_data FindFromPrimaryKey( int cardID )
		{
			mst_card_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_CARD_ID }, new object[]{ cardID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// 売価: the sale price of the owned card with this serial (0 when unknown)
		public static int GetCardPriceValue( int cardSerial )
		{
			mst_card_data data = Instance().FindFromPrimaryKey( GameDocument.Doc.MyCard_getCardID( cardSerial ) );
			if( data == null )
			{
				return 0;
			}
			return data.SalePrice;
		}
	}
}
