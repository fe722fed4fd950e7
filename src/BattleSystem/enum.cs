using System;
using System.Reflection;

namespace BattleSystem
{
	/// <summary>
	/// From Effect_08_B on, the value no longer matches the name's number, for example Effect_16 is
	/// 14.
	/// </summary>
	public enum EffectID
	{
		Effect_00 = 0,
		Effect_01 = 1,
		Effect_02 = 2,
		Effect_03 = 3,
		Effect_04 = 4,
		Effect_05 = 5,
		Effect_06 = 6,
		Effect_07 = 7,
		Effect_08_A = 8,
		Effect_08_B = 9,
		Effect_09 = 10,
		Effect_10 = 11,
		Effect_11 = 12,
		Effect_12 = 13,
		Effect_16 = 14,
		Effect_17 = 15,
		Effect_18 = 16,
		Effect_19 = 17,
		Effect_20 = 18,
		Effect_21 = 19,
		Effect_22 = 20,
	}
	/// <summary>
	/// Nonce is 0, so a default ReqID is Nonce.
	/// </summary>
	public enum ReqID {
		Nonce               = 0,
		Touch_Move          = 1,
		Touch_Rel           = 2,
		Touch_Down          = 3,
		Touch_Block         = 4,
		Touch_BatCard       = 5,
		Touch_Tap           = 6,

		LongTouch_BatCard   = 7,
		BatCard_Move        = 8,
		BatCard_Released    = 9,
		BatCard_Selected    = 10,

		MapObj_Move         = 11,
		MapObj_Released     = 12,
		MapObj_Selected     = 13,

		DebugMode           = 14,
		TO_ENEMY_ATTACK     = 15,
		}
	/// <summary>
	/// Role of a deck card in battle, as stored in BattleDeckInfo.cardtype (server CardType).
	/// </summary>
	public enum BattleCardType {
		NONE                = 0,
		LEADER              = 1,
		AID                 = 2,
	}
}
namespace GameScene {
//戦闘処理内のステート識別子
public enum BatState {
	/// <summary>
	/// Only Unknown is numbered explicitly; the rest count up by one, so inserting a state shifts
	/// every later value.
	/// </summary>
	Unknown = 0,
	Error,
	MissionStart,		//ミッション開始時の演出
	MoveBlock,			//マスの移動
	JudgeEraseBlock,	//ブロック消し判定をして消す
	EraseEffect,		//消した時の演出
	FallBlock,			//消した後の落とす処理
	JudgeCombo,			//コンボ判定	
	JudgeSkill,			//スキル発動判定
	PlayerActStandby,   //自分の行動の準備
	PlayerRecover,		//回復魔法発動
	PlayerAttack,		//攻撃魔法発動
	EnemyDamage,		//画面に表示されている敵がダメージを受ける（攻撃終了）
	CheckDropItem,		//敵を倒した際のドロップ判定をしておく（DB）
	CheckEnemyAlive,	//敵が生きているかチェック
	EnemyAtk,			//敵の攻撃アクション（画面の移動）
	Save,				//途中データをセーブする
	SaveWait,			//途中データセーブの待ち処理
	CheckNextBattle,	//次の戦闘が有るかどうか調べる
	MissionClear,		//戦闘終了、クリアした際の処理（報酬）
	MissionRetire,		//戦闘を途中で断念した場合の処理（ペナルティ）
	EffectEnemy,		//敵の演出
	//召喚関連
	DropCard,			//落ちているカードがあるかどうか調べる
	Menu,               //メニュー処理
	TutorialWait,		//チュートリアル中で、アクションを行うまで待機
}
}
namespace GameScene {
public enum GachaType {
	Normal = 0,
	Limited = 1,
	Event = 2,
}
/// <summary>
/// These three enums share the values 0 Payment and 1 Present but are separate types.
/// </summary>
public enum LGachaType {
	Payment = 0,	//課金ステップアップガチャ
	Present = 1,	//無課金ステップアップガチャ
}
public enum LGachaType2 {
	Payment = 0,	//課金月額ガチャ
	Present = 1,	//無課金月額ガチャ
}
public enum LGachaType3 {
	Payment = 0,	//課金特別ガチャ
	Present = 1,	//無課金特別ガチャ
}
}
namespace HTTP {
public enum RequestState
{
	Waiting = 0,
	Reading = 1,
	Done = 2,
}
}
namespace LitJson {
	internal enum Condition
	{
		InArray = 0,
		InObject = 1,
		NotAProperty = 2,
		Property = 3,
		Value = 4,
	}
	// Stores info about a property
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	public delegate IJsonWrapper WrapperFactory ();
	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

}
namespace Tutorial {
	/// 部分切り取りポップアップ形 
	/// UIの指定にて使用
	public enum FrameType
	{
		Circle = 0,		//切り取り部分 円形
		Box = 1			//切り取り部分 矩形
	}

	public interface ILoader
	{
		void Load(string path);
		
		string getResult();
	}
}
namespace Tutorial {
	/// <summary>
	/// チュートリアルフェイズ列挙
	/// </summary>
	public enum TUTORIAL_PHASE {
		/// <summary>
		/// Values run from 0 to 12 in declaration order, so CHARAENTRY is the default and
		/// reordering changes every stored number.
		/// </summary>
		CHARAENTRY,			// キャラエントリ後
		QUEST_BATTLE_1,		// クエスト画面・一回目戦闘後
		QUEST_SELECT_2,		// クエスト画面・二回目戦闘時
		QUEST_BATTLE_2,		// クエスト画面・二回目戦闘後
		DECK_EDIT,			// デッキ編集画面
		QUEST_SELECT_3,		// クエスト画面・三回目戦闘時
		QUEST_BATTLE_3,		// クエスト画面・三回目戦闘後
		SYNCHRO,			// トップ画面・シンクロ
		QUEST_SELECT_4,		// クエスト画面・四回目戦闘時
		QUEST_BATTLE_4,		// クエスト画面・四回目戦闘後
		LIMITED_GACHA,		// リミテッドガチャ
		TUTORIAL_END,
		TUTORIAL_DISABLE,
	}
}
