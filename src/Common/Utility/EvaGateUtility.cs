namespace Common.Utility
{
	/// <summary>
	/// Identifiers handed to the ad banners.
	/// </summary>
	public static class EvaGateUtility
	{
		/// <summary>
		/// Returns the customer id the private and collaboration banners are given for the
		/// player: the player's custom id (GmDefine.USER_CUSTOM_ID) as it is.
		/// </summary>
		public static string getCustomerId(string userCustomId)
		{
			return userCustomId;
		}
	}
}
