using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_mail_new_result (新着フラグ: new mail and new present flags, cleared by the client).
	/// </summary>
	public class user_mail_new_result_data
	{
		public int	UserID;
		public int	NewMail;
		public int	NewPresent;
	}

	/// <summary>
	/// Access to the user table user_mail_new_result.
	/// </summary>
	public class user_mail_new_result_table : SQLiteUser<user_mail_new_result_data>
	{
		private const int	COLUMN_USER_ID = 0;

		private static user_mail_new_result_table	mInstance = null;

		public static user_mail_new_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_mail_new_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 18;
		}

		// 主キー検索: null when no row has the key
		public user_mail_new_result_data FindFromPrimaryKey( int userID )
		{
			user_mail_new_result_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_USER_ID }, new object[]{ userID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}

		// Writes the row (INSERT OR REPLACE by the primary key); column ids follow UserDatabase.xml
		public void TableDataInsert( user_mail_new_result_data data )
		{
			DataInsert(
				new int[]{ 0, 1, 2 },
				new object[]{ data.UserID, data.NewMail, data.NewPresent } );
		}
	}
}
