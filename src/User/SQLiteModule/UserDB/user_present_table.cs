namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_present (プレゼント: the present box).
	/// </summary>
	public class user_present_data
	{
		public int	PresentSerial;
		public int	SendID;
		public int	ItemType;
		public string	Title;
		public string	Heading;
		public string	Message;
		public int	MailRead;
	}

	/// <summary>
	/// Access to the user table user_present.
	/// </summary>
	public class user_present_table : SQLiteUser<user_present_data>
	{
		private static user_present_table	mInstance = null;

		public static user_present_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_present_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 25;
		}

		public user_present_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
