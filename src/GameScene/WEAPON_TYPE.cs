namespace GameScene
{
	/// <summary>
	/// Weapon types, as GameDocument.Weapon_isType returns them (2, random, when unknown).
	/// </summary>
	public static class WEAPON_TYPE
	{
		/// <summary>
		/// A weapon whose image has a per-player variant; WeaponIconUI tests the same type as 1.
		/// </summary>
		public const int ITEM = 1;
	}
}
