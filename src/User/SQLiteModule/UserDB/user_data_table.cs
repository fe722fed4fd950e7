using WelteNix;

namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_data (ユーザー情報: the user's own row).
	/// </summary>
	public class user_data_data
	{
		public int	UserID;
		public string	UserName;
		public int	Lv;
		public int	Exp;
		public int	Stamina;
		public int	StaminaMax;
		public string	StaminaDt;
		public string	LoginDt;
		public int	CardCntMax;
		public int	CoreCnt;
		public int	CoinCnt;
		public int	Cost;
		public int	Fp;
		public int	FreeGacha;
		public int	ActiveDeckID;
		public int	FriendCntMax;
		public int	WeaponID;
		public int	InitEvaNo;
		public int	TutorialClear;
		public int	TutorialNum;
	}

	/// <summary>
	/// Access to the user table user_data.
	/// </summary>
	public class user_data_table : SQLiteUser<user_data_data>
	{
		private const int	COLUMN_USER_ID = 0;

		private static user_data_table	mInstance = null;

		public static user_data_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_data_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 7;
		}

		// 主キー検索: null when no row has the key
		public user_data_data FindFromPrimaryKey( int userID )
		{
			user_data_data[] data = GetSelectWhere( new int[]{ GET_ALLCOLUMN }, new int[]{ COLUMN_USER_ID }, new object[]{ userID }, GmSQLiteDatabase.WHERE_TYPE.AND );
			if( data == null || data.Length <= 0 )
			{
				return null;
			}
			return data[0];
		}
	}
}
