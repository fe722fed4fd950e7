namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_gacha_result (ガチャ結果: serials of the cards drawn).
	/// </summary>
	public class user_gacha_result_data
	{
		public int	cardSerial;
	}

	/// <summary>
	/// Access to the user table user_gacha_result.
	/// </summary>
	public class user_gacha_result_table : SQLiteUser<user_gacha_result_data>
	{
		private static user_gacha_result_table	mInstance = null;

		public static user_gacha_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_gacha_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 14;
		}

		public user_gacha_result_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
