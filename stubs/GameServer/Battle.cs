// Stand-in for the game's server: the requests of a quest battle under way. Retiring ends the
// mission without rewards, a continue after a lost battle costs core, and a start that finds the
// mission unfinished without the device's saved battle gets the battle sent again.
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// Core a continue takes: the client lets a continue go while one core is held
		/// (BattleMenuTask sends a player with none to the no-money dialog).
		const int ContinueCore = 1;
		/// Error number of a fresh departure with no battle to send again (the client's
		/// INVALID_ARGUMENT, on which it goes home).
		public const int ErrorNoBattle = 2;

		partial void AddBattleRoutes()
		{
			routes["Quest/QuestGiveup"] = (a, form, json) => QuestGiveup(a, form);
			routes["Battle/continue"] = (a, form, json) => Continue(a, form);
			routes["Quest/FreshDeparture"] = (a, form, json) => FreshDeparture(a, form);
		}

		/// [type, quest, mission] of the battle started: it ends without rewards (the stamina
		/// stays spent, the mission uncleared); the user's tables as the home reads them.
		void QuestGiveup(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData quest = u.Keys.Contains("quest_battle") ? u["quest_battle"] : null;
			if(quest == null || (int)quest["type"] != Int(form, "missionType") || (int)quest["quest"] != Int(form, "titleId") || (int)quest["mission"] != Int(form, "missionNo"))
			{
				Fail(a, ErrorNoMission, "このクエストは始まっていません");
				return;
			}
			EndMission(u);
			foreach(string table in new[] { "user_data", "user_card", "user_card_collection", "user_deck", "user_mission_progress", "user_special_mission_progress", "user_assist_player", "user_assist_card" })
			{
				a.result[table] = Rows(u, table);
			}
			a.result["user_master"] = Master(id);
		}

		/// A continue in the battle under way: its core is taken.
		void Continue(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			if(!u.Keys.Contains("quest_battle")){ Fail(a, ErrorNoMission, "このクエストは始まっていません"); return; }
			JsonData data = u["user_data"];
			if((int)data["CoreCnt"] < ContinueCore){ Fail(a, ErrorShortOfCore, "コアが足りません"); return; }
			data["CoreCnt"] = (int)data["CoreCnt"] - ContinueCore;
			a.result["user_data"] = data;
			a.result["user_master"] = Master(id);
		}

		/// The battle of the unfinished mission, from its start, as QuestStart built it.
		void FreshDeparture(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			if(!u.Keys.Contains("quest_battle")){ Fail(a, ErrorNoBattle, "このクエストは終わっています"); return; }
			JsonData quest = u["quest_battle"];
			BuildBattle(a, u, quest["battle"], (int)quest["deck"], quest["helper_card"]);
		}

		/// The mission under way, told at each start (GetUserAll) so the client goes back into it.
		static void StartMission(JsonData u, JsonData quest)
		{
			JsonData mission = Row("questId", (int)quest["quest"]);
			mission["missionId"] = quest["mission"];
			mission["missionType"] = quest["type"];
			mission["state"] = 1;
			u["user_user_mission"] = Arr();
			u["user_user_mission"].Add(mission);
		}

		/// No mission under way any more (cleared or retired).
		static void EndMission(JsonData u)
		{
			((IDictionary)u).Remove("quest_battle");
			u["user_user_mission"] = Arr();
		}
	}
}
