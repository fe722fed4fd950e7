using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_card (所持カード: one row per owned card).
	/// </summary>
	public class user_card_data
	{
		public int	CardSerial;
		public int	CardID;
		public int	Lv;
		public int	Hp;
		public int	Exp;
		public int	SkillLv;
		public int	Attackpoint;
		public int	Recovery;
		public int	Bookmark;
	}

	/// <summary>
	/// Access to the user table user_card.
	/// </summary>
	public class user_card_table : SQLiteUser<user_card_data>
	{
		private const int	COLUMN_CARD_SERIAL = 0;

		private static user_card_table	mInstance = null;

		public static user_card_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_card_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 4;
		}

		public user_card_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}

		// 主キー検索: null when no row has the key
		public user_card_data FindFromPrimaryKey( int cardSerial )
		{
			user_card_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_CARD_SERIAL }, new object[]{ cardSerial }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
