namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_enhance_success (強化結果: the single row of the last synchro (1 normal, 2 great, 3 super)).
	/// </summary>
	public class user_enhance_success_data
	{
		public int	succesResult;
	}

	/// <summary>
	/// Access to the user table user_enhance_success.
	/// </summary>
	public class user_enhance_success_table : SQLiteUser<user_enhance_success_data>
	{
		private static user_enhance_success_table	mInstance = null;

		public static user_enhance_success_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_enhance_success_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 9;
		}

		public user_enhance_success_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
