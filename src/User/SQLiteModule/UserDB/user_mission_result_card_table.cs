namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mission_result_card (クエスト結果のドロップカード).
	/// </summary>
	public class user_mission_result_card_data
	{
		public int	drop_no;
		public int	cardID;
	}

	/// <summary>
	/// Access to the user table user_mission_result_card.
	/// </summary>
	public class user_mission_result_card_table : SQLiteUser<user_mission_result_card_data>
	{
		private static user_mission_result_card_table	mInstance = null;

		public static user_mission_result_card_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mission_result_card_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 23;
		}

		public user_mission_result_card_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
