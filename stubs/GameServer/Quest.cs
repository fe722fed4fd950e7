// Stand-in for the game's server: the quest requests. Special quests inside their date window,
// the helper list (friends, the other users, then the stand-in's own helpers), the start of a
// mission (stamina, the battle's ex tables, the helper's counters) and its clear (experience and
// level, coins, drops, the next mission, friend points, event points).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// Error numbers of the quest requests (shown in the client's error popup).
		public const int ErrorNoMission = 10, ErrorStamina = 11;
		/// Seconds a stamina point takes to come back (the client counts the same).
		const int StaminaSeconds = 600;
		/// Hours a helper list stays valid before the client asks for a new one.
		const int AssistLimitHour = 1;

		partial void AddQuestRoutes()
		{
			routes["Quest/MissionSpecial"] = (a, form, json) => MissionSpecial(a, form);
			routes["AssistPlayer/GetAssistPlayer"] = (a, form, json) => GetAssistPlayer(a, form);
			routes["Quest/QuestStart"] = (a, form, json) => QuestStart(a, form);
			routes["Quest/QuestResult"] = (a, form, json) => QuestResult(a, form);
		}

		/// The special quests open now get their missions' progress rows.
		void MissionSpecial(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData progress = Rows(u, "user_special_mission_progress");
			foreach(JsonData quest in master["mst_special_quest"])
			{
				if(!IsOpen(quest)){ continue; }
				foreach(JsonData mission in master["mst_special_mission"])
				{
					if((int)mission["SpecialQuestID"] != (int)quest["SpecialQuestID"]){ continue; }
					if(FindProgress(u, 2, (int)quest["SpecialQuestID"], (int)mission["SpecialMissionID"]) != null){ continue; }
					JsonData p = Row("SpecialQuestID", (int)quest["SpecialQuestID"]);
					p["SpecialMissionID"] = mission["SpecialMissionID"];
					p["EntryCount"] = 0;
					p["ClearFlag"] = 0;
					progress.Add(p);
				}
			}
			a.result["user_special_mission_progress"] = progress;
		}

		void GetAssistPlayer(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			AssistPlayers(u, id);
			a.result["user_assist_player"] = u["user_assist_player"];
			a.result["user_assist_card"] = u["user_assist_card"];
		}

		/// A new helper list for the user, valid from now: its friends, the other users, then the
		/// stand-in's own helpers; each with the leader card of its active deck.
		void AssistPlayers(JsonData u, int id)
		{
			JsonData players = Arr(), cards = Arr();
			IEnumerable<string> others = state["users"].Keys.Where(k => k != id.ToString())
				.OrderByDescending(k => IsFriend(u, int.Parse(k)));
			foreach(string key in others)
			{
				JsonData other = state["users"][key];
				JsonData card = Leader(other);
				JsonData data = other["user_data"];
				players.Add(AssistPlayer(int.Parse(key), (string)data["UserName"], (int)data["Lv"], IsFriend(u, int.Parse(key)) ? FriendState : 0, (int)card["CardID"], (string)data["LoginDt"]));
				cards.Add(AssistCard(int.Parse(key), card));
			}
			foreach(JsonData helper in master["assist_helpers"])
			{
				int helperId = (int)helper["AssistPlayerId"];
				players.Add(AssistPlayer(helperId, (string)helper["UserName"], (int)helper["Lv"], 0, (int)helper["CardID"], Now()));
				cards.Add(AssistCard(helperId, HelperCard(helper)));
			}
			u["user_assist_player"] = players;
			u["user_assist_card"] = cards;
		}

		static JsonData AssistPlayer(int id, string name, int lv, int friend, int cardId, string loginDt)
		{
			JsonData p = Row("AssistPlayerId", id);
			p["UserName"] = name;
			p["Lv"] = lv;
			p["Friend"] = friend;
			p["CardID"] = cardId;
			p["LoginDt"] = loginDt;
			p["ActiveDt"] = loginDt;
			p["SetDt"] = Now();
			p["LimitHour"] = AssistLimitHour;
			return p;
		}

		static JsonData AssistCard(int id, JsonData card)
		{
			JsonData c = Row("AssistPlayerId", id);
			foreach(string key in new[] { "CardSerial", "CardID", "Lv", "Hp", "Exp", "Recovery", "Attackpoint" }){ c[key] = card[key]; }
			return c;
		}

		/// The card a stand-in helper lends: its master card at the helper's card level.
		JsonData HelperCard(JsonData helper)
		{
			JsonData mst = Master("mst_card", "CardID", (int)helper["CardID"]);
			JsonData c = Row("CardSerial", (int)helper["AssistPlayerId"] * 10);
			c["CardID"] = helper["CardID"];
			c["Lv"] = helper["CardLv"];
			c["Hp"] = mst["hp"];
			c["Exp"] = 0;
			c["SkillLv"] = 1;
			c["Recovery"] = mst["Recovery"];
			c["Attackpoint"] = mst["Attackpoint"];
			return c;
		}

		/// [type, quest, mission, deck, helper]: the mission's stamina is taken, its entry counted and
		/// its battle built (the enemies of each wave, the card each wave's last enemy drops, the
		/// deck's and the helper's cards, the field); a real user lending its card gets its counters.
		void QuestStart(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			int type = Int(form, "quest_type"), questId = Int(form, "parent_quest_id"), missionId = Int(form, "child_quest_id");
			JsonData mission = Mission(type, questId, missionId);
			JsonData progress = FindProgress(u, type, questId, missionId);
			if(mission == null || progress == null || (type == 2 && !IsOpen(Master("mst_special_quest", "SpecialQuestID", questId))))
			{
				Fail(a, ErrorNoMission, "このクエストは選べません");
				return;
			}

			// Stamina: what came back since StaminaDt, capped at the maximum, less the mission's.
			JsonData data = u["user_data"];
			int max = (int)data["StaminaMax"], need = (int)mission["Stamina"];
			DateTime since = DateTime.ParseExact((string)data["StaminaDt"], DateFormat, null);
			int back = Math.Max(0, (int)(DateTime.Now - since).TotalSeconds / StaminaSeconds);
			int stamina = (int)data["Stamina"] + back;
			if(stamina >= max){ stamina = max; since = DateTime.Now; }
			else { since = since.AddSeconds(back * StaminaSeconds); }
			if(stamina < need && need <= max){ Fail(a, ErrorStamina, "エナジーが足りません"); return; }
			data["Stamina"] = Math.Max(0, stamina - need);
			data["StaminaDt"] = since.ToString(DateFormat);
			progress["EntryCount"] = (int)progress["EntryCount"] + 1;

			JsonData helperCard;
			JsonData helper = TakeHelper(u, id, Int(form, "assist_player_id"), out helperCard);

			// The battle: the quest template's waves (as many as the mission's battles), coins split
			// over them, wave N's last enemy dropping the mission's Nth drop card.
			JsonData reward = master["mission_rewards"].Cast<JsonData>().First(r => (int)r["MissionType"] == type && (int)r["QuestID"] == questId && (int)r["MissionID"] == missionId);
			JsonData dropList = master["mst_mission_drop"].Cast<JsonData>().FirstOrDefault(r => (int)r["MissionType"] == type && (int)r["QuestID"] == questId && (int)r["MissionID"] == missionId);
			JsonData template = master["battles"]["quest"];
			JsonData battle = Obj();
			battle["questID"] = questId;
			battle["missionID"] = missionId;
			battle["missionType"] = type;
			battle["questName"] = type == 2 ? Master("mst_special_quest", "SpecialQuestID", questId)["SpecialQuestName"] : Master("mst_quest", "QuestID", questId)["QuestName"];
			battle["missionName"] = mission[type == 2 ? "SpecialMissionName" : "MissionName"];
			battle["background"] = template["background"];
			battle["field"] = template["field"];
			battle["waves"] = Arr();
			int waves = (int)mission["BattleCnt"], coin = (int)reward["Coin"];
			JsonData drops = Arr();
			for(int w = 0; w < waves; w++)
			{
				JsonData wave = Obj();
				wave["enemies"] = template["waves"][w]["enemies"];
				wave["coin"] = coin / waves + (w == waves - 1 ? coin % waves : 0);
				int drop = dropList != null && w < 5 ? (int)dropList["CardID" + (w + 1)] : 0;
				wave["drops"] = Arr();
				if(drop != 0){ wave["drops"].Add(drop); drops.Add(drop); }
				wave["drop"] = drop;
				battle["waves"].Add(wave);
			}
			BuildBattle(a, u, battle, Int(form, "deckid"), helperCard);

			JsonData quest = Obj();
			quest["type"] = type;
			quest["quest"] = questId;
			quest["mission"] = missionId;
			quest["drops"] = drops;
			quest["helper"] = helper;
			quest["battle"] = battle;
			quest["deck"] = Int(form, "deckid");
			quest["helper_card"] = helperCard;
			u["quest_battle"] = quest;
			StartMission(u, quest);
		}

		/// The helper of a battle starting (its assist player row with CardLv, or null) and the card
		/// it lends; a real user lending its card gets its counters.
		JsonData TakeHelper(JsonData u, int id, int helperId, out JsonData helperCard)
		{
			helperCard = null;
			if(User(helperId) != null && helperId != id)
			{
				JsonData other = User(helperId);
				helperCard = Leader(other);
				bool friend = IsFriend(u, helperId);
				string prefix = friend ? "friend_assist_" : "assist_";
				int point = friend ? 10 : 5;
				other[prefix + "count"] = (other.Keys.Contains(prefix + "count") ? (int)other[prefix + "count"] : 0) + 1;
				other[prefix + "point"] = (other.Keys.Contains(prefix + "point") ? (int)other[prefix + "point"] : 0) + point;
				other["user_data"]["Fp"] = (int)other["user_data"]["Fp"] + point;
				JsonData helper = AssistPlayer(helperId, (string)other["user_data"]["UserName"], (int)other["user_data"]["Lv"], friend ? FriendState : 0, (int)helperCard["CardID"], (string)other["user_data"]["LoginDt"]);
				helper["CardLv"] = helperCard["Lv"];
				return helper;
			}
			JsonData stand = master["assist_helpers"].Cast<JsonData>().FirstOrDefault(h => (int)h["AssistPlayerId"] == helperId);
			if(stand == null){ return null; }
			helperCard = HelperCard(stand);
			JsonData standHelper = AssistPlayer(helperId, (string)stand["UserName"], (int)stand["Lv"], 0, (int)stand["CardID"], Now());
			standHelper["CardLv"] = helperCard["Lv"];
			return standHelper;
		}

		/// [type, quest, mission] of the battle started: its experience (levels as they come),
		/// coins and drops, the mission cleared and the next one opened, the helper's friend points.
		void QuestResult(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			int type = Int(form, "missionType"), questId = Int(form, "titleId"), missionId = Int(form, "missionNo");
			JsonData quest = u.Keys.Contains("quest_battle") ? u["quest_battle"] : null;
			if(quest == null || (int)quest["type"] != type || (int)quest["quest"] != questId || (int)quest["mission"] != missionId)
			{
				Fail(a, ErrorNoMission, "このクエストは始まっていません");
				return;
			}
			EndMission(u);
			JsonData reward = master["mission_rewards"].Cast<JsonData>().First(r => (int)r["MissionType"] == type && (int)r["QuestID"] == questId && (int)r["MissionID"] == missionId);
			JsonData data = u["user_data"];

			// Experience and level: the client's rule for a level's gain (server version 18 or
			// below): every third level from 4 on a stamina point, the others a cost point.
			data["Exp"] = (int)data["Exp"] + (int)reward["Exp"];
			while(true)
			{
				JsonData next = master["mst_lv_user"].Cast<JsonData>().FirstOrDefault(r => (int)r["Lv"] == (int)data["Lv"] + 1);
				if(next == null || (int)data["Exp"] < (int)next["Exp"]){ break; }
				data["Lv"] = (int)data["Lv"] + 1;
				if(((int)data["Lv"] - 1) % 3 == 0){ data["StaminaMax"] = (int)data["StaminaMax"] + 1; }
				else { data["Cost"] = (int)data["Cost"] + 1; }
			}
			data["CoinCnt"] = (int)data["CoinCnt"] + (int)reward["Coin"];

			// Drops: new cards; a card not collected before is new.
			JsonData resultCards = Arr(), newCards = Arr();
			foreach(JsonData drop in quest["drops"])
			{
				int cardId = (int)drop;
				JsonData card = NewCard(u, cardId);
				JsonData r = Row("drop_no", resultCards.Count + 1);
				r["cardID"] = cardId;
				resultCards.Add(r);
				Collect(u, card, newCards);
			}

			// Progress: cleared (a tutorial quest keeps none); a normal quest opens its next mission,
			// or the next quest's first.
			JsonData progress = FindProgress(u, type, questId, missionId);
			bool firstClear = progress != null && (int)progress["ClearFlag"] == 0;
			if(progress != null){ progress["ClearFlag"] = 1; }
			int titleClear = 0;
			if(type == 1)
			{
				JsonData next = Mission(1, questId, missionId + 1) ?? Mission(1, questId + 1, 1);
				if(next != null && FindProgress(u, 1, (int)next["QuestID"], (int)next["MissionID"]) == null)
				{
					Rows(u, "user_mission_progress").Add(Progress((int)next["QuestID"], (int)next["MissionID"]));
				}
				bool all = master["mst_mission"].Cast<JsonData>().Where(m => (int)m["QuestID"] == questId)
					.All(m => { JsonData p = FindProgress(u, 1, questId, (int)m["MissionID"]); return p != null && (int)p["ClearFlag"] != 0; });
				titleClear = firstClear && all ? 1 : 0;
			}

			// The helper: friend points for the player (5, or 10 from a friend).
			JsonData support = Arr();
			JsonData helper = quest["helper"];
			if(helper != null)
			{
				JsonData s = Row("SupportID", (int)helper["AssistPlayerId"]);
				s["UserName"] = helper["UserName"];
				s["Lv"] = helper["Lv"];
				s["CardID"] = helper["CardID"];
				s["CardLv"] = helper["CardLv"];
				s["State"] = helper["Friend"];
				support.Add(s);
				data["Fp"] = (int)data["Fp"] + ((int)helper["Friend"] == FriendState ? 10 : 5);
			}

			// Event points of an event quest.
			int eventPoint = (int)reward["EventPoint"];
			JsonData points = u.Keys.Contains("user_event_point") ? u["user_event_point"] : Row("UserID", id);
			points["EventPoint"] = (points.Keys.Contains("EventPoint") ? (int)points["EventPoint"] : 0) + eventPoint;
			u["user_event_point"] = points;

			JsonData result = Row("questID", questId);
			result["missionID"] = missionId;
			result["missionType"] = type;
			result["coin"] = reward["Coin"];
			result["exp"] = reward["Exp"];
			result["scoreEventPoint"] = eventPoint;
			result["missionTitleClearFlag"] = titleClear;
			a.result["user_mission_result"] = Arr();
			a.result["user_mission_result"].Add(result);
			a.result["user_mission_result_card"] = resultCards;
			a.result["user_mission_result_support"] = support;
			a.result["user_card_new_result"] = newCards;
			a.result["user_event_point"] = points;
			foreach(string table in new[] { "user_data", "user_card", "user_card_collection", "user_deck", "user_mission_progress", "user_special_mission_progress" })
			{
				a.result[table] = Rows(u, table);
			}
			a.result["user_master"] = Master(id);
			AssistPlayers(u, id);
			a.result["user_assist_player"] = u["user_assist_player"];
			a.result["user_assist_card"] = u["user_assist_card"];
		}

		/// The master row of a normal (1) or special (2) mission, or null.
		JsonData Mission(int type, int questId, int missionId)
		{
			if(type == 1){ return master["mst_mission"].Cast<JsonData>().FirstOrDefault(m => (int)m["QuestID"] == questId && (int)m["MissionID"] == missionId); }
			if(type == 2){ return master["mst_special_mission"].Cast<JsonData>().FirstOrDefault(m => (int)m["SpecialQuestID"] == questId && (int)m["SpecialMissionID"] == missionId); }
			return null;
		}

		/// The user's progress row of a normal (1) or special (2) mission, or null (not opened).
		static JsonData FindProgress(JsonData u, int type, int questId, int missionId)
		{
			string table = type == 1 ? "user_mission_progress" : type == 2 ? "user_special_mission_progress" : null;
			string quest = type == 1 ? "QuestID" : "SpecialQuestID", mission = type == 1 ? "MissionID" : "SpecialMissionID";
			if(table == null || !u.Keys.Contains(table)){ return null; }
			return u[table].Cast<JsonData>().FirstOrDefault(p => (int)p[quest] == questId && (int)p[mission] == missionId);
		}

		/// A special quest is open from its StartDt until its EndDt.
		static bool IsOpen(JsonData quest)
		{
			string now = Now();
			return string.CompareOrdinal((string)quest["StartDt"], now) <= 0 && string.CompareOrdinal(now, (string)quest["EndDt"]) < 0;
		}
	}
}
