namespace WelteNix
{
	/// <summary>
	/// Shop item types, as GameDocument.ShopItem_GetType returns them.
	/// </summary>
	public enum shopType
	{
		ONETIME = 1,	// a consumable purchase (core); the shop screens list type 1 only
	}
}
