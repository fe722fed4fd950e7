// Stand-in for the game's server: what each request file of the client gets back. The master data
// set (master.json beside the program: the client's mst_* tables and the server's own enemies,
// battles and rules) is read once; each user's tables are kept in the state file and updated from
// what the client sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
		/// Error numbers the client shows in its error popup.
		public const int ErrorNgWord = 1, ErrorNoUser = 2;

		public class Answer
		{
			public JsonData result = Obj();
			public int errorNo;
			public string errorMessage;
			public int login;
		}

		readonly string statePath;
		readonly JsonData master;
		readonly JsonData state;
		readonly Random random = new Random();

		public Game(string statePath)
		{
			this.statePath = statePath;
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			master = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "master.json"), Encoding.UTF8));
			state = File.Exists(statePath) ? JsonMapper.ToObject(File.ReadAllText(statePath, Encoding.UTF8)) : NewState();
			AddStartRoutes();
			AddQuestRoutes();
			AddDeckRoutes();
			AddSynchroRoutes();
			AddShopRoutes();
			AddGachaRoutes();
			AddFriendRoutes();
			AddEtcRoutes();
			AddTutorialRoutes();
			AddWeaponRoutes();
			AddBattleRoutes();
		}

		static JsonData NewState()
		{
			JsonData s = new JsonData();
			s["next_user_id"] = 1;
			s["users"] = Obj();
			return s;
		}

		/// What a request file's handler gets: its answer to fill, the form fields (and query) and
		/// the JSON body of a json="true" request.
		delegate void Handler(Answer a, Dictionary<string, string> form, JsonData json);

		/// The request files the stand-in answers, by their url. Each part of the game adds its own
		/// in its file (a partial of this class).
		readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>();

		void AddStartRoutes()
		{
			routes["System/IDCheck"] = (a, form, json) => IdCheck(a, form);
			routes["System/IDRegister"] = (a, form, json) => Register(a, form);
			routes["System/IsNgWord"] = (a, form, json) => NgWord(a, form);
			routes["System/GetUserAll"] = (a, form, json) => UserAll(a, form);
			routes["System/Update"] = (a, form, json) => MasterAll(a);
			routes["Login/Login"] = (a, form, json) => Login(a, form);
			routes["Common/GetTicker"] = (a, form, json) => a.result["mst_ticker"] = master["mst_ticker"];
			routes["Tutorial/NextTutorialBattle"] = (a, form, json) => TutorialBattle(a, form);
			routes["Quest/Review"] = (a, form, json) => Review(a, form);
		}

		partial void AddQuestRoutes();
		partial void AddDeckRoutes();
		partial void AddSynchroRoutes();
		partial void AddShopRoutes();
		partial void AddGachaRoutes();
		partial void AddFriendRoutes();
		partial void AddEtcRoutes();
		partial void AddTutorialRoutes();
		partial void AddWeaponRoutes();
		partial void AddBattleRoutes();

		/// The answer to one request file (by its url), or null when there is no such request.
		public Answer Handle(string path, Dictionary<string, string> form, JsonData json)
		{
			Handler handler;
			if(!routes.TryGetValue(path, out handler)){ return null; }
			lock(state)
			{
				Answer a = new Answer();
				handler(a, form, json);
				JsonData u = User(Int(form, "user_id"));
				if(u != null && ServerDay(Date((string)u["user_data"]["LoginDt"])) < ServerDay(DateTime.Now)){ a.login = 1; }
				Save();
				return a;
			}
		}

		/// The master data version every answer reports; a client with an older one downloads the
		/// files of version.php.
		public int DataVersion { get { return (int)master["data_version"]; } }

		/// The data files: version.php lists them (the version first), master.bin is the master
		/// database the client opens.
		public byte[] Asset(string file)
		{
			lock(state)
			{
				if(file == "version.php"){ return Encoding.UTF8.GetBytes(DataVersion + "\n" + MasterFile + "\n"); }
				return file == MasterFile ? MasterDatabase.Build(master) : null;
			}
		}

		public const string MasterFile = "master.bin";

		void IdCheck(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			a.result["userId"] = id;
			a.result["exist"] = User(id) != null ? 1 : 0;
		}

		void NgWord(Answer a, Dictionary<string, string> form)
		{
			string word = form.ContainsKey("word") ? form["word"] : "";
			foreach(JsonData ng in master["ng_words"])
			{
				if(word.IndexOf((string)ng, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					Fail(a, ErrorNgWord, "その名前は使えません");
					return;
				}
			}
			a.result["checked"] = 1;
		}

		/// A new user: ids, the starter card chosen (and the first cards of the deck), six decks,
		/// the tutorial at its start.
		void Register(Answer a, Dictionary<string, string> form)
		{
			int id = (int)state["next_user_id"];
			state["next_user_id"] = id + 1;
			int customId = random.Next(100000000, 999999999);
			string secretId = new string(Enumerable.Range(0, 10).Select(_ => "abcdefghijkmnpqrstuvwxyz23456789"[random.Next(32)]).ToArray());

			JsonData u = Obj();
			u["customId"] = customId;
			u["secretId"] = secretId;
			JsonData data = Obj();
			data["UserID"] = id;
			data["UserName"] = form.ContainsKey("user_name") ? form["user_name"] : "";
			foreach(string key in master["new_user"].Keys){ data[key] = master["new_user"][key]; }
			data["Stamina"] = data["StaminaMax"];
			data["StaminaDt"] = Now();
			data["LoginDt"] = Now();
			data["ActiveDeckID"] = 1;
			data["InitEvaNo"] = Int(form, "eva_no");
			data["TutorialClear"] = 0;
			data["TutorialNum"] = 0;
			u["user_data"] = data;

			string evaNo = Int(form, "eva_no").ToString();
			List<int> cardIds = new List<int> { master["starter_cards"].Keys.Contains(evaNo) ? (int)master["starter_cards"][evaNo] : 130 };
			foreach(JsonData c in master["starter_deck"]){ cardIds.Add((int)c); }
			JsonData cards = Arr(), collection = Arr();
			u["user_card"] = cards;
			u["user_card_collection"] = collection;
			u["next_card_serial"] = id * 1000 + 1;
			foreach(int cardId in cardIds)
			{
				Collect(u, NewCard(u, cardId), Arr());
			}
			JsonData decks = Arr();
			for(int deck = 1; deck <= 6; deck++)
			{
				JsonData d = Row("DeckNum", deck);
				d["UserID"] = id;
				for(int slot = 1; slot <= 5; slot++){ d["Card" + slot + "Num"] = deck == 1 ? (int)cards[slot - 1]["CardSerial"] : 0; }
				decks.Add(d);
			}
			u["user_deck"] = decks;
			u["user_mission_progress"] = Arr();
			u["user_mission_progress"].Add(Progress(1, 1));
			state["users"][id.ToString()] = u;
			AssistPlayers(u, id);

			a.result["userId"] = id;
			a.result["customId"] = customId;
			a.result["secretId"] = secretId;
		}

		/// A new card of the user at level 1 (its master card's values).
		JsonData NewCard(JsonData u, int cardId)
		{
			JsonData mst = Master("mst_card", "CardID", cardId);
			int serial = (int)u["next_card_serial"];
			u["next_card_serial"] = serial + 1;
			JsonData c = Row("CardSerial", serial);
			c["CardID"] = cardId;
			c["Lv"] = 1;
			c["Hp"] = mst["hp"];
			c["Exp"] = 0;
			c["SkillLv"] = 1;
			c["Attackpoint"] = mst["Attackpoint"];
			c["Recovery"] = mst["Recovery"];
			c["Bookmark"] = 0;
			u["user_card"].Add(c);
			return c;
		}

		/// Adds the card to the user's collection when it is the first of its kind, and then its
		/// user_card_new_result row to `news`.
		static void Collect(JsonData u, JsonData card, JsonData news)
		{
			int cardId = (int)card["CardID"];
			if(u["user_card_collection"].Cast<JsonData>().Any(r => (int)r["CardID"] == cardId)){ return; }
			u["user_card_collection"].Add(Row("CardID", cardId));
			JsonData n = Row("CardSerial", (int)card["CardSerial"]);
			n["CardID"] = cardId;
			news.Add(n);
		}

		/// Every user table the client keeps, whole (a table the client rebuilds on each answer
		/// comes as its full list, empty when there are no rows).
		void UserAll(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			int id = Int(form, "user_id");
			foreach(string table in UserTables)
			{
				a.result[table] = u.Keys.Contains(table) ? u[table] : Arr();
			}
			a.result["user_master"] = Master(id);
			a.result["user_mail_new_result"] = MailNew(u, id);
		}

		static readonly string[] UserTables = {
			"user_data", "user_card", "user_card_collection", "user_card_new_result", "user_deck",
			"user_mission_progress", "user_special_mission_progress", "user_user_mission",
			"user_weapon_collection", "user_assist_player", "user_assist_card", "user_friend",
			"user_friend_card", "user_mail", "user_present", "user_mail_user_profile", "user_event_point" };

		void MasterAll(Answer a)
		{
			foreach(string table in master.Keys){ if(table.StartsWith("mst_")){ a.result[table] = master[table]; } }
		}

		/// The day's login. The first login of a server day (days turn at 04:00, as the client
		/// counts them) counts one more login day and gets that day's bonus of the master data's
		/// cycle, and the event bonus while an event runs; the times the user helped others since
		/// the last login are told and cleared.
		void Login(Answer a, Dictionary<string, string> form)
		{
			int id = Int(form, "user_id");
			JsonData u = User(id);
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			JsonData data = u["user_data"];
			JsonData bonus = Arr(), eventBonus = Arr();
			if(ServerDay(Date((string)data["LoginDt"])) < ServerDay(DateTime.Now))
			{
				int days = (u.Keys.Contains("login_count") ? (int)u["login_count"] : 0) + 1;
				u["login_count"] = days;
				JsonData cycle = master["login_bonus"];
				bonus.Add(Bonus(data, cycle[(days - 1) % cycle.Count], days));
				foreach(JsonData e in master["login_bonus_event"])
				{
					if(Date((string)e["Start"]) <= DateTime.Now && DateTime.Now < Date((string)e["End"])){ eventBonus.Add(Bonus(data, e, days)); }
				}
			}
			data["LoginDt"] = Now();
			JsonData assist = Row("UserID", id);
			string[,] counters = { { "AssistCount", "assist_count" }, { "AssistPoint", "assist_point" },
				{ "FriendAssistCount", "friend_assist_count" }, { "FriendAssistPoint", "friend_assist_point" } };
			for(int i = 0; i < counters.GetLength(0); i++)
			{
				assist[counters[i, 0]] = u.Keys.Contains(counters[i, 1]) ? (int)u[counters[i, 1]] : 0;
				u[counters[i, 1]] = 0;
			}
			a.result["user_data"] = data;
			a.result["user_master"] = Master(id);
			a.result["user_login_bonus_result"] = bonus;
			a.result["user_login_bonus_event_result"] = eventBonus;
			a.result["user_assist_count"] = assist;
			a.result["user_mail_new_result"] = MailNew(u, id);
		}

		/// A bonus of the master data ({Column, Value, Title, Text}) added to the user: its popup row.
		static JsonData Bonus(JsonData data, JsonData bonus, int days)
		{
			string column = (string)bonus["Column"];
			data[column] = (int)data[column] + (int)bonus["Value"];
			JsonData row = Obj();
			row["Title"] = bonus["Title"];
			row["Text"] = string.Format((string)bonus["Text"], days);
			return row;
		}

		/// The review reward, once a user: the client sends it when the player comes back from the
		/// store page.
		void Review(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			if(!u.Keys.Contains("reviewed"))
			{
				u["reviewed"] = 1;
				u["user_data"]["CoreCnt"] = (int)u["user_data"]["CoreCnt"] + (int)master["review_core"];
			}
			a.result["user_data"] = u["user_data"];
		}

		/// The first tutorial battle, built from the server's battle definition and the player's
		/// first deck (Tutorial.cs); the tutorial moves on to that battle.
		void TutorialBattle(Answer a, Dictionary<string, string> form)
		{
			JsonData u = User(Int(form, "user_id"));
			if(u == null){ Fail(a, ErrorNoUser, "ユーザーが見つかりません"); return; }
			StartTutorialBattle(a, u, Int(form, "user_id"), 1, 0);
		}

		/// The ex database of one battle: mission, waves of enemies (a wave's "drop" is the card its
		/// last enemy drops), drops, the deck's cards and the helper's card (or null), the field.
		void BuildBattle(Answer a, JsonData u, JsonData battle, int deckNum, JsonData helper)
		{
			JsonData info = Obj();
			foreach(string key in new[] { "questID", "missionID", "missionType", "questName", "missionName" }){ info[key] = battle[key]; }
			info["friendCard"] = helper != null ? (int)helper["CardID"] : 0;
			info["expRate"] = 100;
			info["coinRate"] = 100;
			info["battleCount"] = battle["waves"].Count;
			a.result["btl_mission_info"] = Arr();
			a.result["btl_mission_info"].Add(info);

			JsonData enemies = Arr(), angels = Arr(), drops = Arr();
			int serial = 0;
			for(int w = 0; w < battle["waves"].Count; w++)
			{
				JsonData wave = battle["waves"][w];
				int no = 0;
				foreach(JsonData enemyId in wave["enemies"])
				{
					JsonData e = Master("enemies", "EnemyID", (int)enemyId);
					JsonData row = Row("EnemyIDSerial", ++serial);
					row["EnemyID"] = e["EnemyID"];
					row["EnemyNo"] = ++no;
					row["BattleCount"] = w + 1;
					row["EnemyDropCardID"] = no == wave["enemies"].Count && wave.Keys.Contains("drop") ? (int)wave["drop"] : 0;
					row["EnemyDropCoin"] = (int)wave["coin"] / wave["enemies"].Count;
					enemies.Add(row);
					JsonData angel = Row("AngelIDSerial", serial);
					foreach(string key in new[] { "AngelFlag", "Attr", "AttackPoint", "DefensePoint", "MaxTurn", "ImageID" }){ angel[key] = e[key]; }
					angel["Hp"] = e["Hp"];
					angel["MaxHp"] = e["Hp"];
					angel["Turn"] = e["MaxTurn"];
					angel["BackgroundID"] = battle["background"];
					angels.Add(angel);
				}
				JsonData drop = Row("BattleCount", w + 1);
				for(int i = 1; i <= 5; i++){ drop["CardID" + i] = i <= wave["drops"].Count ? (int)wave["drops"][i - 1] : 0; }
				drops.Add(drop);
			}
			a.result["btl_mission_enemy_info"] = enemies;
			a.result["btl_tbl_angel_info"] = angels;
			a.result["btl_mission_card_info"] = drops;

			JsonData deck = u["user_deck"].Cast<JsonData>().First(d => (int)d["DeckNum"] == deckNum);
			JsonData cardInfo = Arr();
			int hp = 0;
			for(int slot = 1; slot <= 6; slot++)
			{
				int cardSerial = slot <= 5 ? (int)deck["Card" + slot + "Num"] : helper != null ? (int)helper["CardSerial"] : 0;
				JsonData card = slot <= 5 ? u["user_card"].Cast<JsonData>().FirstOrDefault(c => (int)c["CardSerial"] == cardSerial) : helper;
				if(card == null){ continue; }
				JsonData mst = Master("mst_card", "CardID", (int)card["CardID"]);
				JsonData row = Row("CardSerial", cardSerial);
				row["CardID"] = card["CardID"];
				row["CardType"] = slot == 1 ? 1 : slot == 6 ? 2 : 0;
				row["SkillLv"] = card["SkillLv"];
				row["LeaderSkillID"] = mst["LeaderSkillID"];
				row["SupportSkillID"] = mst["SupportSkillID"];
				row["Attackpoint"] = card["Attackpoint"];
				row["Recovery"] = card["Recovery"];
				row["turn"] = 0;
				cardInfo.Add(row);
				hp += (int)card["Hp"];
			}
			a.result["btl_tbl_card_info"] = cardInfo;

			if(battle.Keys.Contains("field"))
			{
				JsonData field = Arr();
				for(int r = 0; r < battle["field"].Count; r++)
				{
					for(int c = 0; c < battle["field"][r].Count; c++)
					{
						JsonData block = Row("id", field.Count + 1);
						block["column"] = c;
						block["row"] = r;
						block["blockKind"] = battle["field"][r][c];
						field.Add(block);
					}
				}
				a.result["btl_puzzle_field"] = field;
			}

			JsonData b = Row("id", 1);
			b["playerHP"] = hp;
			b["playerHPMax"] = hp;
			b["playerContinue"] = 0;
			b["progBtlCnt"] = 1;
			b["turnCount"] = 0;
			b["getCoinNum"] = 0;
			b["getExp"] = 0;
			for(int i = 1; i <= 10; i++){ b["getCard_" + i] = 0; }
			b["CoreCnt"] = u["user_data"]["CoreCnt"];
			a.result["btl_battle"] = Arr();
			a.result["btl_battle"].Add(b);
		}

		JsonData User(int id)
		{
			JsonData users = state["users"];
			return users.Keys.Contains(id.ToString()) ? users[id.ToString()] : null;
		}

		JsonData Master(string table, string key, int value)
		{
			return master[table].Cast<JsonData>().First(r => (int)r[key] == value);
		}

		static JsonData Master(int userId)
		{
			JsonData m = Row("UserID", userId);
			m["ServerTime"] = Now();
			return m;
		}

		/// The new-mail flags: the user's unread mails and presents.
		static JsonData MailNew(JsonData u, int userId)
		{
			JsonData m = Row("UserID", userId);
			m["NewMail"] = Unread(u, "user_mail");
			m["NewPresent"] = Unread(u, "user_present");
			return m;
		}

		static int Unread(JsonData u, string table)
		{
			return u.Keys.Contains(table) ? u[table].Cast<JsonData>().Count(r => (int)r["MailRead"] == 0) : 0;
		}

		static JsonData Progress(int questId, int missionId)
		{
			JsonData p = Row("QuestID", questId);
			p["MissionID"] = missionId;
			p["EntryCount"] = 0;
			p["ClearFlag"] = 0;
			return p;
		}

		static void Fail(Answer a, int no, string message)
		{
			a.errorNo = no;
			a.errorMessage = message;
		}

		static int Int(Dictionary<string, string> form, string key)
		{
			int v;
			return form.ContainsKey(key) && int.TryParse(form[key], out v) ? v : 0;
		}

		static string Now() { return DateTime.Now.ToString(DateFormat); }

		static DateTime Date(string text) { return DateTime.ParseExact(text, DateFormat, null); }

		/// The server day of a time: days turn at 04:00.
		static DateTime ServerDay(DateTime time) { return time.AddHours(-4).Date; }

		/// The operator's setting (server-settings.json beside the state file, read at each
		/// request): "maintenance" (1 answers every request as in maintenance, with
		/// "maintenance_message"), "client_app_version" (a newer version than the client's asks
		/// it to update).
		public JsonData Setting(string key, JsonData otherwise)
		{
			string file = Path.Combine(Path.GetDirectoryName(statePath), "server-settings.json");
			if(!File.Exists(file)){ return otherwise; }
			JsonData settings = JsonMapper.ToObject(File.ReadAllText(file, Encoding.UTF8));
			return settings.Keys.Contains(key) ? settings[key] : otherwise;
		}

		static JsonData Row(string key, int value)
		{
			JsonData r = Obj();
			r[key] = value;
			return r;
		}

		/// The user's table, made empty when the user has none yet.
		static JsonData Rows(JsonData u, string table)
		{
			if(!u.Keys.Contains(table)){ u[table] = Arr(); }
			return u[table];
		}

		static JsonData Obj() { JsonData o = new JsonData(); o.SetJsonType(JsonType.Object); return o; }
		static JsonData Arr() { JsonData a = new JsonData(); a.SetJsonType(JsonType.Array); return a; }

		/// Written through a JsonWriter: ToJson() would give the text cached before nested changes.
		void Save()
		{
			StringWriter text = new StringWriter();
			state.ToJson(new JsonWriter(text));
			File.WriteAllText(statePath, text.ToString(), new UTF8Encoding(false));
		}
	}
}
