using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_friend_card (フレンドのリーダーカード: keyed by the card serial).
	/// </summary>
	public class user_friend_card_data
	{
		public int	Lv;
		public int	Exp;
		public int	Hp;
		public int	Attackpoint;
		public int	Recovery;
	}

	/// <summary>
	/// Access to the user table user_friend_card.
	/// </summary>
	public class user_friend_card_table : SQLiteUser<user_friend_card_data>
	{
		private const int	COLUMN_CARD_SERIAL = 0;

		private static user_friend_card_table	mInstance = null;

		public static user_friend_card_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_friend_card_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 13;
		}

		// 主キー検索: null when no row has the key
		public user_friend_card_data FindFromPrimaryKey( int cardSerial )
		{
			user_friend_card_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_CARD_SERIAL }, new object[]{ cardSerial }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
