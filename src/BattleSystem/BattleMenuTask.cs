/*
 * Runs one battle menu screen at a time as a state machine driven by update(). Each menu object is
 * initialised, faded in, updated, faded out and finalised in turn. The static Open/Close/notify
 * calls only record a requested menu name on the single live instance. The switch itself happens
 * later: during UPDATE, update() sees the request differ from the active name and walks through
 * FADE_OUT and FINALIZE before building the new menu. A full-screen dark sprite is made in init
 * and driven through static visibility and alpha helpers, and every static helper does nothing or
 * returns false/0 when no instance is live.
 */
using UnityEngine;

namespace BattleSystem{
////////////////////////////////////////////////////////////////

/*
 * メニューを表示するクラス.
 */

public class BattleMenuTask: Task.BattleTask
{
	//! メニュー名.
	public enum MenuSceneName
	{
		None = 0,
		HomeMenu,
		SoundSetting,
		GetItem,
		Giveup,
		GameOverDialog,
		GameOverDialog_NoMoney,
		GameOverDialog_Confirm,
		ConfirmSkill,
		WeaponDetail,
		Shop,
		ShopCore,
	};
	/// <summary>
	/// m_activeMenuName is the menu currently built; m_nextMenuName is the requested one, and any
	/// difference between them during UPDATE starts closing the current menu.
	/// </summary>
	private MenuSceneName	m_activeMenuName;
	private MenuSceneName	m_nextMenuName;

	public enum SceneState
	{
		UNKNOWN = 0,
		INIT,
		FADE_IN,
		UPDATE,
		FADE_OUT,
		FINALIZE,
	};
	private SceneState	m_scState;
	/// <summary>
	/// A state set in m_scStateNext takes effect only at the start of the next update, so each
	/// state runs for at least one frame.
	/// </summary>
	private SceneState	m_scStateNext;
	/// <summary>
	/// True only during the first update after a state change; it is cleared at the end of every
	/// update and read through isFirst.
	/// </summary>
	private bool		m_scChangeFlag;

	//! 真っ黒スプライト.
	private WelteNix.GmObjSprite	m_black;
	private MenuSceneBase	m_menu;

	//! 自分のインスタンス.
	private static BattleMenuTask gSelf;

	/*
	 * コンストラクタ.
	 */
	public BattleMenuTask() : base()
	{
	}

	/*
	 * 初期化処理.
	 */
	public override void init()
	{
		gSelf = this;

		// A placeholder menu so the first INIT/FADE_IN pass has a valid object before any menu is
		// requested.
		m_menu = new MenuSceneNone();

		m_scState = SceneState.UNKNOWN;
		// UNKNOWN versus INIT guarantees the first update sees a state change, runs INIT and
		// raises the change flag.
		m_scStateNext = SceneState.INIT;
		m_activeMenuName = MenuSceneName.None;
		m_nextMenuName = MenuSceneName.None;

		m_black = new WelteNix.GmObjSprite(
			"Menu_black",
			"SystemGraphic/PopUp/black_bg",
			null,
			0,
			WelteNix.GmObjDraw.LAYER.USER_03,
			1,
			320.0f,
			480.0f,
			0.0f, 0.0f,
			WelteNix.GmObjDraw.ANCHOR.TEXTURE_OFFSET,
			0.8f,
			false,
			0.0f, 0.0f, false, false
		);
		GameScene.SceneBattle.AddObject(m_black);
		// The constructor's 320x480 size is overridden afterwards to 1280 by 2560 (640*4).
		m_black.sizeWidth  = 1280.0f;
		m_black.sizeHeight = 640.0f*4.0f;
		MyDebug.UNUSED_VARIABLE(m_scChangeFlag);
	}

	/*
	 * 終了処理.
	 */
	public override void finalize()
	{
		gSelf = null;
	}

	/*
	 * 動作処理.
	 */
	public override void update()
	{
		// シーン変更をチェック.
		if (m_scState != m_scStateNext) {
			m_scState = m_scStateNext;
			m_scChangeFlag = true;
		}

		// シーン別の動作.
		switch (m_scState) {
		case SceneState.INIT:
			m_menu.init();
			if (m_menu.layout != null) {
				// The layout stays hidden through INIT and is shown on the first FADE_IN frame.
				m_menu.layout.visible = false;
			}
			m_scStateNext = SceneState.FADE_IN;
			break;

		case SceneState.FADE_IN:
			bool	b = m_menu.fi();
			// Only the first FADE_IN frame turns the layout visible, right after fi() has run
			// once.
			if (m_scChangeFlag) {
				if (m_menu.layout != null) {
					m_menu.layout.visible = true;
				}
			}
			if (b) {
				m_scStateNext = SceneState.UPDATE;
			}
			break;

		case SceneState.UPDATE:
			m_menu.update();
			// Requests are seen only here, so a request made during a fade waits until the next
			// menu reaches UPDATE.
			if (m_activeMenuName != m_nextMenuName) {
				m_scStateNext = SceneState.FADE_OUT;
			}
			break;

		case SceneState.FADE_OUT:
			bool	f = m_menu.fo();
			if (f) {
				m_scStateNext = SceneState.FINALIZE;
			}
			break;

		case SceneState.FINALIZE:
			m_menu.finalize();
			// A game-over request is redirected when getCore() is 0 or less, e.g. core 0 opens
			// GameOverDialog_NoMoney instead.
			if (m_nextMenuName == MenuSceneName.GameOverDialog) {
				int core = GameDocument.Doc.getCore();
				if (core <= 0) {
					m_nextMenuName = MenuSceneName.GameOverDialog_NoMoney;
				}
			}
			m_activeMenuName = m_nextMenuName;
			switch (m_activeMenuName) {
			case MenuSceneName.None:
				m_menu = new MenuSceneNone();
				break;
			case MenuSceneName.HomeMenu:
				m_menu = new BattleMenuHome();
				break;
			case MenuSceneName.SoundSetting:
				m_menu = new BattleMenuSoundSetting();
				break;
			case MenuSceneName.Giveup:
				m_menu = new BattleMenuGiveup();
				break;
			case MenuSceneName.GetItem:
				m_menu = new BattleMenuGetItem();
				break;
			case MenuSceneName.GameOverDialog_NoMoney:
				m_menu = new BattleMenuGameOverDialog_NoMoney();
				break;
			case MenuSceneName.GameOverDialog_Confirm:
				m_menu = new BattleMenuGameOverDialog_Confirm();
				break;
			case MenuSceneName.GameOverDialog:
				m_menu = new BattleMenuGameOverDialog();
				break;
			case MenuSceneName.ConfirmSkill:
				m_menu = new BattleMenuConfirmSkill();
				break;
			case MenuSceneName.WeaponDetail:
				m_menu = new BattleMenuWeaponDetail();
				break;
			case MenuSceneName.Shop:
				m_menu = new BattleMenuShop();
				break;
			case MenuSceneName.ShopCore:
				m_menu = new BattleMenuShopCore();
				break;
			}
			// isMenuMode reads this name, so it reflects the built menu, not a pending request.
			m_menu.menuName = m_activeMenuName;
			// The new menu, including the None placeholder after closing, goes through the full
			// init/fade-in cycle.
			m_scStateNext = SceneState.INIT;
			break;
		}
		// シーン別の動作終了.
		m_scChangeFlag = false;

		// デバッグ用処理.
		if (Debug.GetKeyDown(KeyCode.Escape)) {
			// Escape requests the None menu just like CloseMenu.
			CloseMenu();
		}
	}

	/*
	 * 外部への要求.
	 */
	public override void receiveRequest(RequestParam req)
	{
	}

	/*
	 * このクラスの機能
	 */
	public static bool isMenuMode()
	{
		if (gSelf == null) {
			return false;
		}

		// Stays true while the last real menu fades out, because menuName only changes in
		// FINALIZE.
		if (gSelf.m_menu.menuName == MenuSceneName.None) {
			return false;
		}

		return true;
	}

	public static void OpenHomeMenu()
	{
		if (gSelf == null) {
			return;
		}

		gSelf.m_nextMenuName = MenuSceneName.HomeMenu;
	}

	public static void OpenGameOver()
	{
		if (gSelf == null) {
			return;
		}

		gSelf.m_nextMenuName = MenuSceneName.GameOverDialog;
	}

	public static void CloseMenu()
	{
		if (gSelf == null) {
			return;
		}

		gSelf.m_nextMenuName = MenuSceneName.None;
	}

	/// <summary>
	/// Requesting the name already active causes no transition.
	/// </summary>
	public static void notifyNextMenu(MenuSceneName menuName)
	{
		if (gSelf == null) {
			return;
		}
		gSelf.m_nextMenuName = menuName;
	}

	public static void OpenConfirmSkill(int cardindex)
	{
		if (gSelf == null) {
			return;
		}

		// The card index is stored statically before the menu object exists; that object is
		// created later, in FINALIZE.
		BattleMenuConfirmSkill.setCardIndex(cardindex);
		gSelf.m_nextMenuName = MenuSceneName.ConfirmSkill;
	}

	public static void OpenWeaponDetail()
	{
		if (gSelf == null) {
			return;
		}

		gSelf.m_nextMenuName = MenuSceneName.WeaponDetail;
	}

	public static void setVisibleBlack(bool visible)
	{
		if (gSelf == null) {
			return;
		}
		gSelf.m_black.visible = visible;
	}

	public static void setAlphaBlack(float alpha)
	{
		if (gSelf == null) {
			return;
		}
		gSelf.m_black.alpha = alpha;
	}

	public static float getAlphaBlack()
	{
		if (gSelf == null) {
			return 0.0f;
		}
		return gSelf.m_black.alpha;
	}

	/// <summary>
	/// True on the first frame of each menu state, letting menus run one-time setup.
	/// </summary>
	public static bool isFirst
	{
		get {
			if (gSelf == null) {
				return false;
			}
			return gSelf.m_scChangeFlag;
		}
	}

} // end of class

////////////////////////////////////////////////////////////////
} // end of namespace
