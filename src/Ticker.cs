/*
 * Shows a one-line scrolling message on the main layout, with the text chosen by the current
 * scene. The constructor places a text object at X 640 on that layout. setupTicker maps the scene
 * name and the deck-box or gacha state to an ID, looks that ID up in the ticker master table, then
 * sets the text and the scroll period. update, called once per tick, moves the text left by 2
 * units and wraps it. setupTicker writes to the text object without checking it, so the
 * constructor must have found the main layout.
 */
using UnityEngine;
using WelteNix;
using GameScene;
using User;

/// <summary>
/// ティッカークラス
/// </summary>
public class Ticker
{
	GmObjText  m_tickerText;
	GmObjLayout m_lyt;
	int m_scrollX;
	int m_tickerHomePosX;
	int m_scrollMaxX;

	/// <summary>
	/// コンストラクタ
	/// 最上位レイアウトのtopﾚｲﾔｰにｵﾌﾞｼﾞｪｸﾄを生成する
	/// </summary>
	public Ticker()
	{
		m_lyt = Main.GetLytMain();
		// This X is where each scroll cycle starts; it equals the 640 width given to the text
		// object below.
		m_tickerHomePosX = 640;
		m_scrollMaxX     = m_tickerHomePosX;
		if ( m_lyt != null ) {
			GmObjDraw.LAYER layer = m_lyt.layer;
			GmObjDraw.ANCHOR anchor = GmObjDraw.ANCHOR.TOP_LEFT;
			m_tickerText = new GmObjText("Ticker", "", layer, 128, 0, 0, 640, 50, 20, anchor, GmObjText.ALIGN.LEFT, true, false, false);
			m_lyt.AddObject(m_tickerText);
			m_tickerText.posX = m_tickerHomePosX;
			m_tickerText.posY = 645;
			// The initial period is the start X plus the text width. setupTicker replaces it with
			// a value based on the message length.
			m_scrollMaxX     += (int)m_tickerText.sizeWidth;
		}
		m_scrollX = 0;
	}

	/// <summary>
	/// テキスト
	/// </summary>
	public GmObjText tickerText {
		get
		{
			return m_tickerText;
		}
	}

	/// <summary>
	/// 現シーンからティッカーID取得
	/// </summary>
	/// <returns></returns>
	private int getTickerID()
	{
		// The current scene must be a Scene: otherwise the cast gives null and reading its name
		// throws.
		Scene scene = GmMain.GetSceneManager().currentScene as Scene;
		string sceneName = scene.name;
		Scene.AnchorScene anchorScene = Scene.gAnchorScene;
		// Both card-select flags are read before the chain, whether or not the current scene needs
		// them.
		bool isLeaderCardSelect = SceneDeckCardBox.isLeaderCardSelect();
		bool isSubCardSelect    = SceneDeckCardBox.isSubCardSelect();

		// ティッカーID
		if (sceneName == "SCENE_N_QUEST")
		{
			return 1;
		}
		else if (sceneName == "SCENE_S_QUEST")
		{
			return 30;
		}
		else if (sceneName == "SCENE_CN_QUEST")
		{
			return 31;
		}
		else if (sceneName == "SCENE_CS_QUEST")
		{
			// CN and CS quests share ID 31, just as the three help scenes further down share 40.
			return 31;
		}
		else if (sceneName == "SCENE_SELECT_SUPPORT")
		{
			return 32;
		}
		else if (sceneName == "SCENE_SELECT_DECK")
		{
			return 33;
		}
		else if (sceneName == "SCENE_DECK")
		{
			return 2;
		}
		else if (sceneName == "SCENE_DECK_FORMATION")
		{
			return 3;
		}
		else if (SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.Formation && sceneName == "SCENE_DECK_CARD_BOX" && isLeaderCardSelect)
		{
			// Branches are tried top to bottom and the first match wins. So a Formation box with
			// leader selection returns 4, even when the anchor scene is DeckEvolve.
			return 4;
		}
		else if (SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.Formation && sceneName == "SCENE_DECK_CARD_BOX" && isSubCardSelect)
		{
			return 5;
		}
		else if (sceneName == "SCENE_DECK_DETAIL")
		{
			return 6;
		}
		else if (SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.SynchroBaseCard && sceneName == "SCENE_DECK_CARD_BOX")
		{
			return 7;
		}
		else if (SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.SelectSynchroMulti && sceneName == "SCENE_DECK_CARD_BOX")
		{
			return 10;
		}
		else if (SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.SelectSynchroMaterial && sceneName == "SCENE_DECK_CARD_BOX")
		{
			return 9;
		}
		else if (anchorScene == Scene.AnchorScene.DeckEvolve && sceneName == "SCENE_DECK_CARD_BOX")
		{
			// This is reached only when no earlier card-box branch matched. Because it comes
			// before the Cashex and Default checks, a DeckEvolve anchor takes priority over those
			// modes.
			return 12;
		}
		else if (sceneName == "SCENE_DECK_SYNCHRO")
		{
			return 8;
		}
		else if (sceneName == "SCENE_DECK_EVOLVE")
		{
			return 13;
		}
		else if (sceneName == "SCENE_DECK_CARD_BOX" && SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.Cashex)
		{
			return 14;
		}
		else if (sceneName == "SCENE_DECK_CARD_BOX" && SceneDeckCardBox.BoxMode == DeckLayout.LayoutDeckCardBox.Mode.Default)
		{
			return 15;
		}
		else if (sceneName == "SCENE_DECK_WEPON")
		{
			return 16;
		}
		else if (sceneName == "SCENE_SHOP")
		{
			return 17;
		}
		else if (sceneName == "SCENE_GETCORE")
		{
			return 18;
		}
		else if (sceneName == "SCENE_SHOP_WEAPON")
		{
			return 19;
		}
		else if (sceneName == "SCENE_GACHA_TOP")
		{
			return 20;
		}
		else if (sceneName == "SCENE_GACHA" && SceneGacha.gachaType == GameScene.GachaType.Limited)
		{
			return 21;
		}
		else if (sceneName == "SCENE_GACHA" && SceneGacha.gachaType == GachaType.Event)
		{
			return 22;
		}
		else if (sceneName == "SCENE_FRIEND")
		{
			return 23;
		}
		else if (sceneName == "SCENE_FRIEND_LIST")
		{
			return 24;
		}
		else if (sceneName == "SCENE_FRIEND_IDSEARCH")
		{
			return 25;
		}
		else if (sceneName == "SCENE_FRIEND_INBOX")
		{
			return 26;
		}
		else if (sceneName == "SCENE_FRIEND_SENDMAIL")
		{
			return 27;
		}
		else if (sceneName == "SCENE_FRIEND_PRESENT")
		{
			return 28;
		}
		else if (sceneName == "SCENE_ETC_TOP")
		{
			return 29;
		}
		else if (sceneName == "SCENE_SHOP_RECOVER")
		{
			return 34;
		}
		else if (sceneName == "SCENE_SHOP_EXCARD")
		{
			return 35;
		}
		else if (sceneName == "SCENE_SHOP_EXFRIEND")
		{
			return 36;
		}
		else if (sceneName == "SCENE_ETC_COLLECTION_CARD")
		{
			return 37;
		}
		else if (sceneName == "SCENE_ETC_COLLECTION_WEAPON")
		{
			return 38;
		}
		else if (sceneName == "SCENE_ETC_SETTING")
		{
			return 39;
		}
		else if (sceneName == "SCENE_ETC_HELP")
		{
			return 40;
		}
		else if (sceneName == "SCENE_ETC_HELP_MESSAGE")
		{
			return 40;
		}
		else if (sceneName == "SCENE_ETC_HELP_TOPICS")
		{
			return 40;
		}
		else if (sceneName == "SCENE_ETC_SUPPORT_SECRET")
		{
			return 41;
		}
		else if (sceneName == "SCENE_ETC_TERMSOFUSE")
		{
			return 42;
		}

		// Any unmatched scene gives 0, and setupTicker looks it up like any other ID. If no row is
		// found, the message stays empty.
		return 0;
	}

	/// <summary>
	/// ティッカーセットアップ
	/// </summary>
	public void setupTicker()
	{
		int tickerID = getTickerID();
		string tickerMessage = string.Empty;
		// ティッカーID取得
		User.SQLiteModule.MstDB.mst_ticker_data lDataTicker = User.SQLiteModule.MstDB.mst_ticker_table.Instance().FindFromPrimaryKey(tickerID);
		if (lDataTicker != null) {
			tickerMessage = lDataTicker.TickerText;
		}
		
		m_tickerText.SetText(tickerMessage);
		// The period allows 20 units per character. A 30-character message gives 640 + 30 × 20 =
		// 1240, and an empty one gives 640.
		m_scrollMaxX = 640 + tickerMessage.Length * 20;
	}

	/// <summary>
	/// 流す
	/// </summary>
	public void update()
	{
		if ( m_lyt == null ) {
			return;
		}
		// The remainder is taken before subtracting. With a period of 1240, X runs from 640 down
		// to 640 - 1238 = -598, then jumps back to 640 when m_scrollX reaches 1240.
		m_tickerText.posX = m_tickerHomePosX - m_scrollX % m_scrollMaxX;
		// m_scrollX is never reset; only its remainder above affects the position.
		m_scrollX += 2;
	}
}
