namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_login_bonus_result (ログインボーナス: bonuses of this login).
	/// </summary>
	public class user_login_bonus_result_data
	{
		public string	Title;
		public string	Text;
	}

	/// <summary>
	/// Access to the user table user_login_bonus_result.
	/// </summary>
	public class user_login_bonus_result_table : SQLiteUser<user_login_bonus_result_data>
	{
		private static user_login_bonus_result_table	mInstance = null;

		public static user_login_bonus_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_login_bonus_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 16;
		}

		public user_login_bonus_result_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
