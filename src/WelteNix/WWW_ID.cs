namespace WelteNix
{
	/// <summary>
	/// Request numbers of the purchase sends; the same numbers as IabService.VERIFY_WWW_NO and
	/// IabService.CONSUME_WWW_NO, so GmSceneStart sees the replies to IabService's requests.
	/// </summary>
	public enum WWW_ID
	{
		WWW_BUY_SHOP_ITEM		= 16777217,
		WWW_CONSUME_SHOP_ITEM	= 16777218,
	}
}
