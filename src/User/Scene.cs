/*
 * Drives a per-frame state machine that each screen runs on entry: it checks maintenance, app
 * version, master-data version and login, then shows notices, login bonuses, assist rewards, new
 * presents and new mail, then checks card overflow before reaching UPDATE, where the subclass's
 * OnUpdate runs every frame. OnUserUpdate moves the requested state (m_stateNext) into m_state
 * once per frame and raises a first-frame flag, so handlers open a popup or start a request only
 * once and then wait. Popup and network callbacks (OnPopupEnded, OnSystemWWWSuccess,
 * OnSystemWWWFailure) write m_stateNext to resume the sequence. The class also builds the shared
 * title bar (back button, title image or font text), choosing the image from the scene name and
 * the static anchor. It owns an optional ticker and routes back-button and lower-menu taps.
 */
using System.Collections;
using User.Utillity;
using WelteNix;
using User.SQLiteModule;
using User.SQLiteModule.MstDB;
using User.SQLiteModule.UserDB;
using Tutorial;


namespace User
{
    /// <summary>
    /// Base for screens; subclasses override the virtual state_ handlers and OnUpdate, and the
    /// handlers here pick each successor state.
    /// </summary>
    public class Scene : GmScene
	{
		/// <summary>
		/// Declaration order is not run order; each handler sets its own successor, and UPDATE_INFO
		/// and IDLE are never requested by the code in this class.
		/// </summary>
		public enum STATE
		{
			INIT,
			CHECK_MAINTENANCE,
			CHECK_APP_UPDATE,
			CHECK_MASTER_UPDATE,
			CHECK_LOGIN,
			NOTICE,
			UPDATE_INFO,
			NOTIFY_LOGIN_BONUS,
			NOTIFY_EVENT_LOGIN_BONUS,
			NOTIFY_ASSIST_COUNT,
			NOTICE_PRESENT,
			NOTICE_MAIL,
			END_LOGIN,
			CHECK_CARD_OVER,
			UPDATE,
			IDLE
		}

		/// <summary>
		/// Chooses which title the shared SCENE_DECK_CARD_BOX screen shows in buildTitle.
		/// </summary>
		public enum AnchorScene
		{
			DeckFormation,
			DeckSynchro,
			DeckEvolve,
			DeckCashExchange,
			DeckCards,
			DeckWepon,
			DeckWeponCheck
		}

		/// <summary>
		/// Loaded by buildTitle; the part fields below are looked up from it only when
		/// Main.getLytTitle() returned a layout.
		/// </summary>
		private GmObjLayout m_title;
		private GmObjSprite m_backBtn;
		private GmObjSprite m_titleBgPlate;
		private GmObjSprite m_titleText;
		private GmObjText   m_title_font_text;
		/// <summary>
		/// Created in OnInit with OnTouchCardOverDialog as its touch callback, and shown by
		/// state_checkCardOver.
		/// </summary>
		private global::Common.DialogCardOver m_cardOver;

		/// <summary>
		/// Static, so a value set before changing scene is still there when the next scene's
		/// buildTitle reads it.
		/// </summary>
		public static AnchorScene gAnchorScene { get; set; }

		/// <summary>
		/// Stays null for the scenes that buildTicker excludes, and every ticker call checks for
		/// null first.
		/// </summary>
		private Ticker m_ticker;

		/// <summary>
		/// Reset in OnPreInit and advanced only by updatebase, so it counts frames spent in UPDATE
		/// since the scene started.
		/// </summary>
		private int m_GCTimer;

		private STATE m_state;
		/// <summary>
		/// Requested state; it takes effect at the start of the next OnUserUpdate, not at once.
		/// </summary>
		private STATE m_stateNext;
		/// <summary>
		/// True only on the first frame after a state change, as computed in OnUserUpdate.
		/// </summary>
		private bool m_isfirst;
		/// <summary>
		/// Set when a login is forced or succeeds, and cleared at END_LOGIN or when a popup sends
		/// the player to the inbox.
		/// </summary>
		private bool m_loginFlag;

		/// <summary>
		/// Set by buildTitle; a name that matches no entry leaves the previous value unchanged.
		/// </summary>
		protected string TitleFileName;

		public Scene(string name, int groupID) : base(name, groupID)
		{
		}

		/// <summary>
		/// Handlers use this to do their one-time work on entry; on later frames in the same state
		/// they return and wait for a callback.
		/// </summary>
		protected bool isStFirst()
		{
			return m_isfirst;
		}

		public bool LoginFlag
		{
			get
			{
				return m_loginFlag;
			}
		}

		/// <summary>
		/// 途中で戻るボタンを使ってないと、遷移できない問題が発生するので、作りました・・・キリッ
		/// </summary>
		public bool isBackButtonTouched { get; set; }

		/// <summary>
		/// 下メニューが選ばれているかどうかを返す
		/// </summary>
		/// <returns>選択されていたらtrue</returns>
		public bool isLowerMenuSelected()
		{
			// Compares the pending destination with the six lower-menu root scenes; nextScene must
			// be non-null, because Equals is called on it.
			if (nextScene.Equals("SCENE_DECK")) return true;
			if (nextScene.Equals("SCENE_N_QUEST")) return true;
			if (nextScene.Equals("SCENE_SHOP")) return true;
			if (nextScene.Equals("SCENE_GACHA_TOP")) return true;
			if (nextScene.Equals("SCENE_FRIEND")) return true;
			if (nextScene.Equals("SCENE_ETC_TOP")) return true;

			return false;
		}

		public bool isVisibleBackButton
		{
			get
			{
				// False until buildTitle has found the back button inside a loaded title layout.
				if (m_title != null && m_backBtn != null && m_backBtn.visible)
				return true;
				return false;
			}
		}

		public bool touchEnableBackButton
		{
			get
			{
				if (m_title != null && m_backBtn != null && m_backBtn.touchEnable)
				return true;
				return false;
			}
		}

        /// <summary>
        /// The change is deferred: OnUserUpdate applies it on its next frame.
        /// </summary>
        public void changeState(STATE next)
        {
            m_stateNext = next;
        }

        public void setVisibleTitle(bool visible)
        {
            // Silently does nothing before buildTitle has loaded a title.
            if (m_title == null) return;

            m_title.visible = visible;
        }

        public void setPosTitle(float x, float y)
        {
            if (m_title == null) return;

            m_title.posX = x;
            m_title.posY = y;
        }

        public void setTouchEnablePrevButton(bool flag)
        {
            // Unlike the other helpers, this one does not check m_backBtn for null, so it requires
            // buildTitle to have found the button.
            m_backBtn.mTouchEnable = flag;
        }

        /// <summary>
        /// When the button is shown, the plate moves to x=115 and both title texts to x=140 to make
        /// room for it; when hidden, they sit at 0 and 35, and the font text's y is always 32.
        /// </summary>
        public void setVisiblePrevButton(bool visible)
		{
			if (m_title == null) return;
			if (m_backBtn == null) return;
			if (m_titleBgPlate == null) return;
			if (m_titleText == null) return;

			m_backBtn.visible = visible;
			// Touch is tied to visibility, so a hidden back button cannot be tapped, which also
			// blocks the Escape path in updatebase.
			m_backBtn.mTouchEnable = visible;
			m_titleBgPlate.posX = 115;
			m_titleText.posX = 140;
            // m_title_font_text is not null-checked, so this needs the title_font_text part
            // whenever the three parts above exist.
            m_title_font_text.posX = 140;
            m_title_font_text.posY = 32;
			// Reads back the value just assigned, so this branch runs exactly when visible is
			// false.
			if (!m_backBtn.visible) {
				m_titleBgPlate.posX = 0;
				m_titleText.posX = 35;
                m_title_font_text.posX = 35;
			}
		}

		/// <summary>
		/// Runs before OnInit and resets the state machine to INIT, so every scene entry repeats
		/// the whole check sequence.
		/// </summary>
		public override void OnPreInit()
		{
			base.OnPreInit();
			// Drops any tutorial OK-button callback before this scene runs.
			TutorialWindow.Instance.TapOKButtonCallback = null;
			fadeInListener = GmMain.GetDefaultFadeListener();
			fadeOutListener = GmMain.GetDefaultFadeListener();

			m_GCTimer = 0;

			m_state = STATE.INIT;
			m_stateNext = STATE.INIT;
			m_isfirst = false;
			m_loginFlag = false;
			// Server time is refreshed here only once the initial network setup has finished.
			if (GmDefine.INIT_WWW_COMPLETE) {
				DateConverter.Instance().SvTimeUpdate();
			}
		}

		/// <summary>
		/// Replaces any existing title, maps the scene name to an image path, loads the common
		/// title layout and attaches it to the shared title layer.
		/// </summary>
		public void buildTitle(string titleName)
		{
			GmObjLayout lytTitle = Main.getLytTitle();
			// Released only when the shared layer exists; otherwise m_title is simply overwritten
			// by the new load.
			if(m_title != null && lytTitle != null){
				lytTitle.ReleaseObject( m_title );
				m_title = null;
			}

			GmXMLLayout xmlLayout = new GmXMLLayout();
			string imgpath = "Graphic/Png/menu_ui/common/title/";

			// Each test is independent, so a later match would win; for SCENE_DECK_CARD_BOX the
			// plain folder path set below is replaced by the anchor switch further down.
			if( titleName == "SCENE_ENTRY_NAME" ) TitleFileName = imgpath + "player_setting_title_name";

			if( titleName == "SCENE_N_QUEST" ) TitleFileName = imgpath + "quest_title";
			if( titleName == "SCENE_S_QUEST" ) TitleFileName = imgpath + "quest_title";
			if( titleName == "SCENE_CN_QUEST" ) TitleFileName = imgpath + "quest_title";
			if( titleName == "SCENE_CS_QUEST" ) TitleFileName = imgpath + "quest_title";
			if( titleName == "SCENE_QUEST_RESULT" ) TitleFileName = imgpath + "quest_title_clear";
			if( titleName == "SCENE_SELECT_SUPPORT" ) TitleFileName = imgpath + "quest_title_suport";
			if( titleName == "SCENE_SELECT_DECK" ) TitleFileName = imgpath + "deck_title_fin";
			if( titleName == "SCENE_GET_FRIEND_POINT" ) TitleFileName = imgpath + "quest_title_friendpoint";
			if( titleName == "SCENE_FRIEND_REQUEST" ) TitleFileName = imgpath + "quest_title_friendpoint";

			if( titleName == "SCENE_DECK" ) TitleFileName = imgpath + "deck_title";
			if( titleName == "SCENE_DECK_CARD_BOX" ) TitleFileName = imgpath + "";
			if( titleName == "SCENE_DECK_DETAIL" ) TitleFileName = imgpath + "";
			if( titleName == "SCENE_DECK_EVOLVE" ) TitleFileName = imgpath + "deck_title_evolve";
			if( titleName == "SCENE_DECK_FORMATION" ) TitleFileName = imgpath + "deck_title_formation";
			if( titleName == "SCENE_DECK_SYNCHRO" ) TitleFileName = imgpath + "deck_title_synchro";
			if( titleName == "SCENE_DECK_SYNCHRO_LVUP" ) TitleFileName = imgpath + "deck_title_synchro";
			if( titleName == "SCENE_DECK_WEPON" ) TitleFileName = imgpath + "deck_title_weapon";
			if( titleName == "SCENE_DECK_WEPON_CHECK" ) TitleFileName = imgpath + "deck_title_weapon";

			if( titleName == "SCENE_GACHA_TOP" ) TitleFileName = imgpath + "gacha_title";
			if( titleName == "SCENE_GACHA" ) TitleFileName = imgpath + "gacha_title";
			if( titleName == "TEST_GACHA_EFFECT_NORMAL_11" ) TitleFileName = imgpath + "gacha_title_getcards";

			if( titleName == "SCENE_FRIEND" ) TitleFileName = imgpath + "friend_title";
			if( titleName == "SCENE_FRIEND_IDSEARCH" ) TitleFileName = imgpath + "friend_title_idsearch";
			if( titleName == "SCENE_FRIEND_INBOX" ) TitleFileName = imgpath + "friend_title_inbox";
			if( titleName == "SCENE_FRIEND_READMAIL" ) TitleFileName = imgpath + "friend_title_inbox";
			if( titleName == "SCENE_FRIEND_SENDMAIL" ) TitleFileName = imgpath + "friend_title_sendmails";
			if( titleName == "SCENE_FRIEND_PRESENT" ) TitleFileName = imgpath + "friend_title_bonuscode";
			if( titleName == "SCENE_FRIEND_MAKE_MAIL" ) TitleFileName = imgpath + "friend_title_sendmails";
			if( titleName == "SCENE_FRIEND_LIST" ) TitleFileName = imgpath + "friend_title_friends";

			if( titleName == "SCENE_SHOP" ) TitleFileName = imgpath + "shop_title";
			if( titleName == "SCENE_SHOP_CHECKAGE" ) TitleFileName = imgpath + "shop_title_getcore";
			if( titleName == "SCENE_GETCORE" ) TitleFileName = imgpath + "shop_title_getcore";
			if( titleName == "SCENE_SHOP_RECOVER" ) TitleFileName = imgpath + "shop_title_physicalrecovery";
			if( titleName == "SCENE_RECOVER_COMPLETE" ) TitleFileName = imgpath + "shop_title_physicalrecovery";
			if( titleName == "SCENE_RECOVER_FAILED" ) TitleFileName = imgpath + "shop_title_physicalrecovery";
			if( titleName == "SCENE_SHOP_EXCARD" ) TitleFileName = imgpath + "shop_title_extension-cards";
			if( titleName == "SCENE_EXCARD_COMPLETE" ) TitleFileName = imgpath + "shop_title_extension-cards";
			if( titleName == "SCENE_EXCARD_FAILED" ) TitleFileName = imgpath + "shop_title_extension-cards";
			if( titleName == "SCENE_SHOP_EXFRIEND" ) TitleFileName = imgpath + "shop_title_extension-friends";
			if( titleName == "SCENE_EXFRIEND_COMPLETE" ) TitleFileName = imgpath + "shop_title_extension-friends";
			if( titleName == "SCENE_EXFRIEND_FAILED" ) TitleFileName = imgpath + "shop_title_extension-friends";
			if( titleName == "SCENE_SHOP_WEAPON" ) TitleFileName = imgpath + "shop_title_getweapon";

			if( titleName == "SCENE_ETC_SUPPORT_CHANGE_DEVICE_INPUT" ) TitleFileName = imgpath + "other_title_codeinput";
			if( titleName == "SCENE_ETC_SUPPORT_CHANGE_DEVICE_NUMBER" ) TitleFileName = imgpath + "other_title_codeissue";
			if( titleName == "SCENE_ETC_SUPPORT_CHANGE_DEVICE" ) TitleFileName = imgpath + "other_title_datamig";
			if( titleName == "SCENE_ETC_SUPPORT_SECRET" ) TitleFileName = imgpath + "other_title_support";

			if( titleName == "SCENE_ETC_TOP" ) TitleFileName = imgpath + "etc_title";
			if( titleName == "SCENE_ETC_SETTING" ) TitleFileName = imgpath + "etc_title_setting";
			if( titleName == "SCENE_ETC_COLLECTION_CARD" ) TitleFileName = imgpath + "etc_title_collection_card";
			if( titleName == "SCENE_ETC_COLLECTION_CARD_DETAIL" ) TitleFileName = imgpath + "";
			if( titleName == "SCENE_ETC_COLLECTION_WEAPON" ) TitleFileName = imgpath + "etc_title_collection_wepon";
			if( titleName == "SCENE_ETC_COLLECTION_WEAPON_DETAIL" ) TitleFileName = imgpath + "etc_title_collection_wepon";
			if( titleName == "SCENE_ETC_HELP" ) TitleFileName = imgpath + "etc_title_help";
			if( titleName == "SCENE_ETC_HELP_TOPICS" ) TitleFileName = imgpath + "etc_title_help";
			if( titleName == "SCENE_ETC_HELP_MESSAGE" ) TitleFileName = imgpath + "etc_title_help";
			if( titleName == "SCENE_ETC_NOTICE" ) TitleFileName = imgpath + "etc_title_notice";
			if( titleName == "SCENE_ETC_PROFILE" ) TitleFileName = imgpath + "etc_title_profile";
			if( titleName == "SCENE_ETC_SUPPORT" ) TitleFileName = imgpath + "etc_title_support";
			if( titleName == "SCENE_ETC_SYOUHOU" ) TitleFileName = imgpath + "etc_title_syouhou";
			if( titleName == "SCENE_ETC_TERMSOFUSE" ) TitleFileName = imgpath + "etc_title_termsofuse";
			if( titleName == "SCENE_ETC_UPDATE" ) TitleFileName = imgpath + "etc_title_update";
			if( titleName == "SCENE_ETC_COPYRIGHT" ) TitleFileName = imgpath + "etc_title_copyright";

			// Example: with gAnchorScene = DeckSynchro the path becomes the folder plus
			// "deck_title_synchro". An anchor with no case here keeps the folder-only path set
			// earlier.
			if( titleName == "SCENE_DECK_CARD_BOX" ) {
				switch(gAnchorScene){
					case AnchorScene.DeckSynchro:
						TitleFileName = imgpath + "deck_title_synchro";
						break;
					case AnchorScene.DeckCashExchange:
						TitleFileName = imgpath + "deck_title_cashexchange";
						break;
					case AnchorScene.DeckCards:
						TitleFileName = imgpath + "deck_title_cards";
						break;
					case AnchorScene.DeckFormation:
						TitleFileName = imgpath + "deck_title_formation";
						break;
					case AnchorScene.DeckEvolve:
						TitleFileName = imgpath + "deck_title_evolve";
						break;
					case AnchorScene.DeckWepon:
						TitleFileName = imgpath + "deck_title_weapon";
						break;
				}
			}
			if( titleName == "SCENE_FRIEND_SEARCH_RESULT" ) TitleFileName = imgpath + "friend_title_idsearch";

			// Loaded even when the shared layer is null; in that case the parts stay unresolved
			// and setVisiblePrevButton returns early.
			m_title = xmlLayout.LoadFile("Layout/Common/LayoutSceneTitle",this) as GmObjLayout;
			if(lytTitle != null && m_title != null){
				m_backBtn = m_title.FindObject("back_button") as GmObjSprite;
				m_titleBgPlate = m_title.FindObject("title_bg_plate") as GmObjSprite;
				m_titleText = m_title.FindObject("title_text") as GmObjSprite;
				m_backBtn = m_title.FindObject("back_button") as GmObjSprite;
                m_title_font_text = m_title.FindObject("title_font_text") as GmObjText;

				// If the back sprite is a button with a tap sound object, that object is added to
				// the title layout too.
				GmObjButton btn = m_backBtn as GmObjButton;
				if(btn != null){
					if(btn.tapEventPlaySound != null){
						m_title.AddObject(btn.tapEventPlaySound);
					}
				}

				lytTitle.AddObject( m_title );
			}
		}

		/// <summary>
		/// Leaves m_ticker null for the listed full-screen scenes.
		/// </summary>
		private void buildTicker()
		{
			if(name == "SCENE_BATTLE"){
				// バトル画面
				return;
			}
			if(name == "SCENE_TITLE"){
				// タイトル画面
				return;
			}
			if(name == "SCENE_ENTRY_CHARA"){
				// キャラクター選択画面
				return;
			}
			if(name == "SCENE_ENTRY_NAME"){
				// 名前入力画面
				return;
			}
			if (name == "SCENE_LOGO") {
				// ロゴ画面
				return;
			}
			if (name == "SCENE_LOGO2") {
				// ロゴ画面
				return;
			}

			m_ticker = new Ticker();
		}

		/// <summary>
		/// Resets all per-scene fields and creates the card-over dialog, then, only when a layout
		/// is assigned, registers it and builds the ticker and title.
		/// </summary>
		public override void OnInit()
		{
			isBackButtonTouched	= false;
			m_state				= STATE.INIT;
			m_stateNext			= STATE.INIT;
			m_isfirst			= false;
			m_cardOver			= new global::Common.DialogCardOver ();
			m_cardOver.touchCallback = OnTouchCardOverDialog;
			m_title             = null;
			m_backBtn           = null;
			m_titleBgPlate      = null;
			m_titleText         = null;
			m_title_font_text   = null;
			m_ticker            = null;

			GmMain.GetInputManager().OnInit();
			// Returning here leaves the title and ticker null, so the later title helpers find
			// null fields and return.
			if(layout == null){
				UnityEngine.Debug.LogWarning("layoutは設定されていません");
				return;
			}
			Main.EntrySceneLayout(layout);
			layout.Init();

			buildTicker();
			buildTitle(name);
			// The back button starts hidden; a scene must call setVisiblePrevButton(true) to show
			// it.
			setVisiblePrevButton(false);
			Main.getChipLayer ().UpdateForce ();

			if (m_ticker != null) {
				m_ticker.setupTicker ();
			}
			DateConverter.Instance().SvTimeUpdate();

		} /// end of OnInit()

		/// <summary>
		/// Lets subclasses run ticker setup again after OnInit; it does nothing when the scene has
		/// no ticker.
		/// </summary>
		protected void setupTicker()
		{
			if (m_ticker != null) {
				m_ticker.setupTicker ();
			}
		}

		/// <summary>
		/// After an app update the cached icon textures and game data are reloaded. Setting
		/// m_loginFlag and jumping to CHECK_LOGIN forces state_checkLogin to send a login request
		/// on its first frame.
		/// </summary>
		public override void OnAppUpdateEnded()
		{
			DeckCardIconPool.Instance.TextureReset();
			// データ再取得
			GameDocument.Doc.PlayerDeck_Update();
			GameDocument.Doc.UserData_Update();
			GameDocument.Doc.Gacha_Update();
			GameDocument.Doc.Quest_Update();
			GameDocument.Doc.Buff_Update();
			GameDocument.Doc.ShopItem_Update();
			GameDocument.Doc.Weapon_Update();

			if(layout != null) layout.touchEnable = true;
			Main.SetTouchLower(true);

			m_loginFlag = true;
			m_stateNext = STATE.CHECK_LOGIN;
		}

		/// <summary>
		/// Runs every frame in UPDATE, after OnUpdate.
		/// </summary>
		private void updatebase()
		{
			// Fires once per scene: the counter is 0 on the first UPDATE frame, so the sixth call
			// sees 5 and later calls never match again.
			if(m_GCTimer == 5){
				bool enableGC = true;
				// These named scenes never trigger the collection and asset unload.
				if (name == "TEST_SYNCHRO_EFFECT" )			{ enableGC = false; }
				if (name == "TEST_EVOLVE_EFFECT" )			{ enableGC = false; }
				if (name == "TEST_GACHA_EFFECT_1" )			{ enableGC = false; }
				if (name == "TEST_GACHA_EFFECT_2" )			{ enableGC = false; } 
				if (name == "TEST_GACHA_EFFECT_NORMAL_11")	{ enableGC = false; }
				if (name == "SCENE_QUEST_RESULT"  )			{ enableGC = false; }
				if (name == "SCENE_DECK_SYNCHRO_LVUP"  )	{ enableGC = false; }

				if(enableGC) {
					System.GC.Collect();
                    UnityEngine.Resources.UnloadUnusedAssets();
				}
			}

			// Escape acts as a back-button tap only while the button is both visible and
			// touchable; null is passed because OnTapBackButton does not read its argument.
			if(UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && touchEnableBackButton && isVisibleBackButton){
				OnTapBackButton(null);
			}

			if (m_ticker != null) {
				m_ticker.update();
			}
			m_GCTimer++;
		}

		/// <summary>
		/// Called each frame. State changes are applied before the switch, so a handler that sets
		/// m_stateNext sees its successor run on the next frame.
		/// </summary>
		public override void OnUserUpdate()
		{
			// Cleared every frame, so it stays true for exactly one frame per transition.
			m_isfirst = false;
			if (m_state != m_stateNext) {
				m_state = m_stateNext;
				m_isfirst = true;
				UnityEngine.Debug.Log("state=" + m_state);
			}
			switch (m_state) {
			case STATE.INIT:		// 開始時の処理
				// state_init runs for only one frame, because the state always moves on to
				// CHECK_MAINTENANCE right after it.
				state_init();
				m_stateNext = STATE.CHECK_MAINTENANCE;
				break;
			case STATE.CHECK_MAINTENANCE:	// メンテナンスチェック
				state_checkMaintenance();
				break;
			case STATE.CHECK_APP_UPDATE:	// アプリバージョンチェック
				state_checkAppUpdate();
				break;
			case STATE.CHECK_MASTER_UPDATE:	// マスターデータ更新チェック
				state_checkMasterUpdate();
				break;
			case STATE.CHECK_LOGIN:			// ログイン処理
				state_checkLogin();
				break;
			case STATE.UPDATE_INFO:			// 更新通知
				state_updateInfo();
				break;
			case STATE.NOTICE:				// お知らせ
				state_notice();
				break;
			case STATE.NOTICE_PRESENT:		// 新着プレゼント通知
				state_noticePresent();
				break;
			case STATE.NOTICE_MAIL:			// メール通知
				state_noticeMail();
				break;
			case STATE.NOTIFY_LOGIN_BONUS:	// ログインボーナス通知
				state_notifyLoginBonus();
				break;
			case STATE.NOTIFY_EVENT_LOGIN_BONUS:	// イベントログインボーナス通知
				state_notifyEventLoginBonus();
				break;
			case STATE.NOTIFY_ASSIST_COUNT:	// 助っ人回数通知
				state_notifyAssistCount();
				break;
			case STATE.END_LOGIN:			// ログイン処理終了
				state_endLogin();
				break;
			case STATE.CHECK_CARD_OVER:		// カード所持数オーバーチェック
				state_checkCardOver();
				break;
			case STATE.UPDATE:
				// UPDATE is the only state in which OnUpdate and updatebase run; screens stay in
				// earlier states until the checks finish.
				OnUpdate();
				updatebase();
				break;
			case STATE.IDLE:
				break;
			}
		}
		// 開始時の処理
		public virtual void state_init()
		{
		}
		// メンテナンスチェック
		public virtual void state_checkMaintenance()
		{
			// During maintenance, the logo and title scenes continue. Any other scene disables
			// touch on the main and lower layouts and stays in this state, because m_stateNext is
			// never changed here.
			if (GmDefine.MAINTENANCE_FLAG > 0) {
				// メンテナンス中
				if (name == "SCENE_LOGO" ) {
					// ロゴ画面は表示させる
					m_stateNext = STATE.CHECK_APP_UPDATE;
					return;
				}
				if (name == "SCENE_LOGO2" ) {
					// ロゴ画面は表示させる
					m_stateNext = STATE.CHECK_APP_UPDATE;
					return;
				}
				if (name == "SCENE_TITLE" ) {
					// ログインさせる
					m_stateNext = STATE.CHECK_APP_UPDATE;
					return;
				}
				// Opens the popup only while none is open, so staying in this state does not
				// reopen it every frame. Popup number 4 has no case in this class's OnPopupEnded
				// and goes straight to the base handler.
				if (!GmMain.GetSceneManager().currentScene.isPopup)
				{
					UnityEngine.Debug.LogWarning("メンテナンス中");
					Main.GetLytMain().touchEnable = false;
					Main.getLytLower().touchEnable = false;
					GmMain.GetSceneManager().currentScene.isWarningPopup = true;
					GmMain.GetSceneManager().currentScene.isSystemPopup = true;
					GmMain.GetSceneManager().currentScene.PopUpOpen(POPUP_TYPE.OK, 4, 400, "現在メンテナンス中です",
					                                                "ゲームが一時的に遊べなくなります\n「ＯＫ」ボタンを押すと\nタイトルに戻ります", string.Empty);
				}
			} else {
				// メンテナンス中ではない
				m_stateNext = STATE.CHECK_APP_UPDATE;
			}
		}
		// アプリバージョンチェック
		public virtual void state_checkAppUpdate()
		{
			// True when the server-reported app version is newer than the installed one; the
			// listed scenes continue, and any other scene blocks behind popup 2.
			if (GmDefine.RESULT_CLIENT_APP_VERSION > GmDefine.CURRENT_CLIENT_APP_VERSION ) {
				if (name == "SCENE_LOGO" ) {
					// ロゴ画面はログインさせる
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
					return;
				}
				if (name == "SCENE_LOGO2" ) {
					// ロゴ画面はログインさせる
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
					return;
				}
				if (name == "SCENE_BATTLE" ) {
					// バトルは画面はログインさせる
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
					return;
				}
				if (name == "SCENE_QUEST_RESULT" ) {
					// リザルトはログインさせる
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
					return;
				}
				if (name == "SCENE_FRIEND_REQUEST" ) {
					// リザルトはログインさせる
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
					return;
				}
				if (name == "SCENE_GET_FRIEND_POINT" ) {
					// リザルトはログインさせる
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
					return;
				}
				if (!GmMain.GetSceneManager().currentScene.isPopup)
				{
					UnityEngine.Debug.LogWarning(" apk 更新");
					Main.GetLytMain().touchEnable = false;
					Main.getLytLower().touchEnable = false;
					GmMain.GetSceneManager().currentScene.isWarningPopup = true;
					GmMain.GetSceneManager().currentScene.isSystemPopup = true;
					GmMain.GetSceneManager().currentScene.PopUpOpen(POPUP_TYPE.OK, 2, 400, "$red$アプリのバージョンアップデート",
					                                                GmDefine.CLIENT_APP_VERSION_UPDATE_MSG, string.Empty);
				}
			} else {
				// アプリは更新されていない
				if(TutorialSave.Instance.isTutorialEnable()) {
					m_stateNext = STATE.UPDATE;
				}
				else {
					m_stateNext = STATE.CHECK_MASTER_UPDATE;
				}
			}
		}
		// マスターデータ更新チェック
		public virtual void state_checkMasterUpdate()
		{
			// Only the six lower-menu root scenes check master data and login; every other scene
			// goes straight to CHECK_CARD_OVER and skips the login and notice states.
			bool updateFlag = false;
			if (name == "SCENE_N_QUEST") 	updateFlag = true;
			if (name == "SCENE_DECK") 		updateFlag = true;
			if (name == "SCENE_SHOP") 		updateFlag = true;
			if (name == "SCENE_GACHA_TOP") 	updateFlag = true;
			if (name == "SCENE_ETC_TOP") 	updateFlag = true;
			if (name == "SCENE_FRIEND") 	updateFlag = true;

			if (!updateFlag) {
				m_stateNext = STATE.CHECK_CARD_OVER;
				return;
			}

			// Checked only on the first frame: newer master data opens popup 3, disables the lower
			// menu and leaves the state unchanged.
			if(isStFirst ()){
				if (GmDefine.RESULT_SERVER_APP_VERSION > GmDefine.CURRENT_SERVER_APP_VERSION ) {
					UnityEngine.Debug.LogWarning("マスターデータ更新");
					GmMain.GetSceneManager().currentScene.isWarningPopup = true;
					GmMain.GetSceneManager().currentScene.isSystemPopup = true;
					GmMain.GetSceneManager().currentScene.PopUpOpen(POPUP_TYPE.OK, 3, 400, "$red$バージョン更新",
					                                                "データの更新がありました", string.Empty);
					Main.SetTouchLower(false);
				} else {
					m_stateNext = STATE.CHECK_LOGIN;
				}
			}
		}
		// ログイン処理
		public virtual void state_checkLogin()
		{
			// A login is forced when more than a day has passed on the server clock or the server
			// flag is set; m_loginFlag may already be true from OnAppUpdateEnded. Both the success
			// and the failure handler move on to NOTICE.
			if(isStFirst ()){
				// 再読み込みで必ずログインするようにする
				if(DateConverter.IsOverOneDaySvTime()){m_loginFlag = true;}
				if(GmDefine.RESULT_LOGIN_FLAG > 0){m_loginFlag = true;}
				if(m_loginFlag){
					Main.SetTouchLower(false);
					WWWStart("WWW/Login/WWW_Login", (int)NetWorkResult.ID.Login, false);
				} else {
					// Without a login, the notice, login-bonus and assist states are skipped.
					m_stateNext = STATE.NOTICE_PRESENT;
				}
			}
		}

		// 更新通知
		public virtual void state_updateInfo()
		{
			// Shows information row (2,2) in an OK popup, and OnPopupEnded then moves on to
			// NOTICE; with no row it moves on at once.
			if(isStFirst ()){
				mst_information_data data = mst_information_table.Instance().FindFromPrimaryKey(2,2);
				if(data != null){
					UnityEngine.Debug.Log("-UPDATE!!");
					string title = data.Title;
					string text = data.Text;
					PopUpOpen(POPUP_TYPE.OK, (int)NetWorkResult.ID.UpdateInfo, 400, title, text, string.Empty);
				} else {
					m_stateNext = STATE.NOTICE;
				}
			}
		}
		// お知らせ
		public void noticeCallback()
		{
			m_stateNext = STATE.NOTIFY_LOGIN_BONUS;
		}
		public virtual void state_notice()
		{
			// The web view is opened only when information row (2,1) exists, and the state moves
			// on in the same frame without waiting for the view to close.
			if(isStFirst ()){
				mst_information_data data = mst_information_table.Instance().FindFromPrimaryKey(2,1);
				if(data != null){
					AdBannerObserver.ShowWebView("http://notice.example/pb_info/index_android.html");
				}
				m_stateNext = STATE.NOTIFY_LOGIN_BONUS;
			}
		}
		// 新着プレゼント通知
		public virtual void state_noticePresent()
		{
			// The checks run in order, and a missing information row, a missing user row or no new
			// present sends the flow to NOTICE_MAIL.
			if(isStFirst ()){
				UnityEngine.Debug.Log("---NEW PRESENT!!");
				mst_information_data data = mst_information_table.Instance().FindFromPrimaryKey(1, 7);
				user_mail_new_result_data mailNewData = user_mail_new_result_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
				if (mailNewData == null) 						{ m_stateNext = STATE.NOTICE_MAIL;return; }
				if (data == null) 								{ m_stateNext = STATE.NOTICE_MAIL;return; }
				if (mailNewData.NewPresent == 0) 				{ m_stateNext = STATE.NOTICE_MAIL;return; }
				
				string title = data.Title;
				string text = data.Text;
				// 新着扱いを解除する
				PopUpOpen(POPUP_TYPE.YES_NO, (int)NetWorkResult.ID.NoticePresent, 400, title, text, string.Empty);
				// The flag is cleared and the row written back right after the popup opens, so
				// answering "no" still stops the popup from showing again.
				mailNewData.NewPresent = 0;
				user_mail_new_result_table.Instance().TableDataInsert(mailNewData);
			}
		}
		// メール通知
		public virtual void state_noticeMail()
		{
			// Same pattern as state_noticePresent, using row (1,8) and the NewMail flag; any miss
			// goes to END_LOGIN.
			if(isStFirst ()){
				UnityEngine.Debug.Log("---NEW MAIL!!");
				mst_information_data data = mst_information_table.Instance().FindFromPrimaryKey(1, 8);
				user_mail_new_result_data mailNewData = user_mail_new_result_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
				if (mailNewData == null) 						{ m_stateNext = STATE.END_LOGIN;return; }
				if (data == null) 								{ m_stateNext = STATE.END_LOGIN;return; }
				if (mailNewData.NewMail == 0) 					{ m_stateNext = STATE.END_LOGIN;return; }

				string title = data.Title;
				string text = data.Text;
				// 新着扱いを解除する
				mailNewData.NewMail = 0;
				PopUpOpen(POPUP_TYPE.YES_NO, (int)NetWorkResult.ID.NoticeMail, 400, title, text, string.Empty);
				user_mail_new_result_table.Instance().TableDataInsert(mailNewData);
			}
		}
		// 新着ログインボーナス
		public virtual void state_notifyLoginBonus()
		{
			// On a missing or empty table it moves straight to NOTIFY_EVENT_LOGIN_BONUS; otherwise
			// OnPopupEnded moves there once the OK popup closes.
			if(isStFirst ()){
				UnityEngine.Debug.Log("---LOGIN BONUS!!");
				string title = string.Empty;
				string message = string.Empty;

				user_login_bonus_result_data[] data;
				data = user_login_bonus_result_table.Instance().GetDataAll ();
				if (data == null) { m_stateNext = STATE.NOTIFY_EVENT_LOGIN_BONUS; return; }
				if (data.Length <= 0) { m_stateNext = STATE.NOTIFY_EVENT_LOGIN_BONUS; return; }

				title = data[0].Title; // 先頭のものだけを通知にしているので、これで求まる
				message = data[0].Text; 
				PopUpOpen(POPUP_TYPE.OK, (int)NetWorkResult.ID.NoticeLoginBonus, 400, title, message, string.Empty);
			}
		}
		// 新着ログインボーナス
		public virtual void state_notifyEventLoginBonus()
		{
			// An empty table goes to NOTIFY_ASSIST_COUNT, but closing this popup goes to
			// NOTICE_PRESENT, as set in OnPopupEnded.
			if(isStFirst ()){
				UnityEngine.Debug.Log("---EVENT LOGIN BONUS!!");
				string title = string.Empty;
				string message = string.Empty;
				
				user_login_bonus_event_result_data[] data;
				data = user_login_bonus_event_result_table.Instance().GetDataAll ();
				if (data == null) { m_stateNext = STATE.NOTIFY_ASSIST_COUNT; return; }
				if (data.Length <= 0) { m_stateNext = STATE.NOTIFY_ASSIST_COUNT; return; }
				
				title = data[0].Title; // 先頭のものだけを通知にしているので、これで求まる
				message = data[0].Text; 
				PopUpOpen(POPUP_TYPE.OK, (int)NetWorkResult.ID.NoticeEventLoginBonus, 400, title, message, string.Empty);
			}
		}
		// ログイン直後であれば、助っ人増加回数を告知する
		public virtual void state_notifyAssistCount()
		{
			if (isStFirst ()) {
				UnityEngine.Debug.Log ("---ASSIST COUNT!!");
				user_assist_count_data data = user_assist_count_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
				if(data == null){ m_stateNext = STATE.NOTICE_PRESENT;return; }

				// Skipped only when both assist counts are zero or below; one positive count is
				// enough to show the popup.
				if(data.AssistCount <= 0 && data.FriendAssistCount <= 0){ m_stateNext = STATE.NOTICE_PRESENT;return; }
				int fc = data.FriendAssistCount;
				int fp = data.FriendAssistPoint;
				int gc = data.AssistCount;
				int gp = data.AssistPoint;
				// Example: fp=20 and gp=30 give sp=50, which the last line of the message shows as
				// the total.
				int sp = fp + gp;
				string title = "助っ人ボーナス！";
				string message = string.Empty;
				message  = "$white$\n\n\nフレンド助っ人：$green$"+fc+"$white$ 人\n$green$"+fp+"$white$ ポイントゲット！\n\n";
				message += "$white$一般助っ人：$green$"+gc+"$white$ 人\n$green$"+gp+"$white$ ポイントゲット！\n\n\n\n\n";
				message += "$white$【合計】\n$green$"+sp+"$white$ ポイントゲット！";
				PopUpOpen(POPUP_TYPE.OK, (int)NetWorkResult.ID.NoticeAssistCount, 400, title, message, string.Empty);
			}
		}
		// ログイン処理終了
		public virtual void state_endLogin()
		{
			// Always moves on to CHECK_CARD_OVER, including when no login was done.
			m_loginFlag = false;
			m_stateNext = STATE.CHECK_CARD_OVER;
		}
		// カード所持数オーバーチェック
		public virtual void state_checkCardOver()
		{
			// Only quest, deck-select, support-select and gacha scenes check card overflow; other
			// scenes go straight to UPDATE.
			if(isStFirst ()){
				bool check = false;
				if (name == "SCENE_N_QUEST") 		check = true;
				if (name == "SCENE_S_QUEST") 		check = true;
				if (name == "SCENE_SELECT_DECK") 	check = true;
				if (name == "SCENE_SELECT_SUPPORT") 	check = true;
				if (name == "SCENE_GACHA_TOP") 		check = true;
				if (name == "SCENE_GACHA") 			check = true;
				if (!check) {
					m_stateNext = STATE.UPDATE;
					return;
				}
				int cardNum = GameDocument.Doc.getCardNum();
				int cardMax = GameDocument.Doc.getCardMax();
				// Strictly greater: 105 cards with a maximum of 100 opens the dialog and stays in
				// this state, while 100 and 100 goes on to UPDATE.
				if (cardNum > cardMax) {
					m_cardOver.Show();
				} else {
					m_stateNext = STATE.UPDATE;
				}
			}
		}
		// LayoutTransitionSelectServer から呼び出される
		public virtual void check_dataReload()
		{
			// Uses the same version comparison as state_checkMasterUpdate but opens popup 7; it
			// never changes the state itself.
			if (GmDefine.RESULT_SERVER_APP_VERSION > GmDefine.CURRENT_SERVER_APP_VERSION ) {
				UnityEngine.Debug.LogWarning("マスターデータ再取得");
				GmMain.GetSceneManager().currentScene.isWarningPopup = true;
				GmMain.GetSceneManager().currentScene.isSystemPopup = true;
				GmMain.GetSceneManager().currentScene.PopUpOpen(POPUP_TYPE.OK, 7, 400, "$red$データ再取得",
				                                                "データの再取得を行います", string.Empty);
				Main.SetTouchLower(false);
			}
		}
		/// <summary>
		/// Clears and reinitialises the whole master database before asking for fresh data; a
		/// success reported with the Update id calls OnDataReloadEnded.
		/// </summary>
		public override void OnDataReloadUpdate()
		{
			GmMain.GetMasterDatabase().DropTableAll();
			GmMain.GetMasterDatabase().Init();
			WWWStart("WWW/System/WWW_Update", (int)NetWorkResult.ID.Update, false);
		}
		/// <summary>
		/// Performs the same reload as OnAppUpdateEnded, but without forcing a login or changing
		/// the state.
		/// </summary>
		public override void OnDataReloadEnded()
		{
			DeckCardIconPool.Instance.TextureReset();
			// データ再取得
			GameDocument.Doc.PlayerDeck_Update();
			GameDocument.Doc.UserData_Update();
			GameDocument.Doc.Gacha_Update();
			GameDocument.Doc.Quest_Update();
			GameDocument.Doc.Buff_Update();
			GameDocument.Doc.ShopItem_Update();
			GameDocument.Doc.Weapon_Update();

			if(layout != null) layout.touchEnable = true;
			Main.SetTouchLower(true);
		}

		/// <summary>
		/// Empty hook called every UPDATE frame before updatebase.
		/// </summary>
		public override void OnUpdate()
		{

		}

		/// <summary>
		/// Any accepted call switches the title from the image sprite to the font text; null or
		/// empty text leaves both untouched.
		/// </summary>
		public void setTitleText(string text)
		{
			if (m_title_font_text == null) { return; }
			if (m_titleText == null) { return; }
			if (text == null) { return; }
			if (string.IsNullOrEmpty(text)) { return; }
			
			m_title_font_text.visible = true;
			m_titleText.visible = false;
			m_title_font_text.SetText(text);
		}
		
		public void setTitleSize(int size)
		{
			if (m_title_font_text == null) { return; }
			if (m_titleText == null) { return; }
			// A size of zero is ignored, so the text keeps its current size.
			if (size == 0) { return; }
			
			m_title_font_text.visible = true;
			m_titleText.visible = false;
			m_title_font_text.setCharacterSize(size);
		}

		/// <summary>
		/// Like the other title-text helpers, this hides the image title as a side effect.
		/// </summary>
		public void setTitleTextpos(float x, float y)
		{
			if (m_title_font_text == null) { return; }
			if (m_titleText == null) { return; }
			
			m_title_font_text.visible = true;
			m_titleText.visible = false;
			
			m_title_font_text.posX = x;
			m_title_font_text.posY = y;
		}

		public override void OnRelease()
		{
			UnityEngine.Debug.Log("ReleaseScene " + name);
			Main.ReleaseLayout();
		}
		/// <summary>
		/// Goes back one scene; for the two named scenes it goes back a second time.
		/// </summary>
		public virtual void OnTapBackButton( GmObjButton touchObj )
		{
			UnityEngine.Debug.Log("OnTapBackButton");
			isBackButtonTouched = true;

			// Resets the fade so the outgoing transition uses the default fade.
			fadeOutListener = GmMain.GetDefaultFadeListener();

			prevSceneChange ();

			// 戻り先が下部メニューならば基底シーンも削除する
			if(name.Equals("SCENE_GETCORE")) prevSceneChange ();
			if(name.Equals("SCENE_DECK_SYNCHRO_LVUP")) prevSceneChange ();
		}
		
		/// <summary>
		/// Closes the card-over dialog and yields one frame at a time until it is inactive. It then
		/// calls OnTapLowerMenuButton again, which now takes the normal path.
		/// </summary>
		IEnumerator _cardOverDialogClose(int NextNo)
		{
			m_cardOver.Close ();
			while (m_cardOver.isActive) {
				yield return 0;
			}
			OnTapLowerMenuButton (NextNo);
		}
		
		/// <summary>
		/// Choice 1 goes to the shop; choices 2 and 3 reset the synchro or sale selection and set
		/// the anchor before the card box opens, so buildTitle there picks the right title. Other
		/// numbers do nothing.
		/// </summary>
		public void OnTouchCardOverDialog(int no)
		{
			switch (no) {
			case 1: // カード拡張
				nextScene = "SCENE_SHOP";
				break;
			case 2: // シンクロ
				GameDocument.Doc.Synchro_reset ();
				gAnchorScene = AnchorScene.DeckSynchro;
				nextScene = "SCENE_DECK_CARD_BOX";
				break;
			case 3: // 売却
				GameDocument.Doc.SaleCard_allClear();
				gAnchorScene = AnchorScene.DeckCashExchange;
				nextScene = "SCENE_DECK_CARD_BOX";
				break;
			}
		}
		
		/// <summary>
		/// Any tap while the card-over dialog is open is deferred to the close coroutine. Numbers 0
		/// to 5 pick a root scene, and any other number leaves nextScene unchanged.
		/// </summary>
		public virtual void OnTapLowerMenuButton(int NextNo)
		{
			if (m_cardOver.isActive) {
				GmMain.gGmMain.StartCoroutine (_cardOverDialogClose (NextNo));
				return;
			}
			switch (NextNo) {
			case 0: GmMain.GetSceneManager ().currentScene.nextScene = "SCENE_N_QUEST";	break; // クエスト
			case 1: GmMain.GetSceneManager ().currentScene.nextScene = "SCENE_DECK";		break; // デッキ
			case 2: GmMain.GetSceneManager ().currentScene.nextScene = "SCENE_SHOP";		break; // アイテム
			case 3: GmMain.GetSceneManager ().currentScene.nextScene = "SCENE_GACHA_TOP";	break; // ガチャ
			case 4: GmMain.GetSceneManager ().currentScene.nextScene = "SCENE_FRIEND";	break; // フレンド
			case 5: GmMain.GetSceneManager ().currentScene.nextScene = "SCENE_ETC_TOP";	break; // その他
			}
			
			// A white fade-out on the current scene is swapped for the default one before the
			// switch.
			if(GmMain.GetSceneManager().currentScene.fadeOutListener == GmMain.GetWhiteFadeListener ()) {
				GmMain.GetSceneManager().currentScene.fadeOutListener = GmMain.GetDefaultFadeListener ();
			}
		}


		// 通信成功
		public override void OnWWWSuccess (int wwwNo) {
			// Re-enables the lower menu after a network success, undoing the SetTouchLower(false)
			// calls made before requests.
			base.OnWWWSuccess(wwwNo);
			Main.SetTouchLower(true);
			Main.getLytLower().touchEnable = true;
		}
		// 通信エラー発生
		public override void OnWWWFailure(int wwwNo, int errNo) {
			base.OnWWWFailure (wwwNo, errNo);
			Main.getLytLower().touchEnable = true;
		}
		/// <summary>
		/// Maps each notification popup to its successor state. The base handler is always called
		/// afterwards, and its result is returned.
		/// </summary>
		public override bool OnPopupEnded(int popupNo, WelteNix.GmObjUIButton btn)
		{
			switch (popupNo) {
			case (int)NetWorkResult.ID.UpdateInfo:			// 更新通知
				m_stateNext = STATE.NOTICE;
				break;
			case (int)NetWorkResult.ID.Notice:				// お知らせ
				m_stateNext = STATE.NOTIFY_LOGIN_BONUS;
				break;
			case (int)NetWorkResult.ID.NoticeLoginBonus:	// ログインボーナス
				m_stateNext = STATE.NOTIFY_EVENT_LOGIN_BONUS;
				break;
			case (int)NetWorkResult.ID.NoticeEventLoginBonus:	// イベントログインボーナス
				m_stateNext = STATE.NOTICE_PRESENT;
				break;
			case (int)NetWorkResult.ID.NoticePresent:		// 新着プレゼント
				// Only these two button numbers are handled; any other button leaves the state
				// where it is.
				switch(btn.no){
				case 65536:	// はい
					// "Yes" clears both new-present and new-mail flags and jumps to the inbox,
					// which leaves the rest of the login sequence unfinished.
					user_mail_new_result_data presentNewData = 
						user_mail_new_result_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
					if (presentNewData != null) {
						// 新着解除処理
						presentNewData.NewMail = 0;
						presentNewData.NewPresent = 0;
						user_mail_new_result_table.Instance().TableDataInsert(presentNewData);
					}
					nextScene = "SCENE_FRIEND_INBOX";
					m_loginFlag = false;
					break;
				case 65537:	// いいえ
					m_stateNext = STATE.NOTICE_MAIL;
					break;
				}
				break;
			case (int)NetWorkResult.ID.NoticeMail:			// メール受信
				switch(btn.no){
				case 65536:	// はい
					user_mail_new_result_data mailNewData = 
						user_mail_new_result_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
					if (mailNewData != null) {
						// 新着解除処理
						mailNewData.NewMail = 0;
						mailNewData.NewPresent = 0;
						user_mail_new_result_table.Instance().TableDataInsert(mailNewData);
					}
					nextScene = "SCENE_FRIEND_INBOX";
					m_loginFlag = false;
					break;
				case 65537:	// いいえ
					m_stateNext = STATE.CHECK_CARD_OVER;
					break;
				}
				break;
			case (int)NetWorkResult.ID.NoticeAssistCount:	// 助っ人回数
				m_stateNext = STATE.NOTICE_PRESENT;
				break;
			}
			return base.OnPopupEnded(popupNo, btn);
		}

		// システムポップアップの通信成功を捕まえる
		public override void OnSystemWWWSuccess (int wwwNo) {
			// A successful login refreshes the server time and clears the server login flag, so
			// the next check does not force another login. It then resumes at NOTICE; m_loginFlag
			// stays set until END_LOGIN.
			switch(wwwNo){
			case (int)NetWorkResult.ID.Login:
				DateConverter.Instance().SvTimeUpdate();
				m_loginFlag = true;
				GmDefine.RESULT_LOGIN_FLAG = 0;
				GmMain.GetBaseLayout().touchEnable = true;
				Main.SetTouchLower(true);
				m_stateNext = STATE.NOTICE;
				break;
			case (int)NetWorkResult.ID.Update:	// データ更新
				OnDataReloadEnded ();
				// After a data reload the scene returns to UPDATE, skipping the remaining checks.
				LayoutUpperInfoEventListener.check_DataReload = true;
				m_stateNext = STATE.UPDATE;
				break;
			}
		}
		// システムポップアップの通信失敗を捕まえる
		public override void OnSystemWWWFailure(int wwwNo, int errNo)
		{
			// A failed login still continues to NOTICE, so the notices run without a fresh login;
			// failures for other ids are ignored here.
			int NetResultID = wwwNo;
			if (NetResultID == (int)NetWorkResult.ID.Login)
			{
                UnityEngine.Debug.Log("ログインに失敗しました");
				m_stateNext = STATE.NOTICE;
				return;
			}
		}

		public void OnNotifyChangeSESetting()
		{
		}
		
		public void OnNotifyChangeBGMSetting()
		{
		}
		public void CallbackBgmOnButton(GmObject obj)
		{
			UnityEngine.Debug.LogError("UUUUUUUUUUUUUUUUUU");
		}

		public void CallbackBgmOffButton(GmObject obj)
		{
			UnityEngine.Debug.LogError("UUUUUUUUUUUUUUUUUU");
		}
	}
}
