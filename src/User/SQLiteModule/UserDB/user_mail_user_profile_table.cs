namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mail_user_profile (メール送信者: profiles of mail and present senders).
	/// </summary>
	public class user_mail_user_profile_data
	{
		public int	MailUserID;
		public string	UserName;
		public int	Lv;
		public int	LeaderCardId;
		public int	LeaderCardLv;
	}

	/// <summary>
	/// Access to the user table user_mail_user_profile.
	/// </summary>
	public class user_mail_user_profile_table : SQLiteUser<user_mail_user_profile_data>
	{
		private static user_mail_user_profile_table	mInstance = null;

		public static user_mail_user_profile_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mail_user_profile_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 19;
		}

		public user_mail_user_profile_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
