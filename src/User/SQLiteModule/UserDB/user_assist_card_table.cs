namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_assist_card (助っ人カード: the card each assist player lends).
	/// </summary>
	public class user_assist_card_data
	{
		public int	AssistPlayerId;
		public int	CardSerial;
		public int	CardID;
		public int	Lv;
		public int	Hp;
		public int	Exp;
		public int	Recovery;
		public int	Attackpoint;
	}

	/// <summary>
	/// Access to the user table user_assist_card.
	/// </summary>
	public class user_assist_card_table : SQLiteUser<user_assist_card_data>
	{
		private static user_assist_card_table	mInstance = null;

		public static user_assist_card_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_assist_card_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 1;
		}

		public user_assist_card_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
