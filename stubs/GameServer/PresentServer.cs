// Stand-in for the present server (CONNECT_URL of SceneFriendPresent, another host, outside this
// project): bonus codes and friend codes that grant core. The client posts a form with `proc`,
// `app_code` and `pw`; each answer is `key=value` lines. A code is checked first (an answer with a
// present_code), then taken with update_present, which grants it once. Its state (its users by
// access token, the grants it made) lies under state["present_server"], apart from the game's.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		public const string PresentHost = "present-server.example";
		const string PresentApp = "PZB", PresentPassword = "YOUR_PASSWORD";

		/// The bonus codes this server knows, with the core each grants; entering a friend's code
		/// grants FriendCodeCore to the one who entered it and, later, to the friend.
		static readonly Dictionary<string, int> BonusCodes = new Dictionary<string, int> { { "EVAPZB2013", 5 }, { "PZBSTART", 3 } };
		const int FriendCodeCore = 2;

		/// The answer to one post of the client.
		public string Present(Dictionary<string, string> form)
		{
			lock(state)
			{
				string answer = PresentAnswer(key => form.ContainsKey(key) ? form[key] : "");
				Save();
				return answer;
			}
		}

		string PresentAnswer(System.Func<string, string> field)
		{
			if(field("app_code") != PresentApp || field("pw") != PresentPassword){ return "status=NG"; }
			if(!state.Keys.Contains("present_server"))
			{
				JsonData created = Obj();
				created["users"] = Obj();
				created["grants"] = Obj();
				created["next"] = 1;
				state["present_server"] = created;
			}
			JsonData ps = state["present_server"];
			int next = (int)ps["next"];
			if(field("proc") == "create_user")
			{
				ps["next"] = next + 1;
				JsonData created = Obj();
				created["code"] = PresentApp + field("user_id");
				created["friends_code"] = "";
				created["introduced"] = 0;
				created["paid"] = 0;
				created["used"] = Arr();
				string newToken = "token" + next;
				ps["users"][newToken] = created;
				return "status=OK\naccess_token=" + newToken;
			}
			string token = field("access_token");
			if(!ps["users"].Keys.Contains(token)){ return "status=NG"; }
			JsonData user = ps["users"][token];
			switch(field("proc"))
			{
			case "remuneration_check":
				return (int)user["introduced"] > (int)user["paid"] ? Grant(ps, token, "introduced", FriendCodeCore) : "status=NG";
			case "inp_check_present_code":
				string code = field("inp_code");
				bool known = BonusCodes.ContainsKey(code) && !user["used"].Cast<JsonData>().Any(c => (string)c == code);
				return known ? Grant(ps, token, code, BonusCodes[code]) : "status=NG";
			case "inp_check_present_friends":
				if((string)user["friends_code"] != ""){ return "status=NG\nfriends_status=OK"; }
				string friendsCode = field("friends_code");
				bool friend = ps["users"].Keys.Any(k => k != token && (string)ps["users"][k]["code"] == friendsCode);
				return friend ? Grant(ps, token, friendsCode, FriendCodeCore) + "\nfriends_status=OK" : "status=NG\nfriends_status=NG";
			case "update_present":
				return TakeGrant(ps, token, user, field("present_code"));
			}
			return "status=NG";
		}

		/// A present made ready for the user: what it is (a bonus code, a friend's code or the
		/// reward for having been named) and the core it grants once taken.
		static string Grant(JsonData ps, string token, string what, int core)
		{
			int next = (int)ps["next"];
			ps["next"] = next + 1;
			JsonData g = Obj();
			g["token"] = token;
			g["what"] = what;
			g["item_cnt"] = core;
			string presentCode = "P" + next;
			ps["grants"][presentCode] = g;
			return "status=OK\npresent_code=" + presentCode + "\nitem_no=core\nitem_cnt=" + core;
		}

		static string TakeGrant(JsonData ps, string token, JsonData user, string presentCode)
		{
			if(!ps["grants"].Keys.Contains(presentCode) || (string)ps["grants"][presentCode]["token"] != token){ return "status=NG"; }
			JsonData g = ps["grants"][presentCode];
			string what = (string)g["what"];
			if(what == "introduced"){ user["paid"] = (int)user["paid"] + 1; }
			else if(BonusCodes.ContainsKey(what)){ user["used"].Add(what); }
			else
			{
				user["friends_code"] = what;
				JsonData friend = ps["users"].Keys.Select(k => ps["users"][k]).First(u => (string)u["code"] == what);
				friend["introduced"] = (int)friend["introduced"] + 1;
			}
			JsonData rest = Obj();
			foreach(string k in ps["grants"].Keys.Where(k => k != presentCode).ToList()){ rest[k] = ps["grants"][k]; }
			ps["grants"] = rest;
			return "status=OK\nitem_no=core\nitem_cnt=" + g["item_cnt"];
		}
	}
}
