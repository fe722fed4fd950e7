namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mail (メール: the mail box).
	/// </summary>
	public class user_mail_data
	{
		public int	MailSerial;
		public int	SendID;
		public int	Type;
		public string	Title;
		public string	Heading;
		public string	Message;
		public int	MailRead;
		public int	Bookmark;
	}

	/// <summary>
	/// Access to the user table user_mail.
	/// </summary>
	public class user_mail_table : SQLiteUser<user_mail_data>
	{
		private static user_mail_table	mInstance = null;

		public static user_mail_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mail_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 17;
		}

		public user_mail_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
