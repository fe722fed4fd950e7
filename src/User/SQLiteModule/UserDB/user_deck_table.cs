namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_deck (デッキ: six decks of card serials).
	/// </summary>
	public class user_deck_data
	{
		public int	DeckNum;
		public int	UserID;
		public int	Card1Num;
		public int	Card2Num;
		public int	Card3Num;
		public int	Card4Num;
		public int	Card5Num;
	}

	/// <summary>
	/// Access to the user table user_deck.
	/// </summary>
	public class user_deck_table : SQLiteUser<user_deck_data>
	{
		private static user_deck_table	mInstance = null;

		public static user_deck_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_deck_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 8;
		}

		public user_deck_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
