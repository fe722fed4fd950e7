namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_android_purchase_verifai_result (購入検証結果: the single row of the last verify response).
	/// </summary>
	public class user_android_purchase_verifai_result_data
	{
		public int	verifai;
	}

	/// <summary>
	/// Access to the user table user_android_purchase_verifai_result.
	/// </summary>
	public class user_android_purchase_verifai_result_table : SQLiteUser<user_android_purchase_verifai_result_data>
	{
		private static user_android_purchase_verifai_result_table	mInstance = null;

		public static user_android_purchase_verifai_result_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_android_purchase_verifai_result_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 0;
		}

		// The table holds one row: null when it is empty
		public user_android_purchase_verifai_result_data FindFromPrimaryKey()
		{
			user_android_purchase_verifai_result_data[] data = GetSelectLine( new int[]{ GET_ALLCOLUMN }, 1, 0 );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
