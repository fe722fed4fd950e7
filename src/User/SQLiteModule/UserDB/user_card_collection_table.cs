namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_card_collection (カード図鑑: card ids the user has ever owned).
	/// </summary>
	public class user_card_collection_data
	{
		public int	CardID;
	}

	/// <summary>
	/// Access to the user table user_card_collection.
	/// </summary>
	public class user_card_collection_table : SQLiteUser<user_card_collection_data>
	{
		private static user_card_collection_table	mInstance = null;

		public static user_card_collection_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_card_collection_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 5;
		}

		public user_card_collection_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
