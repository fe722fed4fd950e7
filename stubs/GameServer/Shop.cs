// Stand-in for the game's server: the shop's requests. Stamina recovery and the card box and friend
// slot expansions each spend the core of the master data's shop_expansion rule and raise the value
// (stamina to its maximum, the slots by their step up to their cap); a weapon of the weapon shop
// (mst_shop_weapon) is bought with its price in core and joins the user's weapon collection. Core
// itself is never sold here: the client's purchase stops at the store's set-up.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// Error numbers of the shop: too little core, a value already at its limit, no such product.
		public const int ErrorShortOfCore = 170, ErrorShopLimit = 171, ErrorNoProduct = 172;

		partial void AddShopRoutes()
		{
			JsonData rule = master["shop_expansion"];
			int cost = (int)rule["CoreCost"];
			routes["Shop/StaminaRecovery"] = (a, form, json) => SpendCore(a, form, cost, (u, data) =>
			{
				if((int)data["Stamina"] >= (int)data["StaminaMax"]){ return false; }
				data["Stamina"] = data["StaminaMax"];
				data["StaminaDt"] = Now();
				return true;
			});
			routes["Shop/CardMaxExpansion"] = (a, form, json) => SpendCore(a, form, cost, (u, data) => Raise(data, "CardCntMax", (int)rule["CardCntStep"], (int)rule["CardCntCap"]));
			routes["Shop/FriendMaxExpansion"] = (a, form, json) => SpendCore(a, form, cost, (u, data) => Raise(data, "FriendCntMax", (int)rule["FriendCntStep"], (int)rule["FriendCntCap"]));
			routes["Shop/GetWeapon"] = (a, form, json) => BuyWeapon(a, form);
		}

		/// Takes the core from the user when the change can be made (change answers false when the
		/// value is already at its limit); the user's data goes back.
		void SpendCore(Answer a, Dictionary<string, string> form, int core, Func<JsonData, JsonData, bool> change)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData data = u["user_data"];
			if((int)data["CoreCnt"] < core){ Fail(a, ErrorShortOfCore, "コアが足りません"); return; }
			if(!change(u, data)){ Fail(a, ErrorShopLimit, "これ以上は購入できません"); return; }
			data["CoreCnt"] = (int)data["CoreCnt"] - core;
			a.result["user_data"] = data;
		}

		static bool Raise(JsonData data, string key, int step, int cap)
		{
			if((int)data[key] >= cap){ return false; }
			data[key] = Math.Min((int)data[key] + step, cap);
			return true;
		}

		/// A weapon of the weapon shop, bought once for its price in core.
		void BuyWeapon(Answer a, Dictionary<string, string> form)
		{
			int productId = Int(form, "product_id");
			JsonData product = master["mst_shop_weapon"].Cast<JsonData>().FirstOrDefault(p => (int)p["ProductID"] == productId);
			if(product == null){ Fail(a, ErrorNoProduct, "この商品はありません"); return; }
			int weaponId = (int)product["WeaponID"];
			SpendCore(a, form, (int)product["Price"], (u, data) =>
			{
				if(!u.Keys.Contains("user_weapon_collection")){ u["user_weapon_collection"] = Arr(); }
				if(u["user_weapon_collection"].Cast<JsonData>().Any(w => (int)w["WeaponID"] == weaponId)){ return false; }
				u["user_weapon_collection"].Add(Row("WeaponID", weaponId));
				a.result["user_weapon_collection"] = u["user_weapon_collection"];
				return true;
			});
		}
	}
}
