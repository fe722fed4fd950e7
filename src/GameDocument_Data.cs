/*
 * Holds the battle, deck, friend and mail data for GameDocument as nested classes, along with the
 * game logic that works on that data. ExecWeaponSkill_EnemyDamage finds the equipped weapon skill
 * in a fixed table and scales incoming enemy damage by it. BattleDeckInfo owns two timed effects,
 * attribute immunity and regeneration: Exec starts each one, TurnUpdate counts it down, and
 * GetResult reads the immunity while the regeneration writes the player's HP through the static
 * Doc battle data. BattleData.setup creates every array and nested object, so each element exists
 * after construction or after a later reset. PlayerDeckList looks cards up through Doc by serial
 * and fills member slots 1 to 4 automatically within the player's cost limit; the leader in slot 0
 * is kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//=============================================================================================
// GAME用ドキュメント(データのみ)
//============================================================================================
public partial class GameDocument
{
	#region//=== 武器情報 ========================================================================================================

	// 武器スキルによる被ダメージ軽減
	private int ExecWeaponSkill_EnemyDamage(int damage, int attr){
		// type:効果内容 id:武器スキルID param1:対象属性(type7はターン数) param2:軽減率(%)
		var skillTable = new[]{
			new { type = 6, id = 27, param1 = 1,				param2 = 25, param3 = 0 },
			new { type = 6, id = 28, param1 = 1,				param2 = 50, param3 = 0 },
			new { type = 6, id = 29, param1 = 1,				param2 = 75, param3 = 0 },
			new { type = 6, id = 30, param1 = 2,				param2 = 25, param3 = 0 },
			new { type = 6, id = 31, param1 = 2,				param2 = 50, param3 = 0 },
			new { type = 6, id = 32, param1 = 2,				param2 = 75, param3 = 0 },
			new { type = 6, id = 33, param1 = 3,				param2 = 25, param3 = 0 },
			new { type = 6, id = 34, param1 = 3,				param2 = 50, param3 = 0 },
			new { type = 6, id = 35, param1 = 3,				param2 = 75, param3 = 0 },
			new { type = 6, id = 36, param1 = 45,				param2 = 25, param3 = 0 },
			new { type = 6, id = 37, param1 = 45,				param2 = 50, param3 = 0 },
			new { type = 6, id = 38, param1 = 45,				param2 = 75, param3 = 0 },
			new { type = 7, id = 42, param1 = 10,				param2 = 50, param3 = 0 },
		};
		
		// Returns damage reduced by the table entry whose id equals the equipped weapon skill ID.
		// If no entry has that ID, damage comes back unchanged. The table is rebuilt on every
		// call, and each id appears once in it, so at most one entry applies.
		int weaponSkillID = BatData_getWeaponSkillID();
		
		// The whole table is scanned rather than stopping at the first match. If duplicate ids
		// were added, their reductions would apply one after another in table order.
		foreach(var skill in skillTable){
			if(skill.id == weaponSkillID){
				switch(skill.type){
					// 属性別ダメージ軽減
					case 6:{
						Debug.LogWarning("武器スキル [type 6] 評価");
						float	newDamage	= damage;
						int		enemyAttr	= attr;
						// param2 is a percentage, so 25 becomes 0.25 and the damage keeps 75%.
						float	rate		= skill.param2 / 100f;
						
						// param1 selects which enemy attribute is reduced: 1 fire, 2 water, 3
						// wind, 4 light, 5 dark, as in BattleEnemyInfo.attr. The value 45 covers
						// both 4 and 5. Any other param1, or an attr that doesn't match, leaves
						// newDamage equal to damage.
						switch(skill.param1){
							case 1:{	if(enemyAttr == 1){ newDamage -= newDamage * rate; }	}	break;		// 火
							case 2:{	if(enemyAttr == 2){ newDamage -= newDamage * rate; }	}	break;		// 水
							case 3:{	if(enemyAttr == 3){ newDamage -= newDamage * rate; }	}	break;		// 風
							case 45:{																		// 光・闇
								if(enemyAttr == 4){ newDamage -= newDamage * rate; }
								if(enemyAttr == 5){ newDamage -= newDamage * rate; }
							}break;
						}
						Debug.LogWarning("武器スキル[" + skill.id + "番]発動 [damage " + damage + "]->[newDamage " + newDamage + "][Rate " + rate + "]");
						// The cast truncates toward zero. For example, damage 333 with entry 30
						// against water (attr 2) gives 333 - 83.25 = 249.75, which is stored as
						// 249.
						damage = (int)newDamage;
						// Runs whenever a type 6 entry's id matches, after the attribute switch,
						// whether or not that switch reduced anything.
						BattleSystem.BattleEffectTask.ExecSkillEffect();
					}break;
					// 指定ターン未満の間、全ダメージ軽減
					case 7:{
						Debug.LogWarning("武器スキル [type 11] 評価");
						// Type 7 reduces damage of every attribute while weaponSkillTurn is below
						// param1. With entry 42, counter values 0 to 9 apply the 50% cut; from 10
						// on neither the reduction nor the effect call happens.
						if(m_batData.weapon.weaponSkillTurn < skill.param1){
							float	newDamage	= damage;
							int		enemyAttr	= attr;
							float	rate		= skill.param2 / 100f;
							// Uses the same proportional formula as type 6, so 1000 becomes 500 at
							// a rate of 0.5.
							newDamage -= newDamage * rate;
							Debug.LogWarning("武器スキル[" + skill.id + "番]発動 [damage " + damage + "]->[newDamage " + newDamage + "][Rate " + rate + "]");
							damage = (int)newDamage;
							BattleSystem.BattleEffectTask.ExecSkillEffect();
							MyDebug.UNUSED_VARIABLE(enemyAttr);
						}
					}break;
				}
			}
		}
		return damage;
	}

	// 武器更新
	public virtual void Weapon_Update(){
	}

	// ショップ武器更新
	public virtual void ShopWeapon_Update(){
	}

	#endregion//=== 武器情報 ========================================================================================================

	#region//=== バトルデータ プレイ中のみのデータ ==================================================================

	// バトル武器情報
	public class BattleWeaponInfo
	{
		/// <summary>
		/// Starts every counter at zero and creates an empty SkillInfo, so weaponSkill is non-null
		/// on a new instance.
		/// </summary>
		public BattleWeaponInfo(){
			weaponID		= 0;
			weaponSkill		= new SkillInfo();
			weaponSkillTurn	= 0;
			weaponAtk		= 0;
			atkDamage		= 0;
			execCount		= 0;
		}
		
		public int			weaponID		{ get; set; }								// 武器識別情報
		public SkillInfo	weaponSkill		{ get; set; }								// 武器ボーナス
		/// <summary>
		/// ExecWeaponSkill_EnemyDamage applies type 7 skills only while this value is below their
		/// param1.
		/// </summary>
		public int			weaponSkillTurn	{ get; set; }					// 武器ボーナス残りターン
		public int			weaponAtk		{ get; set; }						// 武器の攻撃力;
		public int			atkDamage		{ get; set; }					// 攻撃スキルによる追加ダメージ値
		public int			execCount		{ get; set; }					// 武器スキル発動回数
	}

	// バトル敵情報
	public class BattleEnemyInfo
	{
		/// <summary>
		/// Sets nothing, so numbers start at 0, isActive at false and E_Type at the enum's default
		/// value.
		/// </summary>
		public BattleEnemyInfo(){
		}

		public bool				isActive		{ get; set; }					// 情報有効フラグ
		public int				imageID			{ get; set; }					// 画像ID(画像識別情報)
		public int				enemyID			{ get; set; }					// 敵id(画像識別情報)
		public int				enemyID_serial	{ get; set; }					// 敵id(画像識別情報)(ドロップアイテム判定補助)
		public int				dropCardID		{ get; set; }					// ドロップカードid
		public int				exp				{ get; set; }					// 獲得経験値
		public int				battleCount		{ get; set; }					// 戦闘時、対象になった回数(攻撃していない回数も含む、防御されても対象になるから)
		public int				attr			{ get; set; }					// 属性(1=火、2=水、3=風、4=光、5=闇)
		public int				turn			{ get; set; }					// 攻撃までのターン数
		public int				turnDefault		{ get; set; }					// 攻撃までのターン数(デフォ)
		public int				HP				{ get; set; }					// 体力
		public int				HPMax			{ get; set; }					// 最大体力
		public int				HPNext			{ get; set; }					// HP変数の次にロールする(敵のHPは最初293768とかだから)
		public int				Attack			{ get; set; }					// 攻撃力
		public int				defense			{ get; set; }					// 防御力
		public int				defense_corr	{ get; set; }					// 防御力の一時的な加算：士気ブースト等から算出(1ターン持ち)
		public int				dropCoin		{ get; set; }					// ドロップコイン(クエスト難易度によって増減する)
		public int				status			{ get; set; }					// メッセージ文字で使用される : 敵への状態異常
		public int				stopTurn		{ get; set; }					// 行動しなくなるまでのターン
		public EnemyType		E_Type			{ get; set; }					// 敵の種類
		public int				enemyNo			{ get; set; }					// 何番目に呼び出された敵かを格納する(
	
		/// <summary>
		/// Copies each property of src into this existing instance. A preallocated object can
		/// therefore hold a snapshot of another enemy without sharing its reference, and later
		/// changes to src don't reach the copy. A null src throws NullReferenceException.
		/// </summary>
		public void clone(BattleEnemyInfo src){
			isActive		= src.isActive;	
			enemyID			= src.enemyID;	
			enemyID_serial	= src.enemyID_serial;	
			dropCardID		= src.dropCardID;
			exp				= src.exp;		
			battleCount 	= src.battleCount;
			attr			= src.attr;		
			turn			= src.turn;	
			turnDefault		= src.turnDefault;	
			HP				= src.HP;		
			HPMax			= src.HPMax;	
			Attack			= src.Attack;	
			defense			= src.defense;	
			defense_corr	= src.defense_corr;	
			dropCoin		= src.dropCoin;	
			status			= src.status;	
			stopTurn		= src.stopTurn;
			E_Type			= src.E_Type;
			enemyNo			= src.enemyNo;
		
			// Any property added to the class needs a line in this method; otherwise the copy
			// keeps that property's previous value.
			HPNext			= src.HPNext;
			imageID			= src.imageID;
		}
	}

	// バトル背景
	public class BattleBGInfo
	{
		public BattleBGInfo(){
		}
		public int		battleCount		{ get; set; }					// 戦闘回数
		public int		bgid			{ get; set; }					// 背景画像
	}

	// スキル
	public class SkillInfo
	{	
		/// <summary>
		/// Every ID and param starts at 0. The class gives param1 to param5 no fixed meaning and
		/// only carries them.
		/// </summary>
		public SkillInfo(){
		}
		
		public int		skillid				{ get; set; }					// スキルid
		public int		skilleffectid		{ get; set; }					// スキルエフェクトid
		public int		effecttype			{ get; set; }					// type
		public int		param1				{ get; set; }
		public int		param2				{ get; set; }
		public int		param3				{ get; set; }
		public int		param4				{ get; set; }
		public int		param5				{ get; set; }
	}

	// バトル 使用カードデッキ情報
	public class BattleDeckInfo
	{
		/// <summary>
		/// Both timed effects are private. Callers start them through ExecAttrAtkDisable and
		/// ExecSkillRegen, advance them through TurnUpdate, and query the immunity through
		/// GetEnemyDamageAttrAtkDisable.
		/// </summary>
		private SkillEffectAttrDisable	m_atrAtk;										// 属性無効化スキル
		private SkillEffectRegen		m_regen;										// 連続回復スキル

		/// <summary>
		/// Initializes the value fields, gives damageStack an empty list and both skill slots empty
		/// SkillInfo objects, and creates the two effect objects, so a fresh deck entry is ready to
		/// use. orgDamage keeps its default of 0.
		/// </summary>
		public BattleDeckInfo(){
			cardid					= 0;
			damage					= 0;
			damageStack				= new List<int>();
			atk						= 0;
			atk_corr				= 0;
			recover					= 0;
			serial					= 0;
			cardtype				= 0;
			leaderskill				= new SkillInfo();
			supskill				= new SkillInfo();
			turn					= 0;
			defturn					= 0;
			execSkill				= false;
			tsuigekiCnt				= 0;
			LskillExecCnt			= 0;
			heightErase				= false;
			
			damageRate				= 0f;
			resultDamage			= 0f;
			
			skillLv					= 0;
			
			Debug.LogWarning("m_atrAtk: new; ");
			
	        m_atrAtk = new SkillEffectAttrDisable();
	        m_regen	= new SkillEffectRegen();
		}
		
		public int					cardid			{ get; set; }				// カードid
		public int					damage			{ get; set; }				// ダメージ
		public int					orgDamage		{ get; set; }
		/// <summary>
		/// Starts as an empty list after construction rather than null.
		/// </summary>
		public List<int>			damageStack		{ get; set; }
		public int					atk				{ get; set; }				// 攻撃補正
		public int					atk_corr		{ get; set; }				// 攻撃補正
		public int					recover			{ get; set; }				// 回復
		public int					serial			{ get; set; }				// カードサーバにおいて一意となるカードの識別情報：デッキの左から順に2が差さっていたら、リーダー以外の乗員1/率いる人2/登場順3/と使用されている
		public int					cardtype		{ get; set; }				// カード種類 0:スキル無し  1:恋愛 2:学業、3:リーダー  4:サポート 5:ゲスト
		public SkillInfo			leaderskill		{ get; set; }				// リーダースキル
		public SkillInfo			supskill		{ get; set; }				// サポートスキル
		public int					turn			{ get; set; }				// スキルターン数
		public int					defturn			{ get; set; }				// スキル発動ターン数(値は、初期化のたびにカードid,cardserialから、スキルターン等を参照し、代入しなおされる。)
		public bool					execSkill		{ get; set; }				// スキルを使ったらtrue;
		public int					tsuigekiCnt		{ get; set; }				// 追撃カウント
		public int					LskillExecCnt	{ get; set; }				// Lスキル発動カウント(Lスキルの種類で発動条件が異なるため。エリアによる回数制限もあり)
		public bool					heightErase	{ get; set; }					// 高効率消し発動中
		
		public float				damageRate		{ get; set; }
		public float				resultDamage		{ get; set; }					// リーダースキル
		
		public int					skillLv				{ get; set; }				// スキルレベル
		
		// リーダー、サポート補正
		public void resetSkill(){
			Debug.LogWarning("resetSkill: ");
			// Restores the skill countdown to its configured length and clears the used flag.
			// defturn must be set before this call, or turn becomes 0.
			turn = defturn;		// 削除無し(4つかぶっている)
			execSkill = false;
		}

		/// <summary>
		/// Starts attribute immunity for the given number of turns. If an immunity is already
		/// active, the call is ignored; the running one is neither refreshed nor replaced.
		/// </summary>
		public void ExecAttrAtkDisable(int attr, int turn){
			Debug.LogWarning("ExecAttrAtkDisable: " + turn +" : " + attr);
			m_atrAtk.Exec(attr, turn);
		}

		/// <summary>
		/// Starts regeneration. As with the immunity, a call while it is active is ignored, so the
		/// first recover and rate stay in effect until it ends.
		/// </summary>
		public void ExecSkillRegen(int turn, double recover, double recoverRate){
			
			m_regen.Exec(turn, recover, recoverRate);
		}

		/// <summary>
		/// Advances both effects by one turn, then clears resultDamage. The regeneration update can
		/// heal the player during this call.
		/// </summary>
		public void TurnUpdate(){
			m_atrAtk.TurnUpdate();
			m_regen.TurnUpdate();
			resultDamage	= 0f;
		}

		/// <summary>
		/// Returns 0 when an active immunity covers enemy_attr or covers all attributes; otherwise
		/// returns enemy_damage unchanged.
		/// </summary>
		public int GetEnemyDamageAttrAtkDisable(int enemy_damage, int enemy_attr){
			return m_atrAtk.GetResult(enemy_damage, enemy_attr);
		}
		
		// 属性無効化スキル
		public class SkillEffectAttrDisable
		{
			/// <summary>
			/// The value 0 means all attributes, so a specific attribute must be 1 or higher.
			/// </summary>
			private int				m_attr			= 0;						// 無効にする属性 0:全属性無効
			private int				m_turn			= 0;						// ターン数
			private bool			m_active		= false;					// Work
			
			#region　公開メソッド
			// 発動
			public void Exec(int attr, int turn){
				// Because of this guard, a new immunity can start only after TurnUpdate has
				// expired the current one.
				if(!m_active){
					m_attr	= attr;
					m_turn	= turn;
					m_active= true;
					Debug.LogWarning("属性無効化 発動");
				}
			}

			public void TurnUpdate(){
				if(m_active){
					
					// Counts down only while active. With turn 3 the effect survives two updates
					// and ends on the third, when m_turn reaches 0. If Exec was given a turn of 0
					// or less, the effect stays active until the next TurnUpdate.
					m_turn--;
					
					if(m_turn <= 0){
						m_active = false;
					}
				}
				// Logs even when inactive and reads Doc.m_batData.turnCount, so the static battle
				// data must exist whenever this runs.
				Debug.LogWarning("属性無効化 ターン経過 無効属性=" + m_attr+ "残り" + (m_turn) + "ターンDocCount:" + Doc.m_batData.turnCount);
			}

			public int GetResult(int enemy_damage, int enemy_attr){
				
				// The checks run in order: inactive passes damage through, then the all-attributes
				// case, then an exact attribute match.
				if(!m_active){ return enemy_damage;	}
				// 全属性にタゲなっているとき
				if(m_attr == 0){ return 0;	}
				// 一致ならダメージゼロ
				if(m_attr == enemy_attr){ return 0 ; }
				
				return enemy_damage;
			}
			#endregion　公開メソッド
	    }
		
		// 連続回復スキル
		public class SkillEffectRegen
		{
		    private int				m_turn			= 0;						// リジェネ継続ターン数
		    private double			m_recover		= 0;						// 発動スキルの回復量
		    private double			m_recoverRate	= 0;						// 発動スキルprm5の数値
		    private bool			m_active		= false;					// スキル発動中フラグ
		
		    // コンストラクタ
		    public SkillEffectRegen()
		    {
		        m_turn			= 0;
		        m_recoverRate	= 0;
		        m_recover		= 0;
		        m_active		= false;
		    }

			// ターン更新
			public void TurnUpdate(){
				
				// 発動中に回復する
				if(m_active){
					// The counter drops before healing, and the heal still happens on the call
					// that deactivates the effect. Regeneration started with turn 2 heals on two
					// updates, then stops.
					m_turn--;
					if(m_turn <= 0){ m_active = false; }
					// The heal is recover times the rate, truncated: recover 1200 with rate 0.15
					// gives 180.
					int sub = (int)(m_recover * m_recoverRate);
					// Writes straight to the shared battle data through the static Doc, so
					// Doc.m_batData must exist while the effect is active.
					Doc.m_batData.playerHP = Doc.m_batData.playerHP + sub;
					Debug.LogWarning("リジェネレーション 発動 回復量=" + sub);
					// キャップ
					if(Doc.m_batData.playerHP >= Doc.m_batData.playerHPMax){
						Doc.m_batData.playerHP = Doc.m_batData.playerHPMax;
					}
				}
			}	

			public void Exec(int turn, double recover, double recoverRate){
				if(!m_active){
					m_recover		= recover;
					m_recoverRate	= recoverRate;
					m_turn			= turn;
					m_active		= true;
					Debug.LogWarning("リジェネレーション Exec");
				}
			}
		}
	}

	// BGシーン用情報
	public class BattleMissionInfo
	{
		public BattleMissionInfo(){
		}
		public int				titleID					{ get; set; }						// 小クエストID
		public string			titleName				{ get; set; }
		public int				missionType				{ get; set; }
		public int				missionNo				{ get; set; }
		public string			missionName				{ get; set; }
		public int				friendCard				{ get; set; }						// フレンドカード許可
		public int				expRate					{ get; set; }						// 経験値倍率
		public int				coinRate				{ get; set; }						// コイン倍率
		public int				battleCount				{ get; set; }						// 戦闘回数[1...15]
		public int				backgroundId			{ get; set; }						// 背景画像ID
	}
	
	// バトル 入手したカード情報(1バトルにつき1回確率で入手 最大10回)
	public class BattleResultCard
	{
		/// <summary>
		/// BattleData.setup preallocates RESULT_CARD_MAX (10) of these; the constructor leaves
		/// every field at 0 or false.
		/// </summary>
		public BattleResultCard(){
		}
		public int	dropNo		{ get; set; }												// Card入手No(画面に表示する際に識別する為、最初に入手したカード[0]となる)
		public int	cardID		{ get; set; }												// CardID
		public int	cardSerial	{ get; set; }												// カードSerial
		public bool	isNew		{ get; set; }												// NEWのカード		true:新規入手したカード		false:所持しているカード
	}
	
	// バトル パラメータ取得抽選結果(FriendCard)
	public class BattleGetCardList
	{
		public BattleGetCardList(){
		}
		public int	battlecount	{ get; set; }										// 対象戦闘回⇒戦闘がおわったらそのしただけすすめる
		public int	cardid_1	{ get; set; }										// 所持カードユニークID
		public int	cardid_2	{ get; set; }
		public int	cardid_3	{ get; set; }
		public int	cardid_4	{ get; set; }
		public int	cardid_5	{ get; set; }
	}
	
	// バトル報酬
	public class BattleResultData
	{
		/// <summary>
		/// Plain container: the constructor sets nothing, so numbers start at 0 and both strings
		/// start as null.
		/// </summary>
		public BattleResultData(){
		}
		public int		missionType				{ get; set; }				// ミッションタイプ
		public int		titleID					{ get; set; }				// 小クエストID
		public int		missionNo				{ get; set; }				// ミッションNo
		public int		coin					{ get; set; }				// 獲得バトルコイン
		public int		exp						{ get; set; }				// 獲得経験値
		public int		supuserID				{ get; set; }				// サポートユーザID
		public int		supcardID				{ get; set; }				// サポートカードID
		public int		supcardLv				{ get; set; }				// サポートカードレベル
		public int		supuserStatus			{ get; set; }				// サポートユーザ状態
		public int		eventPoint				{ get; set; }				// イベントポイント
		public string	eventReward				{ get; set; }				// イベント報酬
	}

	#endregion//=== バトルデータ =====================================================================================================

	#region//=== バトルデータ プレイ時とリザルト時に使用 ==================================================================
	
//=============================================================================================
// バトルで使用する情報の格納クラス	
//============================================================================================
	public class BattleData 
	{
		/// <summary>
		/// Seconds before a held panel counts as abandoned. setup writes the same 5.0 into
		/// touchTimeMax as a literal, so changing this constant does not change that field.
		/// </summary>
		public const float TOUCH_TIME_DEFAULT	= 5.0f;											// 何秒はなしたら、パネル放置とみなすか
		public const int RESULT_CARD_MAX 		= 10;											// バトル中に入手できるカードの最大値
		/// <summary>
		/// Sizes enemy, prevEnemy and bginfo. setup fills every slot with an empty object, so
		/// unused enemy entries have isActive false rather than being null.
		/// </summary>
		public const int MaxEnemy				= 80;											// 敵の配列数のMAX			// 40 -> 80
		/// <summary>
		/// Sizes only getCardList, the friend card draw list.
		/// </summary>
		public const int MaxBattle				= 30;
		
		/// <summary>
		/// Each setup call replaces this with a new empty list.
		/// </summary>
		public 	List<float>				touchTimeCurr;						// パネル引っ張りの時間計測処理
		
		public BattleEnemyInfo[]		enemy;								// 敵情報
		public BattleEnemyInfo[]		prevEnemy;							// 処理前の敵情報(敵を倒したときの演出のために使用)
		public int						damageMagnification;				// ダメージ倍率：練習ワザのLスキル[1/3火力効果] 等で個別にトリガーする

		/// <summary>
		/// Delegates to setup, so a new instance and a later reset end in the same state.
		/// </summary>
		public BattleData(){
			setup();
		}

//=============================================================================================
//  バトルに使用するデータを初期化	
//============================================================================================
				
		public void setup(){
			
			// Replaces the board with a new grid of empty BlockInfo objects. The first index has 4
			// entries (columns) and the second has 6 (rows).
			block_data = new BattleData.BlockInfo[4,6];
			for(int i = 0; i < block_data.GetLength(0); i++){				// 4列
				for(int j = 0 ; j < block_data.GetLength(1) ; j++){			// 6行
					block_data[i,j] = new BlockInfo();
				}
			}

			// Each setup allocates new objects instead of clearing the old ones. Any references
			// held elsewhere to the previous arrays or lists keep their old contents.
			missionID				= new List<BattleMissionInfo>();
			
			getCoinNum				= 0;
			getExp					= 0;
			getCard_1				= 0;
			getCard_2				= 0;
			getCard_3				= 0;
			getCard_4				= 0;
			getCard_5				= 0;
			getCard_6				= 0;
			getCard_7				= 0;
			getCard_8				= 0;
			getCard_9				= 0;
			getCard_10				= 0;
			playerHP				= 0;
			playerHPMax				= 0;
			
			questID					= 0;
			childQuestID			= 0;
			questType				= QuestType.Normal;
			
			// Six entries: index 0 is a dummy and 1 to 5 are used. Loops over real cards therefore
			// start at 1.
			deckcard 				= new BattleDeckInfo[6];							// 0=ダミー 1-5=本番
			// Uses the same indexing as deckcard: only [1] to [5] carry counts.
			columnChainCount		= new int[6];										// [0]は変数名通り[1]-[5]を使用
			playerContinue			= 0;												// [0]=未初期化、1=初期化完了⇒2=無想OFFからスキル全使用、3=残り⇒3=無想OFF⇒0
			
			for(int i = 0 ; i < deckcard.Length ; i++){
				deckcard[i] = new BattleDeckInfo();
			}

			for(int i = 0 ; i < columnChainCount.Length ; i++){
				columnChainCount[i] = 0;
			}


			// Both enemy arrays are filled with fresh instances, so clone can copy into any
			// prevEnemy slot without allocating.
			enemy					= new BattleEnemyInfo[MaxEnemy];						// ロード内で設定ノミ
			prevEnemy				= new BattleEnemyInfo[MaxEnemy];						
			for(int i = 0 ; i < enemy.Length ; i++){
				enemy[i] = new BattleEnemyInfo();
			}
			for(int i = 0 ; i < prevEnemy.Length ; i++){
				prevEnemy[i] = new BattleEnemyInfo();
			}

			// Ten preallocated result cards, one per possible drop in a battle.
			resultCard				= new BattleResultCard[RESULT_CARD_MAX];
			for(int i = 0 ; i < resultCard.Length ; i++){
				resultCard[i] = new BattleResultCard();
			}
			result					= new BattleResultData();
			
			// Background info is sized by MaxEnemy (80), while the friend card draw list is sized
			// by MaxBattle (30).
			bginfo					= new BattleBGInfo[MaxEnemy];
			getCardList				= new BattleGetCardList[MaxBattle];								// FriendCardの抽選
			for(int i = 0 ; i < bginfo.Length ; i++){
				bginfo[i] = new BattleBGInfo();
			}
			for(int i = 0 ; i < getCardList.Length ; i++){
				getCardList[i] = new BattleGetCardList();
			}
			
			weapon					= new BattleWeaponInfo();										// 装備武器
			
			turnCount				= 0;
			battleCount				= 0;
			enemyCount				= 0;
			advBattle				= 0;
			
			chainCount				= 0;			// 同時消し個数		0=無し、3=3つ差し、4=4つ差し、?=5-列消し
			chainAttribute			= 0;			// Chain属性：縦屋、横屋、高効率、連鎖消しの判別
			chainPanelCount			= 0;			// Chain、高効率等で何パネルがあつまって消えたか
			
			total_recover			= 0;			

			touchTime				= 0;		// タップの経過時間をいれる
			touchTimeMax			= 5.0f;
			
			timerStopTime			= 0;
			timerStopTimeMax		= 0;
			
			// パネル引っ張りの時間計測処理
			touchTimeCurr			= new List<float>();
			
			targetEnemySerial		= 0;
			
			// ダメージ倍率
			damageMagnification		= 0;
		}
		
		
		public BlockInfo[,] block_data 			{ get; set; }			// パネル盤面情報
		
		// カード獲得系
		public int			getCoinNum			{ get; set; }			// バトル報酬表示 獲得コイン数
		public int			getExp				{ get; set; }			// バトル報酬表示 獲得EXP
		public int			getCard_1			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_2			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_3			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_4			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_5			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_6			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_7			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_8			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_9			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
		public int			getCard_10			{ get; set; }			// バトル報酬表示 カードが獲得できたときの入手格納enemyList番号
	
		public int			playerHP			{ get; set; }			// プレイヤーHP
		public int			playerHPMax			{ get; set; }			// プレイヤーHPMax
		
		public int			questID				{ get; set; }			// クエストID
		public int			childQuestID		{ get; set; }			// 難易度ID
		public QuestType	questType			{ get; set; }			// クエストタイプ(仮選択のクエストタイプをチップにおこなう:問題クエなし)
		
		//★スキルは↑クエストでスキルIDのみ保持し、Documentで参照させる
		
		public BattleDeckInfo[]		deckcard	 					{ get; set; }			// 使用カードデッキ情報
		public int[]				columnChainCount 				{ get; set; }			// リーダースキル用
		public int					battleCount						{ get; set; }			// バトルカウント
		public int					enemyCount						{ get; set; }			// エネミーカウント
		public int					advBattle						{ get; set; }			// アドベンチャーシーンの呼び出し(0...呼び出していない　1...初期呼び出し)
		public BattleResultCard[] 	resultCard	    				{ get; set; }			// バトルで入手したカード情報
		public BattleResultData		result							{ get; set; }			// バトル報酬
		public BattleBGInfo[] 		bginfo 							{ get; set; }			// バトル背景情報
		public BattleGetCardList[]	getCardList						{ get; set; }			// Friendが出してくれるカードの抽選[戦闘回数, カードID1-4, フレンドカード]
		public BattleWeaponInfo		weapon			    	 		{ get; set; }			// 装備武器
		
		
		public int					turnCount				{ get; set; }	// ターンカウント
		public int					playerContinue			{ get; set; }	// 1=初期化完了⇒2=無想OFFからスキル全使用、3=残り⇒3=無想OFF⇒0
		public int					chainCount				{ get; set; }	// 同時消し個数		0=無し、3=3つ差し、4=4つ差し、?=5-列消し
		public int					chainAttribute			{ get; set; }	// Chain属性：縦屋、横屋、高効率、連鎖消しの判別
		public int					chainPanelCount			{ get; set; }	// Chain、高効率等で何パネルがあつまって消えたか
		
		public int					total_recover			{ get; set; }	// パネル盤面データが引数の場合、自動計算し、返す
		
		public int					targetEnemySerial		{ get; set; }	// B-12 バトルで攻撃する敵のシリアルNo
		
		// パネル引っ張りの時間計測処理
		public float				touchTime				{ get; set; }	// タップの経過時間をいれる
		public float				touchTimeMax			{ get; set; }	// パネル引っ張り中断できる秒数
		
		public float				timerStopTime			{ get; set; }	// 時止め経過時間
		public float				timerStopTimeMax		{ get; set; }	// 時止め最大時間

		public List<BattleMissionInfo>	missionID			{ get; set; }	// ミッションID
	
		//=============================================================================================
		// 盤面情報	
		//============================================================================================
	
		public class BlockInfo
		{
			/// <summary>
			/// The constructor sets nothing, so column, row and attr start at 0 until assigned.
			/// setup's loops don't fill column or row in from the array indices.
			/// </summary>
			public   BlockInfo(){
			}
			
			public int column 							{ get; set; }			// 列
			public int row 								{ get; set; }			// 行
			public int attr								{ get; set; }			// 属性：PANEL_TYPE_FIRE,...5
		}
	}
	#endregion//=== バトルデータ =====================================================================================================

	#region//=== 所持カードデータとデッキデータ ==================================================================
	
	// 所持カードデータ
	public class CardInfo
	{
		/// <summary>
		/// Plain record of an owned card; strings start as null and numbers as 0. autoSelectCard
		/// compares serial against the values in PlayerDeckList.card_serial_ids.
		/// </summary>
		public CardInfo(){
		}
		public string	name			{ get; set; }		// カード名称
		public int		serial			{ get; set; }		// カードserial(カードserialIDによる)
		public int		cardid			{ get; set; }		// cardid
		public int		imgid			{ get; set; }		// 画像ID
		public int		cost			{ get; set; }		// コスト
		public int		attribute		{ get; set; }		// 属性			1=火属性  2=水属性 3=風属性 4=光属性 5=闇属性
		public int		level			{ get; set; }		// 現レベル
		public int		levelMax		{ get; set; }		// レベル上限
		public int		exp				{ get; set; }		// たまっている経験値
		public int		needExp			{ get; set; }		// 必要経験値
		public int		skillID			{ get; set; }		// スキルID
		public string	skillName		{ get; set; }		// スキル名
		public string	skillDet		{ get; set; }		// スキル説明文
		public int		skillTurn		{ get; set; }		// スキル効果ターン数
		public int		skillLv			{ get; set; }		// レベル
		public int		lskillID		{ get; set; }		// リーダースキルID
		public string	lskillName      { get; set; }		// Lスキル名
		public string	lskillDet		{ get; set; }		// Lスキル説明文
		public int		hp				{ get; set; }		// 体力
		public int		attack			{ get; set; }		// 攻撃力
		public int		heal			{ get; set; }		// 回復力
		public bool		isUse			{ get; set; }		// 使用フラグ
		public int		materialExp		{ get; set; }		// Lv5を経験値に変換したときの獲得EXP
		public bool		isNew			{ get; set; }		// NEWのカード		true:新規入手したカード		false:所持しているカード
		public bool		fav				{ get; set; }		// お気に入りのカード
	}

	// バトルを開始する際に送信するデータ
	public class PlayerDeckList
	{
		/// <summary>
		/// Number of saved decks; it is not used by the methods below.
		/// </summary>
		public const int DECK_MAX = 6;				// デッキMAX
		/// <summary>
		/// Sizes card_serial_ids: index 0 is the leader and 1 to 4 are the members.
		/// </summary>
		public const int DECK_CARD_MAX = 5;			// カードの最大所持数  リーダー1 + 乗員4 = 5
	
		 /// <summary>
		 /// A new deck holds five zero serials, which isEmptyCard treats as empty slots.
		 /// </summary>
		 public PlayerDeckList(){
			card_serial_ids = new int[DECK_CARD_MAX];								

		}
		
		public int[] 	card_serial_ids 	{ get; set; }								// カードserialID
		public int		deckid				{ get; set; }								// デッキID
		
		// リーダーを0番目としてカードを取得する
		public int getCardHP(int index){
			// Each getter below returns 0 for an index outside 0 to 4 instead of throwing.
			// Otherwise it asks Doc for the value stored under that slot's serial.
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCardHP(card_serial_ids[index]);
		}
		public int getCardID(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCardID(card_serial_ids[index]);
		}
		public int getCardAttr(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getAttribute(card_serial_ids[index]);
		}
		/// <summary>
		/// Returns the stored serial itself without a Doc lookup.
		/// </summary>
		public int getCardID_silial(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return card_serial_ids[index];
		}
		public int getCardLevel(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCardLevel(card_serial_ids[index]);
		}
		public int getCardCost(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCardCost(card_serial_ids[index]);
		}
		public int getCard_skillID(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCard_skillID(card_serial_ids[index]);
		}
		public int getCard_lskillID(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCard_lskillID(card_serial_ids[index]);
		}
		public int getCard_skillLv(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCard_skillLv(card_serial_ids[index]);
		}
		public int getCard_skillTurnCnt(int index){
			if((index < 0) || (index >= card_serial_ids.Length)){ return 0; }
			return Doc.MyCard_getCard_skillTurnCnt(card_serial_ids[index]);
		}

		// リーダー属性を考慮する
		// idx : 0は1に変更(リーダーは0番目と考えなくなったため。変更した)
		public int getAttr(int deckIndex){
			// Gives slots 1 to 4 the four attributes other than the leader's, in ascending order.
			// For example, a water leader (2) gives slot 1 fire (1), slot 2 wind (3), slot 3 light
			// (4) and slot 4 dark (5). Slot 0, any other index, or a leader attribute outside 1 to
			// 5 yields 0.
			int leaderCardAttr		= getCardAttr(0);					// リーダーカードの属性	
			int attr				= 0;								// たどり着く属性
			
			switch(leaderCardAttr){
				// 火属性
				case 1:{
					switch(deckIndex){
						case 1:{	attr = 2;	}	break;
						case 2:{	attr = 3;	}	break;
						case 3:{	attr = 4;	}	break;
						case 4:{	attr = 5;	}	break;
					}
				}break;
				// 水属性
				case 2:{
					switch(deckIndex){
						case 1:{	attr = 1;	}	break;
						case 2:{	attr = 3;	}	break;
						case 3:{	attr = 4;	}	break;
						case 4:{	attr = 5;	}	break;
					}
				}break;
				// 風属性
				case 3:{
					switch(deckIndex){
						case 1:{	attr = 1;	}	break;
						case 2:{	attr = 2;	}	break;
						case 3:{	attr = 4;	}	break;
						case 4:{	attr = 5;	}	break;
					}
				}break;
				// 光属性
				case 4:{
					switch(deckIndex){
						case 1:{	attr = 1;	}	break;
						case 2:{	attr = 2;	}	break;
						case 3:{	attr = 3;	}	break;
						case 4:{	attr = 5;	}	break;
					}
				}break;
				// 闇属性
				case 5:{
					switch(deckIndex){
						case 1:{	attr = 1;	}	break;
						case 2:{	attr = 2;	}	break;
						case 3:{	attr = 3;	}	break;
						case 4:{	attr = 4;	}	break;
					}
				}break;
			}
			return attr;
		}

		// リーダー属性を考慮する(空情報のスロットに入れる属性)
		public int getAttrEmpty(int deckIndex){
			// Ignores the leader and maps 1 to 5 directly to attributes 1 to 5; any other index
			// yields 0. Index 5 gets an attribute even though card_serial_ids has no slot 5.
			int attr				= 0;								// たどり着く属性
			
			switch(deckIndex){
				case 1:{	attr = 1;	}	break;										// 火
				case 2:{	attr = 2;	}	break;										// 水
				case 3:{	attr = 3;	}	break;										// 風
				case 4:{	attr = 4;	}	break;										// 光
				case 5:{	attr = 5;	}	break;										// 闇
			}
			return attr;
		}

		// コスト合計値を計算する
		public int getTotalCost(){
			// Sums slots 0 to 4, leader included. An empty slot adds whatever Doc returns for
			// serial 0.
			int card0_cost = getCardCost(0);
			int card1_cost = getCardCost(1);
			int card2_cost = getCardCost(2);
			int card3_cost = getCardCost(3);
			int card4_cost = getCardCost(4);
			int total	= card0_cost + card1_cost + card2_cost + card3_cost + card4_cost;
			return total;
		}

		// コストオーバーかチェック
		public bool isCostOver(){
			
			// Computes the same total as getTotalCost. A total exactly equal to Doc.getCost() does
			// not count as over.
			int total	= getCardCost(0) + getCardCost(1) + getCardCost(2) + getCardCost(3) + getCardCost(4);
			int myCost	= Doc.getCost();
			
			if(total > myCost){	return true; }
			else{ 				return false;}
		}
		
		// 属性:ildx=0
		// コストを満たすかぎり、積極的に高レアをつめる
		public void autoSelectCard(int cardindex, int attribute, int capacity_level){
			
			// 1コスト > 5コスト > 10コスト > 20コスト > 45コスト の順にアサインする
			int[]			card_costs = new int[]{1, 5, 10, 20, 45};	
			
			// capacity_level indexes card_costs, so 0 means cost 1 and 4 means cost 45. The loop
			// below lowers it until a pick fits the budget or the level drops below 0.
			if((cardindex < 0) || (cardindex >= card_serial_ids.Length)){	return;	} 

			while((capacity_level >= 0) && (capacity_level < card_costs.Length)){
				// Candidates have exactly this cost and this attribute, highest attack first.
				List<CardInfo> 	list						= Doc.getMyCardList(card_costs[capacity_level], attribute);
				list.Sort((CardInfo card1, CardInfo card2) => card2.attack - card1.attack);
				int	serial									= 0;
				if(list.Count > 0){
					// 自分より低いindexのデッキと被ったら、いれない
					bool fugo = false;												// 空きカードが無くなったとき(列全てのカードコストが該当シーンのコストを下回っているとき)trueにする
					// Picks the first candidate whose serial is not already in any slot, including
					// this slot and the leader slot. The inner scan breaks on a duplicate and sets
					// fugo only when it reaches the last slot without finding one.
					for(int i = 0; i < list.Count; i++){
						for(int j = 0; j < card_serial_ids.Length; j++){			// ロールチェックのためだけに用いるので、受け取ったcardindex番は[0]が入っている想定
																					// 自分より低いindexのデッキと被ったらNG
							if(card_serial_ids[j] == list[i].serial){ break; }
							// 配列の終わりまで一致したことがない(かぶっていない)
							if(j >= (card_serial_ids.Length - 1)){
								fugo = true;										// 空きスロットが見つかった
								// 空きスロットへコストがMAXのものを挿入する
								if(list[i].cost != card_costs[capacity_level]){ break; } // 求めたコストじゃない場合はこのロール内では試行しない
								serial = list[i].serial;
							}
						}
						if(fugo){ break; }
					}
					// Runs only when candidates existed; an empty list leaves the slot's previous
					// serial in place.
					card_serial_ids[cardindex] = serial;
				}
				
				// コストオーバーしていないかチェック
				if(isCostOver()){
					// Over the limit: empty the slot and retry one cost step lower. Past cost 1
					// the loop ends with the slot empty.
					card_serial_ids[cardindex] = 0;
					capacity_level--;
				}
				else{
					
					// コスト上限とコスト合計値の差を計算し、差が1コスト以下なら、空スロットにそれを検索して入れる
					int sub		= Doc.getCost() - getTotalCost();
					// 一回りコスト下げるため、インデックス-1にする
					int captmp	= capacity_level - 1;
					// captmp is the next lower cost step, with a floor of 0.
					if(captmp < 0) { captmp = 0; }
					
					// コストが残り1以下なら、1コストのカードなどを入れてしまう
					// コスト絞る仕様は削除
					if((cardindex == 1) && (sub < card_costs[captmp])){
						// For slots 1 to 3: if the remaining budget is below the next lower cost
						// and a later slot is still empty, this slot is picked again one step
						// cheaper. Example: budget 50, total 48 after a 20-cost pick in slot 1,
						// sub 2 < 10 and slot 2 empty, so slot 1 retries at cost 10.
						if(isEmptyCard((cardindex+1), getAttr(cardindex+1), captmp)){ capacity_level--; continue;}
						if(isEmptyCard((cardindex+2), getAttr(cardindex+2), captmp)){ capacity_level--; continue;}
						if(isEmptyCard((cardindex+3), getAttr(cardindex+3), captmp)){ capacity_level--; continue;}
					}
					// コストが残り2以下なら、1コストと2コストのカードなどを入れてしまう
					if((cardindex == 2) && (sub < card_costs[captmp])){
						if(isEmptyCard((cardindex+1), getAttr(cardindex+1), captmp)){ capacity_level--; continue;}
						if(isEmptyCard((cardindex+2), getAttr(cardindex+2), captmp)){ capacity_level--; continue;}
					}
					// コストが残り3以下なら、1コストと2コストと3コストのカードを入れてしまう
					if((cardindex == 3) && (sub < card_costs[captmp])){
						if(isEmptyCard((cardindex+1), getAttr(cardindex+1), captmp)){ capacity_level--; continue;}
					}
					
					// The pick fits and no later slot needs room, so it is kept.
					break;
				}
			}
			
			Debug.LogWarning("カードセット: CARD_INDEX=" + cardindex + ", COST=" + getCardCost(cardindex));
		}
		
		// 空かどうかチェック(cardindex...0から開始)
		public bool isEmptyCard(int cardindex, int attribute, int capacity_level){
			// 1コスト > 5コスト > 20コスト > 45コスト の順にアサインする
			int[]			card_costs = new int[]{1, 5, 10, 20, 45};	
			
			// The answer depends only on cardindex and the stored serial: an in-range slot holding
			// 0 is empty, and an out-of-range index is never empty.
			if(cardindex < 0)						{	return false;	} 
			if(cardindex >= card_serial_ids.Length)	{	return false;	} 

			// capacity_level is clamped to 0 to 4 before indexing card_costs, so callers may pass
			// i - 1 = -1.
			if(capacity_level < 0) 					{	capacity_level = 0;								}
			if(capacity_level >= card_costs.Length)	{	capacity_level = card_costs.Length - 1;			}

			List<CardInfo> 	list	= Doc.getMyCardList(card_costs[capacity_level], attribute);
			
			// 呼び出し元で空きスロットのみを指定しているクエリをしているから、コストがかちかち入ってるか
			// 空いてるかどうかは判定しない

			// リーダーを除いたカードも空かどうかを調べる
			if(card_serial_ids[cardindex] == 0){	return true;	}
			return false;
		}
		
		// 属性を考慮したうえで、一番がっ入ってる(コスト上限値を超えない範囲で)
		// バトルデバックのキーを押すと呼び出される
		// デバック用のキーだけど、ソースはリリースのため、このメソッドが最初に呼びされた直後に、防御しない
		public void autoEditDeck(){
			
			// デバッグ処理：キーロールオーバーチェック
			Debug.LogWarning("自動編成　開始");
			
			// 1コスト > 5コスト > 10コスト > 20コスト > 45コスト の順にアサインする
			int[]			card_costs = new int[]{1, 5, 10, 20, 45};
			
			int leaderCardAttr		= getCardAttr(0);					// リーダーカードの属性

			// 各コスト毎にトライしていく
			for(int i = card_costs.Length-1; i >= 0; i--){
		
				// カードをリセット
				for(int j = 1; j < card_serial_ids.Length; j++){
					// Each attempt clears the member slots and keeps the leader, so a rejected
					// attempt leaves nothing behind.
					card_serial_ids[j] = 0;
				}
				
				// カードを選定
				for(int j = 1; j < card_serial_ids.Length; j++){
					// Slot j asks for the attribute getAttr assigns it, starting at cost step i;
					// autoSelectCard may step lower itself.
					int attr = getAttr(j);
					autoSelectCard(j, attr, i);
				}
				
				// コストオーバーしていないかチェック
				if(isCostOver()){
					Debug.LogWarning("コストオーバー　やりなおし");
					continue;
				}
				else{
					
					// カードの詰めかたが足りているかどうか
					bool	sukasuka	= false;									// アッシーなし(未設定ならtrue)
					int		emptyCount	= 0;										// アッシーカードの中でもっとも配列の若い数
					for(int j = 1; j < card_serial_ids.Length; j++){
						int attr = getAttr(j);
						// Records whether any member slot is still empty, and the first such
						// index. An emptyCount of 0 means none, because member slots start at 1.
						if(isEmptyCard(j, attr, (i - 1))){
							sukasuka = true;
							if(emptyCount == 0){ emptyCount = j;}
						}
					}

					int loop = 0;		// 低い列にいれるカードのためのループ数
					if(sukasuka){
						// Fills the remaining slots from the first empty one using cards of any
						// attribute, highest attack first. This loop changes the outer counter i:
						// a successful fill resets i to 4 for the next slot, and running out of
						// candidates at one cost lowers i by one.
						for(int j = emptyCount; j < card_serial_ids.Length; ){
							
							// アッシーがあったが、今現在の配列に設定できるカードがなくなった(これ以上ロールしても詰めれないことがわかったから打ち切り)
							if(i < 0){	break; }
							
							// コスト1以下のカードをリクエストする
							List<CardInfo> 	list	= Doc.getMyCardList(card_costs[i]);
							// Unlike autoSelectCard, this path checks for a null list before
							// sorting.
							if(list == null){ break; }										// 該当カードがない場合はリスト取得失敗でnullとなって返ってくる
							list.Sort((CardInfo card1, CardInfo card2) => card2.attack - card1.attack);
							
							if(list.Count <= 0){ break;}									// 該当カードがない場合は取得失敗でリスト件数0になって返ってくる
							
							// loop chooses which candidate's attribute to request, so attributes
							// are tried in attack order. autoSelectCard may step the cost lower
							// within its own call.
							autoSelectCard(j, list[loop].attribute, i);
							// カードが見つかったかチェック
							if(isEmptyCard(j, list[loop].attribute, i) == false){ 
								i = card_costs.Length-1; 
								loop = 0;
							}
							else{
								// Not filled: try the next candidate's attribute, and after the
								// last candidate drop one cost step.
								loop++;
								if(loop > (list.Count - 1)){
									i = i - 1;
									loop = 0;
								}			// もう詰められないと判断したら、外のループへ抜けていく
								
								// それでも見つからなかったら空きカードが残る
								if(j == (card_serial_ids.Length - 1) && (i <= 0)){ 
									// Stops when the last slot still cannot be filled at the
									// lowest step; that slot stays empty.
									break;
								}
								// Skips j++, so the same slot is retried until it fills or i runs
								// out.
								continue;
							}
							j++;
						}
						
						// コストオーバーチェック
						if(isCostOver()){
							Debug.LogWarning("コストオーバー　やりなおし");
                            // Over budget after filling: resume the outer loop, which decrements
                            // whatever value i now holds.
                            continue;
                        }
					}
					// Within budget, or no slot was empty: keep this deck and stop.
					break;
				}
			}
		}
	}
	#endregion

	#region//=== フレンドデータ ==================================================================
	
	// フレンドデータ
	public class MyFriendInfo
	{
		/// <summary>
		/// Plain record of a friend's profile and leader card; the constructor fills nothing, so
		/// strings start as null.
		/// </summary>
		public MyFriendInfo(){
		}
		public int					FriendUserID				{ get; set; }		// ユーザのランクを中間計算するために使用するフレンドのユーザID
		public int					Lv							{ get; set; }		// レベル
		public string				UserName					{ get; set; }		// ユーザ名
		public int					LeaderCardSerial			{ get; set; }		// リーダーカードのシリアルID
		public int					LeaderCardID				{ get; set; }		// リーダーカードのID
		public int					LeaderCardAttr				{ get; set; }		// リーダーカードの属性
		public string				LeaderCardName				{ get; set; }		// リーダーカードの名称
		public int					LeaderCardCost				{ get; set; }		// リーダーカードのコスト
		public int					LeaderCardLv				{ get; set; }		// リーダーカードのレベル
		public int					LeaderCardHP				{ get; set; }		// リーダーカードのHP
		public int					LeaderCardAtk				{ get; set; }		// リーダーカードのアタック
		public int					LeaderCardHeal				{ get; set; }		// リーダーカードのヒール
		public int					LeaderCardNeedExp			{ get; set; }		// リーダーカードの必要EXP
		public int					LeaderCardLvMax				{ get; set; }		// リーダーカードのレベル上限値
		public int					LeaderCardExp				{ get; set; }		// リーダーカードの現在のEXP
		public string				LSkillName					{ get; set; }		// リーダーカードのスキル名
		public string				LSkillDet					{ get; set; }		// リーダーカードのスキル説明
		public string				FLSkillName					{ get; set; }		// フレンドリーダースキル名
		public string				FLSkillDet					{ get; set; }		// フレンドリーダースキル説明
	}

	#endregion
	#region//=== 受信箱 ====================================================
	public partial class MailBoxInfo
	{
		/// <summary>
		/// The class is declared partial, so other parts of MailBoxInfo may add members; this
		/// constructor sets nothing.
		/// </summary>
		public MailBoxInfo(){}
		public int				serialID					{ get; set; }
		public int				itemType					{ get; set; }
		public int				sendUserID					{ get; set; }
		public string			userName					{ get; set; }
		public int				level						{ get; set; }
		public MsgType			msgType						{ get; set; }
		public string			msgTitle					{ get; set; }
		public string			msgHead						{ get; set; }
		public string			msg							{ get; set; }
		public int				recvTime					{ get; set; }
		public int				cardID						{ get; set; }
		public int				cardAttr					{ get; set; }
		public int				cardLv						{ get; set; }
		public int				readFlag					{ get; set; }
	}
	#endregion
}
