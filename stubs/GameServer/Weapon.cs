// Stand-in for the game's server: the weapon equip. The deck's weapon screen sends the weapon the
// player chose (one of the user's weapon collection) or -1 for none; it is kept as the user's
// WeaponID (0 is none), which the next quest battle's weapon skill is read from.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// Error number of the weapon equip: a weapon the user does not own.
		public const int ErrorNoWeapon = 173;

		partial void AddWeaponRoutes()
		{
			routes["Deck/WeaponSetting"] = (a, form, json) => WeaponSetting(a, form);
		}

		void WeaponSetting(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			int weaponId = Int(form, "weapon_id");
			if(weaponId != -1 && !(u.Keys.Contains("user_weapon_collection") && u["user_weapon_collection"].Cast<JsonData>().Any(w => (int)w["WeaponID"] == weaponId)))
			{
				Fail(a, ErrorNoWeapon, "この武器は持っていません");
				return;
			}
			u["user_data"]["WeaponID"] = weaponId == -1 ? 0 : weaponId;
			a.result["user_data"] = u["user_data"];
		}
	}
}
