namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_card_new_result (新規カード: cards marked new by the last response).
	/// </summary>
	public class user_card_new_result_data
	{
		public int	CardSerial;
		public int	CardID;
	}

	/// <summary>
	/// Access to the user table user_card_new_result.
	/// </summary>
	public class user_card_new_result_table : SQLiteUser<user_card_new_result_data>
	{
		private static user_card_new_result_table	mInstance = null;

		public static user_card_new_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_card_new_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 6;
		}

		public user_card_new_result_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
