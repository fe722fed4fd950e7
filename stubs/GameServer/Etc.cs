// Stand-in for the game's server, the other menu and the developer screens: the device change
// (another user's data moved onto this device's account) and the card level editor.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// The transfer code and ID typed on the device change screen belong to no other user; the
		/// serial of the card level editor is no card of the user.
		public const int ErrorDeviceCode = 20, ErrorNoCard = 21;

		partial void AddEtcRoutes()
		{
			routes["Etc/ChangeDeviceInput"] = (a, form, json) => ChangeDevice(a, form);
			routes["Debug/SetCardLevel"] = (a, form, json) => SetCardLevel(a, form);
		}

		/// The user whose transfer code (secret) and ID (custom id) were typed gives its game data
		/// to this device's account, which keeps its own ids; the old account is gone.
		void ChangeDevice(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			string code = form.ContainsKey("code") ? form["code"] : "";
			string from = state["users"].Keys.FirstOrDefault(k => k != id.ToString()
				&& (string)state["users"][k]["secretId"] == code && (int)state["users"][k]["customId"] == Int(form, "id"));
			if(from == null){ Fail(a, ErrorDeviceCode, "引き継ぎコードまたはIDが正しくありません"); return; }

			JsonData old = state["users"][from];
			foreach(string table in old.Keys.Where(k => k != "customId" && k != "secretId").ToList()){ u[table] = old[table]; }
			u["user_data"]["UserID"] = id;
			foreach(JsonData deck in u["user_deck"]){ deck["UserID"] = id; }
			foreach(string other in state["users"].Keys.ToList())
			{
				JsonData friends = state["users"][other];
				if(!friends.Keys.Contains("user_friend")){ continue; }
				foreach(JsonData f in friends["user_friend"]){ if((int)f["FriendUserID"] == int.Parse(from)){ f["FriendUserID"] = id; } }
			}
			((IDictionary)state["users"]).Remove(from);
			a.result["user_data"] = u["user_data"];
		}

		/// The developer screen's card level: the level typed for one of the user's cards.
		void SetCardLevel(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData card = u["user_card"].Cast<JsonData>().FirstOrDefault(c => (int)c["CardSerial"] == Int(form, "serial"));
			if(card == null){ Fail(a, ErrorNoCard, "カードが見つかりません"); return; }
			card["Lv"] = Int(form, "level");
			a.result["user_data"] = u["user_data"];
			a.result["user_master"] = Master(id);
			a.result["user_card"] = u["user_card"];
		}
	}
}
