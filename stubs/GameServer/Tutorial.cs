// Stand-in for the game's server, tutorial part: the tutorial's battles (each built from its battle
// definition in the master data with the first deck and the helper's card, and cleared by the rules
// of a quest's clear), a tutorial battle stopped midway started again, and the tutorial steps the
// client reports by Tutorial/NextTutorialUser: a battle cleared, the deck edited, the synchro and the
// limited draw, each moving TutorialNum on to the next phase; the draw ends the tutorial.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		/// The client's tutorial phases (Tutorial.TUTORIAL_PHASE, stored as TutorialNum): tutorial
		/// battle N is fought in phase TutorialBattlePhases[N - 1], after its quest select phase.
		static readonly int[] TutorialBattlePhases = { 1, 3, 6, 9 };
		const int PhaseDeckEdit = 4, PhaseSynchro = 7, PhaseLimitedGacha = 10;
		/// The limited gacha (SceneGacha.GACHA_ID_LIMITED) the tutorial draws from.
		const int TutorialGachaId = 2;
		/// The tutorial step asked for is not the user's phase.
		public const int ErrorTutorialStep = 40;

		partial void AddTutorialRoutes()
		{
			for(int n = 2; n <= 4; n++)
			{
				int battle = n;
				routes["Tutorial/QuestBattle_" + n] = (a, form, json) => TutorialQuestBattle(a, form, battle, false);
			}
			routes["Tutorial/QuestBattleRestart"] = (a, form, json) =>
				TutorialQuestBattle(a, form, Array.IndexOf(TutorialBattlePhases, Int(form, "tutorial_num")) + 1, true);
			routes["Tutorial/NextTutorialUser"] = (a, form, json) => NextTutorialUser(a, form);
		}

		/// [helper] tutorial battle n, from the quest select phase before it; or, restarted,
		/// [helper or 0, TutorialNum] the battle of the user's phase.
		void TutorialQuestBattle(Answer a, Dictionary<string, string> form, int n, bool restart)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			if(n < 1 || (int)u["user_data"]["TutorialNum"] != TutorialBattlePhases[n - 1] - (restart ? 0 : 1))
			{
				Fail(a, ErrorTutorialStep, "チュートリアルの進行が合っていません");
				return;
			}
			StartTutorialBattle(a, u, id, n, Int(form, "assist_player_id"));
		}

		/// Tutorial battle n (its master battle definition tutorial_n) with the first deck and the
		/// helper's card, kept as the user's battle (tutorial quest, mission type 0) for its clear;
		/// TutorialNum moves to the battle's phase.
		void StartTutorialBattle(Answer a, JsonData u, int id, int n, int helperId)
		{
			JsonData battle = master["battles"]["tutorial_" + n];
			JsonData helperCard;
			JsonData helper = TakeHelper(u, id, helperId, out helperCard);
			BuildBattle(a, u, battle, 1, helperCard);
			JsonData quest = Obj();
			quest["type"] = battle["missionType"];
			quest["quest"] = battle["questID"];
			quest["mission"] = battle["missionID"];
			quest["drops"] = Arr();
			foreach(JsonData wave in battle["waves"]){ foreach(JsonData drop in wave["drops"]){ quest["drops"].Add((int)drop); } }
			quest["helper"] = helper;
			u["quest_battle"] = quest;
			u["user_data"]["TutorialNum"] = TutorialBattlePhases[n - 1];
		}

		/// The step of the user's tutorial phase: a tutorial battle cleared (as a quest's clear, plus
		/// the battle's core), the deck edited (the newest card, the one the tutorial points at in the
		/// card box, into the first deck's fourth slot), the synchro (the first deck's leader fed with
		/// the newest card outside the decks) or the limited draw (which clears the tutorial).
		void NextTutorialUser(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData data = u["user_data"];
			int phase = (int)data["TutorialNum"];
			int n = Array.IndexOf(TutorialBattlePhases, phase) + 1;
			JsonData deck = u["user_deck"].Cast<JsonData>().First(d => (int)d["DeckNum"] == 1);
			Dictionary<string, string> step = new Dictionary<string, string> { { "user_id", id.ToString() } };
			if(n > 0)
			{
				JsonData battle = master["battles"]["tutorial_" + n];
				step["missionType"] = battle["missionType"].ToString();
				step["titleId"] = battle["questID"].ToString();
				step["missionNo"] = battle["missionID"].ToString();
				QuestResult(a, step);
				if(a.errorNo == 0 && battle.Keys.Contains("core")){ data["CoreCnt"] = (int)data["CoreCnt"] + (int)battle["core"]; }
			}
			else if(phase == PhaseDeckEdit)
			{
				deck["Card4Num"] = u["user_card"].Cast<JsonData>().Max(c => (int)c["CardSerial"]);
				a.result["user_deck"] = u["user_deck"];
			}
			else if(phase == PhaseSynchro)
			{
				HashSet<int> inDecks = new HashSet<int>(u["user_deck"].Cast<JsonData>().SelectMany(d => Enumerable.Range(1, 5).Select(i => (int)d["Card" + i + "Num"])));
				step["base[]"] = deck["Card1Num"].ToString();
				step["material1[]"] = u["user_card"].Cast<JsonData>().Select(c => (int)c["CardSerial"]).Where(s => !inDecks.Contains(s)).DefaultIfEmpty(0).Max().ToString();
				Enhance(a, step);
			}
			else if(phase == PhaseLimitedGacha)
			{
				step["gacha_id"] = TutorialGachaId.ToString();
				step["count"] = "1";
				GachaDraw(a, step);
				if(a.errorNo == 0){ data["TutorialClear"] = 1; }
			}
			else
			{
				Fail(a, ErrorTutorialStep, "チュートリアルの進行が合っていません");
				return;
			}
			if(a.errorNo != 0){ return; }
			data["TutorialNum"] = phase + 1;
			a.result["user_data"] = data;
		}
	}
}
