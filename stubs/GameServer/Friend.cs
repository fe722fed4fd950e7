// Stand-in for the game's server: friends (search, request, approval, removal), friend mail and the
// mail box (read, bookmark, delete), presents (an item or a card), and the core that the bonus
// codes of the present server grant. A request or a mail lies in the receiving user's user_mail,
// a present in its user_present; the two share one serial count (state["next_mail_serial"]).
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// Error numbers of the friend requests (shown in the client's error popup).
		public const int ErrorNoMail = 20, ErrorFriendsFull = 21, ErrorNotFriend = 22;

		/// user_friend.State of two users who are friends (0 and 1 are requests the client skips).
		const int FriendState = 2;

		partial void AddFriendRoutes()
		{
			routes["Friend/GetFriend"] = (a, form, json) => WithUser(a, form, u => Friends(a, u));
			routes["Friend/FriendSearch"] = (a, form, json) => FriendSearch(a, form);
			routes["Friend/FriendRequest"] = (a, form, json) => WithUser(a, form, u => FriendRequest(a, u, Int(form, "friend_id")));
			routes["Friend/FriendRemove"] = (a, form, json) => WithUser(a, form, u => FriendRemove(a, u, Int(form, "friend_id")));
			routes["Friend/FriendSendMail"] = (a, form, json) => WithUser(a, form, u => SendMail(a, u, Int(form, "to_id"), form.ContainsKey("message") ? form["message"] : ""));
			routes["Friend/FriendAddCore"] = (a, form, json) => WithUser(a, form, u =>
			{
				u["user_data"]["CoreCnt"] = (int)u["user_data"]["CoreCnt"] + Int(form, "count");
				a.result["user_data"] = u["user_data"];
			});
			routes["Mail/GetMail"] = (a, form, json) => WithUser(a, form, u => MailBox(a, u));
			routes["Mail/MailReadFriend"] = (a, form, json) => WithMail(a, form, (u, m) => m["MailRead"] = 1);
			routes["Mail/MailLockFriend"] = (a, form, json) => WithMail(a, form, (u, m) => m["Bookmark"] = 1);
			routes["Mail/MailUnLockFriend"] = (a, form, json) => WithMail(a, form, (u, m) => m["Bookmark"] = 0);
			routes["Mail/MailDeleteFriend"] = (a, form, json) => WithMail(a, form, (u, m) => DropMail(u, m));
			routes["Mail/FrinedDenial"] = (a, form, json) => WithMail(a, form, (u, m) => DropMail(u, m));
			routes["Mail/FrinedApproval"] = (a, form, json) => WithMail(a, form, (u, m) => Approve(a, u, m));
			routes["Mail/ReadPresent"] = (a, form, json) => WithPresent(a, form, (u, p) =>
			{
				string column = (string)master["present_items"][((int)p["ItemType"]).ToString()];
				u["user_data"][column] = (int)u["user_data"][column] + (int)p["ItemCount"];
			});
			routes["Mail/ReadPresentGacha"] = (a, form, json) => WithPresent(a, form, (u, p) => PresentCard(a, u, (int)p["CardID"]));
		}

		/// Runs a request of the user named by the form's user_id (refused when there is none).
		void WithUser(Answer a, Dictionary<string, string> form, System.Action<JsonData> handle)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			handle(u);
		}

		/// Changes one mail of the user's box (by the form's serial), then sends the box back.
		void WithMail(Answer a, Dictionary<string, string> form, System.Action<JsonData, JsonData> change)
		{
			WithUser(a, form, u =>
			{
				JsonData mail = Rows(u, "user_mail").Cast<JsonData>().FirstOrDefault(m => (int)m["MailSerial"] == Int(form, "serial"));
				if(mail == null){ Fail(a, ErrorNoMail, "メールが見つかりません"); return; }
				change(u, mail);
				if(a.errorNo == 0){ MailBox(a, u); }
			});
		}

		/// Takes one present not yet taken (by the form's serial): it is given and marked read.
		void WithPresent(Answer a, Dictionary<string, string> form, System.Action<JsonData, JsonData> give)
		{
			WithUser(a, form, u =>
			{
				JsonData present = Rows(u, "user_present").Cast<JsonData>().FirstOrDefault(p => (int)p["PresentSerial"] == Int(form, "serial") && (int)p["MailRead"] == 0);
				if(present == null){ Fail(a, ErrorNoMail, "プレゼントが見つかりません"); return; }
				give(u, present);
				present["MailRead"] = 1;
				MailBox(a, u);
				a.result["user_card"] = u["user_card"];
				a.result["user_card_collection"] = u["user_card_collection"];
			});
		}

		/// The user's friends (each with its current level, name and leader card) and the leader cards.
		void Friends(Answer a, JsonData u)
		{
			JsonData cards = Arr();
			foreach(JsonData f in Rows(u, "user_friend"))
			{
				JsonData other = User((int)f["FriendUserID"]);
				if(other == null){ continue; }
				JsonData leader = Leader(other);
				f["Lv"] = other["user_data"]["Lv"];
				f["UserName"] = other["user_data"]["UserName"];
				f["LeaderCardSerial"] = leader["CardSerial"];
				f["LeaderCardId"] = leader["CardID"];
				JsonData card = Row("CardSerial", (int)leader["CardSerial"]);
				foreach(string key in new[] { "Lv", "Exp", "Hp", "Attackpoint", "Recovery" }){ card[key] = leader[key]; }
				cards.Add(card);
			}
			a.result["user_friend"] = u["user_friend"];
			a.result["user_friend_card"] = cards;
		}

		/// The mail box: mails, presents, the profile of each sender (the operator, 0, included),
		/// the user's data and friends.
		void MailBox(Answer a, JsonData u)
		{
			JsonData profiles = Arr();
			IEnumerable<int> senders = Rows(u, "user_mail").Cast<JsonData>().Concat(Rows(u, "user_present").Cast<JsonData>()).Select(m => (int)m["SendID"]).Distinct();
			foreach(int sender in senders)
			{
				JsonData other = User(sender);
				JsonData p = Row("MailUserID", sender);
				p["UserName"] = other == null ? "運営" : other["user_data"]["UserName"];
				p["Lv"] = other == null ? 0 : (int)other["user_data"]["Lv"];
				p["LeaderCardId"] = other == null ? 0 : (int)Leader(other)["CardID"];
				p["LeaderCardLv"] = other == null ? 0 : (int)Leader(other)["Lv"];
				profiles.Add(p);
			}
			a.result["user_mail"] = u["user_mail"];
			a.result["user_present"] = u["user_present"];
			a.result["user_mail_user_profile"] = profiles;
			a.result["user_data"] = u["user_data"];
			Friends(a, u);
		}

		/// The user whose ID (the one users show each other) was typed.
		void FriendSearch(Answer a, Dictionary<string, string> form)
		{
			WithUser(a, form, u =>
			{
				JsonData other = UserByCustomId(Int(form, "friend_id"));
				if(other == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
				JsonData leader = Leader(other);
				JsonData r = Row("UserID", (int)other["user_data"]["UserID"]);
				r["UserName"] = other["user_data"]["UserName"];
				r["Lv"] = other["user_data"]["Lv"];
				r["CardID"] = leader["CardID"];
				r["CardSerial"] = leader["CardSerial"];
				r["FriendCount"] = Rows(other, "user_friend").Count;
				r["FriendCntMax"] = other["user_data"]["FriendCntMax"];
				r["State"] = IsFriend(u, (int)r["UserID"]) ? FriendState : 0;
				a.result["user_search_result"] = Arr();
				a.result["user_search_result"].Add(r);
			});
		}

		/// A friend request mail (Type 0) to the other user, named by the ID typed in the search
		/// or by its user ID (the helper of a quest); none when they are friends or one is waiting.
		void FriendRequest(Answer a, JsonData u, int friendId)
		{
			JsonData other = UserByCustomId(friendId) ?? User(friendId);
			if(other == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			int from = (int)u["user_data"]["UserID"];
			bool waiting = Rows(other, "user_mail").Cast<JsonData>().Any(m => (int)m["Type"] == 0 && (int)m["SendID"] == from);
			if(!waiting && !IsFriend(u, (int)other["user_data"]["UserID"]))
			{
				AddMail(other, from, 0, "フレンド申請", u["user_data"]["UserName"] + "さんからフレンド申請が届きました");
			}
			a.result["user_data"] = u["user_data"];
		}

		/// Both users become friends (each within its FriendCntMax); the request mail goes.
		void Approve(Answer a, JsonData u, JsonData mail)
		{
			JsonData other = User((int)mail["SendID"]);
			if((int)mail["Type"] != 0 || other == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			if(!IsFriend(u, (int)other["user_data"]["UserID"]))
			{
				if(Rows(u, "user_friend").Count >= (int)u["user_data"]["FriendCntMax"] || Rows(other, "user_friend").Count >= (int)other["user_data"]["FriendCntMax"])
				{
					Fail(a, ErrorFriendsFull, "フレンド数が上限に達しています");
					return;
				}
				Rows(u, "user_friend").Add(FriendRow(other));
				Rows(other, "user_friend").Add(FriendRow(u));
			}
			DropMail(u, mail);
		}

		/// The friendship ends on both sides.
		void FriendRemove(Answer a, JsonData u, int friendId)
		{
			JsonData other = User(friendId);
			int id = (int)u["user_data"]["UserID"];
			u["user_friend"] = Arr(Rows(u, "user_friend").Cast<JsonData>().Where(f => (int)f["FriendUserID"] != friendId));
			if(other != null){ other["user_friend"] = Arr(Rows(other, "user_friend").Cast<JsonData>().Where(f => (int)f["FriendUserID"] != id)); }
			Friends(a, u);
		}

		/// A friend mail (Type 1) in a friend's box.
		void SendMail(Answer a, JsonData u, int toId, string message)
		{
			JsonData other = User(toId);
			if(other == null || !IsFriend(u, toId)){ Fail(a, ErrorNotFriend, "フレンドではありません"); return; }
			a.result["MailSerial"] = AddMail(other, (int)u["user_data"]["UserID"], 1, (string)u["user_data"]["UserName"], message);
		}

		/// A card present: the card is made and shown as a draw's result.
		void PresentCard(Answer a, JsonData u, int cardId)
		{
			JsonData card = NewCard(u, cardId);
			int serial = (int)card["CardSerial"];
			Collect(u, card, Arr());
			a.result["user_gacha_result"] = Arr();
			a.result["user_gacha_result"].Add(Row("cardSerial", serial));
			JsonData fresh = Row("CardSerial", serial);
			fresh["CardID"] = cardId;
			a.result["user_card_new_result"] = Arr();
			a.result["user_card_new_result"].Add(fresh);
		}

		int AddMail(JsonData to, int from, int type, string title, string message)
		{
			JsonData m = Row("MailSerial", NextMailSerial());
			m["SendID"] = from;
			m["Type"] = type;
			m["Title"] = title;
			m["Heading"] = type == 0 ? title : message;
			m["Message"] = message;
			m["MailRead"] = 0;
			m["Bookmark"] = 0;
			Rows(to, "user_mail").Add(m);
			return (int)m["MailSerial"];
		}

		int NextMailSerial()
		{
			int serial = state.Keys.Contains("next_mail_serial") ? (int)state["next_mail_serial"] : 1;
			state["next_mail_serial"] = serial + 1;
			return serial;
		}

		static void DropMail(JsonData u, JsonData mail)
		{
			u["user_mail"] = Arr(Rows(u, "user_mail").Cast<JsonData>().Where(m => (int)m["MailSerial"] != (int)mail["MailSerial"]));
		}

		JsonData FriendRow(JsonData other)
		{
			JsonData leader = Leader(other);
			JsonData f = Row("FriendUserID", (int)other["user_data"]["UserID"]);
			f["Lv"] = other["user_data"]["Lv"];
			f["UserName"] = other["user_data"]["UserName"];
			f["LeaderCardSerial"] = leader["CardSerial"];
			f["LeaderCardId"] = leader["CardID"];
			f["State"] = FriendState;
			return f;
		}

		static bool IsFriend(JsonData u, int id)
		{
			return Rows(u, "user_friend").Cast<JsonData>().Any(f => (int)f["FriendUserID"] == id);
		}

		/// The leader of the user's active deck (its first card).
		static JsonData Leader(JsonData u)
		{
			JsonData deck = u["user_deck"].Cast<JsonData>().First(d => (int)d["DeckNum"] == (int)u["user_data"]["ActiveDeckID"]);
			return u["user_card"].Cast<JsonData>().First(c => (int)c["CardSerial"] == (int)deck["Card1Num"]);
		}

		JsonData UserByCustomId(int customId)
		{
			return state["users"].Keys.Select(k => state["users"][k]).FirstOrDefault(u => (int)u["customId"] == customId);
		}

		static JsonData Arr(IEnumerable<JsonData> rows)
		{
			JsonData a = Arr();
			foreach(JsonData r in rows){ a.Add(r); }
			return a;
		}
	}
}
