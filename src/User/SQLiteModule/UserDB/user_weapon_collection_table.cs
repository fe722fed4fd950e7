namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_weapon_collection (所持武器).
	/// </summary>
	public class user_weapon_collection_data
	{
		public int	WeaponID;
	}

	/// <summary>
	/// Access to the user table user_weapon_collection.
	/// </summary>
	public class user_weapon_collection_table : SQLiteUser<user_weapon_collection_data>
	{
		private static user_weapon_collection_table	mInstance = null;

		public static user_weapon_collection_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_weapon_collection_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 29;
		}

		public user_weapon_collection_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
