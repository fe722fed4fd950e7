/*
 * Reads the user search result table through SQLiteUser rather than SQLiteMst: Instance creates
 * one shared object on its first call, and GetDataAll selects every column of every row.
 */
namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_search_result (ユーザー検索結果).
	/// </summary>
	public class user_search_result_data
	{
		public int	UserID;
		public string	UserName;
		public int	Lv;
		public int	CardID;
		public int	CardSerial;
		public int	FriendCount;
		public int	FriendCntMax;
		public int	State;
	}

	/// <summary>
	/// Access to the user table user_search_result.
	/// </summary>
	public class user_search_result_table : SQLiteUser<user_search_result_data>
	{
		private static user_search_result_table	mInstance = null;

		public static user_search_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_search_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 26;
		}

		/// <summary>
		/// No lookup by UserID is offered; finding one user's row means scanning this array.
		/// </summary>
		public user_search_result_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
