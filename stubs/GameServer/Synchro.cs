// Stand-in for the game's server, synchro and evolve part: a base card fed with material cards
// (experience as the client's own preview counts it, levels by the client's level curve) and a
// card evolved into its master NextCardID with the materials of mst_card_evolution_materials.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// The user has fewer coins than the synchro or evolve costs.
		public const int ErrorCoins = 30;

		partial void AddSynchroRoutes()
		{
			routes["Deck/CharaEnhance"] = (a, form, json) => Enhance(a, form);
			routes["Deck/CharaEvolution"] = (a, form, json) => Evolve(a, form);
		}

		/// The base card fed with up to five materials (serial 0 is an empty slot). Each material gives
		/// K x A x A x 0.3 (K = 1 + 0.5 per level above 1, A by its MaterialLevelUnitExp), a quarter
		/// more of the base's attribute; the sum is taken 1, 1.5 or 2 times by the success kind rolled
		/// (synchro_success weights). The base climbs the level curve up to its MaxLevel, its stats
		/// rise evenly from the master's level-1 values to its Max values, the materials are gone and
		/// the coins taken (base rarity x 100 x level per material, halved after server version 18).
		void Enhance(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData card = Card(u, Int(form, "base[]"));
			HashSet<int> serials = new HashSet<int>(Enumerable.Range(1, 5).Select(i => Int(form, "material" + i + "[]")).Where(s => s > 0));
			JsonData[] materials = u["user_card"].Cast<JsonData>().Where(c => serials.Contains((int)c["CardSerial"]) && c != card).ToArray();
			if(card == null || materials.Length == 0 || materials.Length != serials.Count){ Fail(a, ErrorNoCard, "カードが見つかりません"); return; }
			JsonData mst = Master("mst_card", "CardID", (int)card["CardID"]);
			int lv = (int)card["Lv"], maxLv = (int)mst["MaxLevel"];
			int coins = (DataVersion > 18 ? (int)mst["Rarity"] * 100 / 2 : (int)mst["Rarity"] * 100) * lv * materials.Length;
			if(!Pay(a, u, coins)){ return; }

			int exp = materials.Sum(m => MaterialExp(m, (int)mst["AttrLeader"]));
			int pick = random.Next(master["synchro_success"].Cast<JsonData>().Sum(r => (int)r["Weight"]));
			int kind = (int)master["synchro_success"].Cast<JsonData>().First(r => (pick -= (int)r["Weight"]) < 0)["Kind"];
			exp = kind == 3 ? exp * 2 : kind == 2 ? (int)(exp * 1.5) : exp;
			exp = Math.Min((int)card["Exp"] + (lv < maxLv ? exp : 0), LevelExp(maxLv - 1));
			while(lv < maxLv && exp >= LevelExp(lv)){ lv++; }
			card["Exp"] = exp;
			card["Lv"] = lv;
			foreach(string[] stat in new[] { new[] { "Hp", "hp", "MaxHp" }, new[] { "Attackpoint", "Attackpoint", "MaxAttackpoint" }, new[] { "Recovery", "Recovery", "MaxRecovery" } })
			{
				int first = (int)mst[stat[1]];
				card[stat[0]] = first + ((int)mst[stat[2]] - first) * (lv - 1) / Math.Max(maxLv - 1, 1);
			}
			u["user_card"] = Without(u, materials);

			JsonData success = Arr();
			success.Add(Row("succesResult", kind));
			a.result["user_enhance_success"] = success;
			a.result["user_card"] = u["user_card"];
			a.result["user_data"] = u["user_data"];
		}

		/// The base card evolved into its NextCardID (the ID the client sends), a level-1 card of that
		/// ID under the same serial (so the decks keep it); the materials sent (one owned card for each
		/// material of mst_card_evolution_materials) are gone and the coins taken: ((rarity + 1) x
		/// LevelCorrection x 10) squared, as the evolve screen shows them.
		void Evolve(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData card = Card(u, Int(form, "my_base[]"));
			JsonData mst = card == null ? null : Master("mst_card", "CardID", (int)card["CardID"]);
			if(mst == null || (int)mst["NextCardID"] == 0 || (int)mst["NextCardID"] != Int(form, "evolution_id")){ Fail(a, ErrorNoCard, "カードが見つかりません"); return; }
			JsonData[] materials = Enumerable.Range(1, 5).Select(i => Card(u, Int(form, "material" + i + "[]"))).Where(c => c != null && c != card).Distinct().ToArray();
			IEnumerable<int> needed = master["mst_card_evolution_materials"].Cast<JsonData>()
				.Where(r => (int)r["BaseCardID"] == (int)card["CardID"]).Select(r => (int)r["MaterialsCardID"]).OrderBy(id => id);
			if(!needed.SequenceEqual(materials.Select(c => (int)c["CardID"]).OrderBy(id => id))){ Fail(a, ErrorNoCard, "進化素材カードが足りません"); return; }
			int price = ((int)mst["Rarity"] + 1) * (int)mst["LevelCorrection"] * 10;
			if(!Pay(a, u, price * price)){ return; }

			JsonData next = Master("mst_card", "CardID", (int)mst["NextCardID"]);
			card["CardID"] = next["CardID"];
			card["Lv"] = 1;
			card["Exp"] = 0;
			card["Hp"] = next["hp"];
			card["Attackpoint"] = next["Attackpoint"];
			card["Recovery"] = next["Recovery"];
			u["user_card"] = Without(u, materials);
			JsonData newCards = Arr();
			Collect(u, card, newCards);
			u["user_card_new_result"] = newCards;

			a.result["user_card"] = u["user_card"];
			a.result["user_card_new_result"] = newCards;
			a.result["user_card_collection"] = u["user_card_collection"];
			a.result["user_data"] = u["user_data"];
		}

		/// The experience a material card gives a base of the given attribute, as the client's card
		/// list counts it (GameDocument PlayerDeck_Update, MyCard_getMaterialExp).
		int MaterialExp(JsonData card, int baseAttr)
		{
			JsonData mst = Master("mst_card", "CardID", (int)card["CardID"]);
			int unit = (int)mst["MaterialLevelUnitExp"];
			float k = 1.0f + (Math.Max((int)card["Lv"], 1) - 1) * 0.5f;
			float[] a = { 0f, 20f, 45f, 100f, 224f, 1000f };
			float e = unit >= 1 && unit <= 5 ? k * a[unit] * a[unit] * 0.3f : unit == 6 ? 3000 : unit == 7 ? 30000 : unit == 8 ? 300000 : unit == 0 ? 2000000 : 0;
			return (int)((int)e * ((int)mst["AttrLeader"] == baseAttr ? 1.25f : 1.0f));
		}

		/// The total experience a card needs to leave the level, on the client's curve
		/// (GameDocument.getCardNeedExp).
		static int LevelExp(int lv)
		{
			double exp = 20 * Math.Pow(lv * 100.0 / 98.0, 2.57) * 100000 / Math.Pow(100, 2.57);
			return ((int)(exp * 10) + 5) / 10;
		}

		/// The coins taken from the user, or a refusal when it has fewer.
		static bool Pay(Answer a, JsonData u, int coins)
		{
			JsonData data = u["user_data"];
			if((int)data["CoinCnt"] < coins){ Fail(a, ErrorCoins, "ゴールドが不足しています"); return false; }
			data["CoinCnt"] = (int)data["CoinCnt"] - coins;
			return true;
		}

		static JsonData Card(JsonData u, int serial)
		{
			return u["user_card"].Cast<JsonData>().FirstOrDefault(c => (int)c["CardSerial"] == serial);
		}

		/// The user's cards but the given ones.
		static JsonData Without(JsonData u, JsonData[] gone)
		{
			JsonData kept = Arr();
			foreach(JsonData c in u["user_card"]){ if(!gone.Contains(c)){ kept.Add(c); } }
			return kept;
		}
	}
}
