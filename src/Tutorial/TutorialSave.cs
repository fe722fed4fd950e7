/*
 * Holds the tutorial's progress state in a lazily created singleton: the current phase, an enable
 * flag, and ten extra booleans for the deck-edit and synchro phases. initialize resets everything
 * and applies the debug switch, then UpdateProgressSv overwrites the phase from the stored user
 * record. isTutorial answers phase checks only while the tutorial is enabled. The class also fills
 * the battle data for the tutorial quest battle from the player's deck.
 */
using UnityEngine;
using Task;
using BattleSystem;

namespace Tutorial
{
public class TutorialSave
{
	//固有のチュートリアル用WWWID
	private const int WWWID_TUTORIAL  =  0x0000ff00;
	
	//流用用トリガーはTUTORIAL_PHASEに直接アクセスする
	//保存し切れなかったものは個別に保存フラグを持つ
	bool FLAG_DECK_EDIT_00;
	bool FLAG_DECK_EDIT_01;
	bool FLAG_DECK_EDIT_02;
	bool FLAG_DECK_EDIT_03;
	bool FLAG_DECK_EDIT_04;

	bool FLAG_SYNCHRO_00;
	bool FLAG_SYNCHRO_01;
	bool FLAG_SYNCHRO_02;
	bool FLAG_SYNCHRO_03;
	bool FLAG_SYNCHRO_04;
	
	//以下メンバ変数
	private TUTORIAL_PHASE m_phase;
	private bool m_tutorialEnable;
	
	private TutorialSave()
	{
	}
	
	private static TutorialSave instance = null;
	//チュートリアルデータ（セーブ）のシングルトン
	//アクセス
	public static TutorialSave Instance
	{
		get
		{
			if( instance == null )
			{
				instance = new TutorialSave();
			}

			return instance;
		}
	}
	
	//パラメータのチェックとセット
	public bool FlagCheck(TUTORIAL_PHASE phase,int FlagNo)
	{
		//デッキ編成
		if(phase == TUTORIAL_PHASE.DECK_EDIT)
		{
			// Only flag numbers 0 to 4 of DECK_EDIT and SYNCHRO are stored, and any other phase or
			// number reads as false.
			switch(FlagNo)
			{
			case 0:
				return FLAG_DECK_EDIT_00;
			case 1:
				return FLAG_DECK_EDIT_01;
			case 2:
				return FLAG_DECK_EDIT_02;
			case 3:
				return FLAG_DECK_EDIT_03;
			case 4:
				return FLAG_DECK_EDIT_04;
			default:
				break;
			}
		}
		//シンクロ
		if(phase == TUTORIAL_PHASE.SYNCHRO)
		{
			switch(FlagNo)
			{
			case 0:
				return FLAG_SYNCHRO_00;
			case 1:
				return FLAG_SYNCHRO_01;
			case 2:
				return FLAG_SYNCHRO_02;
			case 3:
				return FLAG_SYNCHRO_03;
			case 4:
				return FLAG_SYNCHRO_04;
			default:
				break;
			}
		}
		return false;
	}
	
	public void SetFlag(TUTORIAL_PHASE phase,int FlagNo , bool Flag)
	{
		//デッキ編成
		if(phase == TUTORIAL_PHASE.DECK_EDIT)
		{
			// Writes for other phases, or for numbers outside 0 to 4, have no effect.
			switch(FlagNo)
			{
			case 0:
				FLAG_DECK_EDIT_00 = Flag;
				break;
			case 1:
				FLAG_DECK_EDIT_01 = Flag;
				break;
			case 2:
				FLAG_DECK_EDIT_02 = Flag;
				break;
			case 3:
				FLAG_DECK_EDIT_03 = Flag;
				break;
			case 4:
				FLAG_DECK_EDIT_04 = Flag;
				break;
			default:
				break;
			}
		}
		//シンクロ
		if(phase == TUTORIAL_PHASE.SYNCHRO)
		{
			switch(FlagNo)
			{
			case 0:
				FLAG_SYNCHRO_00 = Flag;
				break;
			case 1:
				FLAG_SYNCHRO_01 = Flag;
				break;
			case 2:
				FLAG_SYNCHRO_02 = Flag;
				break;
			case 3:
				FLAG_SYNCHRO_03 = Flag;
				break;
			case 4:
				FLAG_SYNCHRO_04 = Flag;
				break;
			default:
				break;
			}
		}
	}

	//初期化
	public virtual void initialize()
	{
		FLAG_DECK_EDIT_00 = false;
		FLAG_DECK_EDIT_01 = false;
		FLAG_DECK_EDIT_02 = false;
		FLAG_DECK_EDIT_03 = false;
		FLAG_DECK_EDIT_04 = false;
		FLAG_SYNCHRO_00 = false;
		FLAG_SYNCHRO_01 = false;
		FLAG_SYNCHRO_02 = false;
		FLAG_SYNCHRO_03 = false;
		FLAG_SYNCHRO_04 = false;
	
		// Each call resets the phase to CHARAENTRY, so UpdateProgressSv must run after this for
		// saved progress to take effect.
		m_phase = TUTORIAL_PHASE.CHARAENTRY;
		m_tutorialEnable = true;
		
		//デバッグフラグによってチュートリアル有効化/無効化
		if(!GmMain.debugFlag_tutorialEnable)
		{
			//チュートリアル無効化
			m_tutorialEnable = false;
		}

		if(m_phase == TUTORIAL_PHASE.TUTORIAL_DISABLE)
		{
			//クリア済みはチュートリアル無効
			m_tutorialEnable = false;
		}
		UnityEngine.Debug.LogWarning("チュートリアルセーブデータを初期化" + "\n"
		+ "フェーズ=" + m_phase + "\n"
		+ "チュートリアル有効フラグ=" + m_tutorialEnable );
	}
	
	//ユーザーデータからチュートリアルが終わったかどうか調べる
	public bool user_data_isTutorialClear()
	{
		User.SQLiteModule.UserDB.user_data_data userData;
		userData = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
		if(userData == null)
		{
			//データがなければ問答無用でスキップ
			return true;
		}
		// Only the exact value 1 counts here, whereas UpdateProgressSv treats any TutorialClear
		// above 0 as cleared.
		if(userData.TutorialClear == 1)
		{
			//でもデータあるときは、チュートリアルクリアしてたらスキップ
			return true;
		}
		return false;
	}
	
	//ユーザーデータからフェーズを更新
	public void UpdateProgressSv()
	{
		User.SQLiteModule.UserDB.user_data_data userData;
		userData = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);
		if(userData == null)
		{
			UnityEngine.Debug.LogWarning("ユーザーデータ見つかってない");
			return;
		}

		//フェーズ設定する場合
		int num = userData.TutorialNum;
		// Stored numbers 0 to 12 are cast straight to a phase, so 3 becomes (TUTORIAL_PHASE)3.
		// Values outside that range leave the current phase unchanged.
		if(0 <= num && num <= 12)
		{
			m_phase = (TUTORIAL_PHASE)num;
			UnityEngine.Debug.LogWarning("チュートリアル フェーズセット[" + m_phase + "]");
		}
		
		//クリアしてたら強制的にオフ
		int clear = userData.TutorialClear;
		// This check runs after the phase assignment, so a cleared record wins even when
		// TutorialNum was valid. An uncleared record never re-enables the tutorial here.
		if(clear > 0)
		{
			m_phase = TUTORIAL_PHASE.TUTORIAL_DISABLE;
			m_tutorialEnable = false;
			UnityEngine.Debug.LogWarning("チュートリアル しない");
		}
	}
	
	//チュートリアルを無効化する
	public void TutorialDisable()
	{
		// Both values change together, so isTutorial returns false for every phase, including
		// TUTORIAL_DISABLE itself.
		m_tutorialEnable = false;
		m_phase = TUTORIAL_PHASE.TUTORIAL_DISABLE;
	}
	
	//チュートリアル戦闘用　データ設定
	public void QuestBattle_Setup()
	{
		GameDocument.Doc.BatData_setup();
		
		int enemyHpMaxTotal = 0;
		// Reads player deck entries (0, 0) to (0, 4) and copies each card's ID, serial, attack and
		// recovery into battle slot i while summing HP. For HP values 100, 200, 150, 120 and 130
		// the total is 700.
		for(int i=0;i<5;i++)
		{
			int CardID_serial = GameDocument.Doc.PlayerDeck_getCardID_serial(0,i);
			int CardID = GameDocument.Doc.PlayerDeck_getCardID(0,i);
			int atk = GameDocument.Doc.MyCard_getCardAtk(CardID_serial);
			int recover = GameDocument.Doc.MyCard_getCardHeal(CardID_serial);
			int hp = GameDocument.Doc.MyCard_getCardHP(CardID_serial);
			Debug.LogWarning("serial=" + CardID_serial + ", hp=" + hp);
			
			GameDocument.Doc.BatData_setCardID(i,CardID);
			GameDocument.Doc.BatData_setCardID_serial(i,CardID_serial);
			GameDocument.Doc.BatData_setCardAtk(i,atk);
			GameDocument.Doc.BatData_setCardRecover(i,recover);
			
			enemyHpMaxTotal += hp;
		}
		// The summed HP becomes both the maximum and the current player HP, so the battle starts
		// at full health.
		GameDocument.Doc.BatData_setPlayerHPMax(enemyHpMaxTotal);
		GameDocument.Doc.BatData_setPlayerHP(enemyHpMaxTotal);
		// Card-type slots run from 0 to 5, one more slot than the deck entries filled above.
		GameDocument.Doc.BatData_setCardType(0,1);
		GameDocument.Doc.BatData_setCardType(1,0);
		GameDocument.Doc.BatData_setCardType(2,0);
		GameDocument.Doc.BatData_setCardType(3,0);
		GameDocument.Doc.BatData_setCardType(4,0);
		GameDocument.Doc.BatData_setCardType(5,2);

		GameDocument.Doc.UserData_Update();	//リーダースキルへの依存を解消するために再計算
		GameDocument.Doc.CreateCardField();
		GameDocument.Doc.BatData_Update();
	}
	
	//指定したフェーズが有効かどうかを返す
	public virtual bool isTutorial(TUTORIAL_PHASE phase)
	{
		//チュートリアルが無効化されてたら無問答で戻る
		if(!m_tutorialEnable) 
		{
			return false;
		}
		// Only an exact match with the current phase counts, and earlier or later phases return
		// false.
		if(m_phase == phase) 
		{ 
			//進行フェーズが現在のフェーズと同一かどうか
			return true; 
		}
		
		return false;
	}
	
	//チュートリアルが有効になっているかどうかを返す
	public bool isTutorialEnable()
	{
		return m_tutorialEnable;
	}
	
	public virtual void update()
	{
	}

	//フェーズを強制的に切り替える
	public virtual void setNextPhase(TUTORIAL_PHASE phaseNext)
	{
		// Only the phase changes and the enable flag is left as it is, so a disabled tutorial
		// stays disabled.
		m_phase = phaseNext;
		UnityEngine.Debug.LogWarning("チュートリアル フェーズセット[" + m_phase + "]");
	}
}
}
