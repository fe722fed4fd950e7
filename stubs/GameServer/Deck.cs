// Stand-in for the game's server, deck part: the six decks and the active deck the formation
// saves, the favourite lock of a card, and the sale of cards for their master sale price.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		partial void AddDeckRoutes()
		{
			routes["Deck/DeckMake"] = (a, form, json) => DeckMake(a, json);
			routes["Deck/CardLock"] = (a, form, json) => CardBookmark(a, form, 1);
			routes["Deck/CardUnLock"] = (a, form, json) => CardBookmark(a, form, 0);
			routes["Deck/CardSale"] = (a, form, json) => CardSale(a, form);
		}

		/// The decks as the client sends them (matched by DeckNum) and the deck now active.
		void DeckMake(Answer a, JsonData json)
		{
			JsonData u = User((int)json["user_id"]);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			foreach(JsonData sent in json["user_deck"])
			{
				JsonData deck = u["user_deck"].Cast<JsonData>().FirstOrDefault(d => (int)d["DeckNum"] == (int)sent["DeckNum"]);
				if(deck == null){ continue; }
				for(int slot = 1; slot <= 5; slot++){ deck["Card" + slot + "Num"] = (int)sent["Card" + slot + "Num"]; }
			}
			u["user_data"]["ActiveDeckID"] = (int)json["active_deck"];
			a.result["user_deck"] = u["user_deck"];
			a.result["user_data"] = u["user_data"];
		}

		/// A card marked favourite (1) or not (0); the client rebuilds its card list from the answer.
		void CardBookmark(Answer a, Dictionary<string, string> form, int bookmark)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData card = u["user_card"].Cast<JsonData>().FirstOrDefault(c => (int)c["CardSerial"] == Int(form, "serial"));
			if(card != null){ card["Bookmark"] = bookmark; }
			a.result["user_card"] = u["user_card"];
		}

		/// Up to ten cards sold (serial 0 is an empty slot): each leaves the user and adds its sale
		/// price to the coins.
		void CardSale(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			HashSet<int> sold = new HashSet<int>(Enumerable.Range(1, 10).Select(i => Int(form, "serial" + i)).Where(s => s > 0));
			JsonData kept = Arr();
			int coins = 0;
			foreach(JsonData card in u["user_card"])
			{
				if(sold.Contains((int)card["CardSerial"])){ coins += (int)Master("mst_card", "CardID", (int)card["CardID"])["SalePrice"]; }
				else { kept.Add(card); }
			}
			u["user_card"] = kept;
			u["user_data"]["CoinCnt"] = (int)u["user_data"]["CoinCnt"] + coins;
			a.result["user_card"] = kept;
			a.result["user_data"] = u["user_data"];
		}
	}
}
