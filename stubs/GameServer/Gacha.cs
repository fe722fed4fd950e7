// Stand-in for the game's server: the gacha draws (Gatya/GatyaDrow), and the event-gacha text and
// images the client fetches from the gacha asset host (text from the master data set, images as a
// blank placeholder PNG).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// The host the client fetches event-gacha files from (GameDocument_sv IMAGE_URL).
		public const string GachaAssetHost = "gacha-assets.example";
		/// Error number of a draw the user cannot pay for.
		public const int ErrorGachaPrice = 180;

		partial void AddGachaRoutes()
		{
			routes["Gatya/GatyaDrow"] = (a, form, json) => GachaDraw(a, form);
		}

		/// One draw as the client sends it (SceneGacha.GACHA_ID_*): 1 normal (free while FreeGacha
		/// is 1) and 3 normal x10, both for friend points; 2 limited, 7 limited x10, an event's
		/// GachaID and 1000 + GachaID for its x10, all for core. The price is the gacha's
		/// mst_gacha Price (ten times it for the limited and event x10); an event's single draw
		/// numbered 0 (the device's first) is free. Cards are picked by weight from the gacha's pool.
		void GachaDraw(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData data = u["user_data"];
			int drawId = Int(form, "gacha_id");
			int gachaId = drawId > 1000 ? drawId - 1000 : drawId == 3 ? 1 : drawId == 7 ? 2 : drawId;
			bool ten = drawId == 3 || drawId == 7 || drawId > 1000;
			string pay = gachaId == 1 ? "Fp" : "CoreCnt";
			JsonData[] pool = master["gacha_pools"].Cast<JsonData>().Where(r => (int)r["GachaID"] == gachaId).ToArray();
			JsonData gacha = master["mst_gacha"].Cast<JsonData>().FirstOrDefault(r => (int)r["GachaID"] == (drawId == 3 ? 3 : gachaId));
			if(pool.Length == 0 || gacha == null){ Fail(a, ErrorGachaPrice, "このガチャは引けません"); return; }

			bool free = drawId == 1 ? (int)data["FreeGacha"] == 1 : gachaId > 4 && !ten && Int(form, "count") == 0;
			int price = free ? 0 : (int)gacha["Price"] * (ten && drawId != 3 ? 10 : 1);
			if((int)data[pay] < price){ Fail(a, ErrorGachaPrice, pay == "Fp" ? "フレンドポイントが足りません" : "コアが足りません"); return; }
			data[pay] = (int)data[pay] - price;
			if(drawId == 1){ data["FreeGacha"] = 0; }

			JsonData drawn = Arr(), newCards = Arr();
			int total = pool.Sum(r => (int)r["Weight"]);
			for(int i = 0; i < (ten ? 10 : 1); i++)
			{
				int pick = random.Next(total);
				JsonData row = pool.First(r => (pick -= (int)r["Weight"]) < 0);
				JsonData card = NewCard(u, (int)row["CardID"]);
				drawn.Add(Row("cardSerial", (int)card["CardSerial"]));
				Collect(u, card, newCards);
			}
			u["user_card_new_result"] = newCards;

			a.result["user_gacha_result"] = drawn;
			a.result["user_card_new_result"] = newCards;
			a.result["user_card"] = u["user_card"];
			a.result["user_card_collection"] = u["user_card_collection"];
			a.result["user_data"] = data;
		}

		/// An event gacha's file on the gacha asset host: gacha_ID.txt (its text lines, comma
		/// separated), gacha_banner_ID.png and gacha_Egacha_ID.png (a blank placeholder); null for
		/// anything else.
		public byte[] GachaAsset(string file)
		{
			Match m = Regex.Match(file, @"^gacha_(?:(banner|Egacha)_)?(\d+)\.(txt|png)$");
			if(!m.Success || m.Groups[1].Success != (m.Groups[3].Value == "png")){ return null; }
			JsonData gacha = master["event_gachas"].Cast<JsonData>().FirstOrDefault(r => (int)r["GachaID"] == int.Parse(m.Groups[2].Value));
			if(gacha == null){ return null; }
			if(m.Groups[3].Value == "png"){ return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "placeholder.png")); }
			return Encoding.UTF8.GetBytes(string.Join(",", gacha["Lines"].Cast<JsonData>().Select(l => (string)l)));
		}
	}
}
