namespace User.SQLiteModule.UserDB
{
	/// <summary>
	/// One row of user_assist_player (助っ人プレイヤー: players offered as helpers).
	/// </summary>
	public class user_assist_player_data
	{
		public int	AssistPlayerId;
		public string	UserName;
		public int	Lv;
		public int	Friend;
		public int	CardID;
		public string	LoginDt;
		public string	ActiveDt;
		public string	SetDt;
		public int	LimitHour;
	}

	/// <summary>
	/// Access to the user table user_assist_player.
	/// </summary>
	public class user_assist_player_table : SQLiteUser<user_assist_player_data>
	{
		private static user_assist_player_table	mInstance = null;

		public static user_assist_player_table Instance()
		{
			if( mInstance == null )
			{
				mInstance = new user_assist_player_table();
			}
			return mInstance;
		}

		protected override int GetTableId()
		{
			return 3;
		}

		public user_assist_player_data[] GetDataAll()
		{
			return GetSelectAll( new int[]{ GET_ALLCOLUMN } );
		}
	}
}
