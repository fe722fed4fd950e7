/*
 * Shows the chosen quest's number and titles, displays one deck page's five cards plus the
 * selected assist user in a deck-select prefab, and sends a quest-start request when the sortie
 * button is tapped. m_PageNo is the shared state. OnInit sets it from the active deck ID,
 * OnTapDeckPage changes it, and OnUpdate reads it every frame to refill the prefab and the page
 * indicator. OnTapSyutugeki also reads it to pick the deck. A sortie first passes a page-range
 * check, a cost check and an energy check, and tutorial phases are routed to their own endpoints.
 * OnWWWSuccess then refreshes battle data, adds the weapon-skill HP bonus and moves to the battle
 * scene.
 */
namespace GameScene
{
	using GmScene = WelteNix.GmScene;
	using User;
	using Common;
	using UnityEngine;

	internal class SceneSelectDeck : User.Scene {
		private WelteNix.GmObjLayout m_lytDeckSelect;
		private DeckSelectPrefab m_select;
		WelteNix.GmObjLayoutScroll	m_scroll;
		/// <summary>
		/// Six page-indicator sprites named "D_onpage0" to "D_onpage5". DackpageInit fills this
		/// array, and it must run before the first OnUpdate because DackPage indexes it.
		/// </summary>
		private WelteNix.GmObjSprite[] D_page;
		/// <summary>
		/// Page buttons fetched with FindObject arguments 1 to 6. OnTapDeckPage maps their no
		/// values 1 to 6 onto pages 0 to 5.
		/// </summary>
		private WelteNix.GmObjButton[] PageOFF;
		/// <summary>
		/// Selected-state sprites fetched with arguments 11 to 16. Index i belongs to page i, and
		/// OnTapDeckPage keeps at most one of them visible.
		/// </summary>
		private WelteNix.GmObjSprite[] PageON;
		/// <summary>
		/// Zero-based deck page index. Nothing limits it on assignment, so DackPage and
		/// OnTapSyutugeki each check that it lies in 0 to 5 before using it.
		/// </summary>
		private int m_PageNo;

		/// <summary>
		/// Request numbers passed to WWWStart. OnWWWSuccess treats all three the same way.
		/// </summary>
		public const int WWWNO_QUEST_START = 0;
		public const int WWWNO_QUEST_TUTORIAL_START = 1;
		public const int WWW_TUTORIAL_NEXT_QUEST_BATTLE_1 = 2;

		public SceneSelectDeck(string name, int groupID) : base(name, groupID) {
		}

		public override void OnPreInit()
		{
			base.OnPreInit();
			Debug.Log("SceneName : " + this.name);

			// Leaving this scene uses the white fade. OnPopupEnded swaps in the default fade when
			// the player heads to the shop.
			this.fadeOutListener = GmMain.GetWhiteFadeListener();

			// 無通信でも画面を制御
			GmMain.GetSceneManager().WWWSyncFlag = true;
			GmMain.GetHttpManager().setWWWErrorPopupOpen(true);
		}

		public override void OnInit() {
			base.OnInit();
			// The quest identity is read from GameDocument's battle data. The same three getters
			// are read again in OnTapSyutugeki and EnergyCheck, so they must stay set for as long
			// as this scene is open.
			int questID = GameDocument.Doc.BatData_getQuestID();
			int childQuestID = GameDocument.Doc.BatData_getChildQuestID();
			QuestType questType = GameDocument.Doc.BatData_getQuestType();

			WelteNix.GmObjText questText = (WelteNix.GmObjText)layout.FindObject( "quest_num" );
			WelteNix.GmObjText	parentQuestText = (WelteNix.GmObjText)layout.FindObject("pque_name");
			WelteNix.GmObjText	childQuestText = (WelteNix.GmObjText)layout.FindObject("cque_name");

			// For questID 12 this displays "QUEST‐12". The separator is a Unicode hyphen, not an
			// ASCII minus.
			questText.SetText("QUEST‐" + questID );
			parentQuestText.SetText( GameDocument.Doc.Title_getTitleName(questType, questID) );
			childQuestText.SetText( GameDocument.Doc.Mission_getTitle(questType, questID, childQuestID) );

			m_lytDeckSelect		= (WelteNix.GmObjLayout)layout.FindObject( "DeckSelectLayout" );
			m_scroll			= (WelteNix.GmObjLayoutScroll)layout.FindObject( "Scroll" );

			// The deck-select prefab comes from SupUserPrefabPool with argument -1 and is attached
			// under DeckSelectLayout at (0, -230). Touch is turned off, so it only displays cards.
			m_select = SupUserPrefabPool.Instance.getDeckSelectTask(-1);
			m_select.setupTask( m_lytDeckSelect );
			m_select.setPos( 0, -230 );
			m_select.setTouchEnable( false );

			// フォントカラー
			float r = 248f / 255f;
			// Channels are normalised to 0..1. 248/255 ≈ 0.973, 168/255 ≈ 0.659 and 7/255 ≈ 0.027
			// are applied to all three quest texts.
			float g = 168f / 255f;
			float b = 7f / 255f;
			questText.colorR = r;
			questText.colorG = g;
			questText.colorB = b;
			parentQuestText.colorR = r;
			parentQuestText.colorG = g;
			parentQuestText.colorB = b;
			childQuestText.colorR = r;
			childQuestText.colorG = g;
			childQuestText.colorB = b;

			// スクロール
			m_scroll.pageEnableX = true;
			// Paging is switched on, but scrollMaxX is 0, so there is no horizontal range to move
			// through.
			m_scroll.scrollMaxX = 0;

			// 現在使うデッキのページを表示する
			int currentUserdeckID = GameDocument.Doc.getActiveDeckID();
			int index = GameDocument.Doc.PlayerDeck_getDeckIndex( currentUserdeckID );
			m_scroll.scrollX = 0;


			setVisiblePrevButton(true);

			//デッキページボタン
			PageOFF = new WelteNix.GmObjButton[]
			{
				layout.FindObject<WelteNix.GmObjButton>(1),
				layout.FindObject<WelteNix.GmObjButton>(2),
				layout.FindObject<WelteNix.GmObjButton>(3),
				layout.FindObject<WelteNix.GmObjButton>(4),
				layout.FindObject<WelteNix.GmObjButton>(5),
				layout.FindObject<WelteNix.GmObjButton>(6)
			};

			//デッキページボタンON時
			PageON = new WelteNix.GmObjSprite[]
			{
				layout.FindObject<WelteNix.GmObjSprite>(11),
				layout.FindObject<WelteNix.GmObjSprite>(12),
				layout.FindObject<WelteNix.GmObjSprite>(13),
				layout.FindObject<WelteNix.GmObjSprite>(14),
				layout.FindObject<WelteNix.GmObjSprite>(15),
				layout.FindObject<WelteNix.GmObjSprite>(16)
			};
			//デッキページ番号
			m_PageNo = 0;

			//チュートリアル中はページボタンを無効にする
			if( Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1 )
			||	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2 )
			||	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3 )
			||	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4 )
			||	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2 )
			||	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_3 )
			||	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4 ) )
			{
				// In the listed tutorial phases the back button and all six page buttons are
				// disabled, so the player stays on the page chosen below.
				setTouchEnablePrevButton( false );

				for( int i = 0; i < PageOFF.Length; ++i ){
					PageOFF[i].touchEnable = false;
				}
			}

			//デッキ選択中ページへ
			m_PageNo = GameDocument.Doc.getActiveDeckID() - 1;
			// The page index is the active deck ID minus one, so deck ID 3 gives page 2.
			// DackpageInit has to come before OnUpdate, which calls DackPage. Calling OnUpdate
			// here fills the cards and indicator before the first frame.
			DackpageInit();
			OnUpdate();

			//チュートリアル中はスクロールできないように
			if( Tutorial.TutorialSave.Instance.isTutorialEnable() )
			{
				// This lock applies whenever any tutorial is enabled, which is broader than the
				// phase list above.
				m_scroll.isScrollLock = true;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Slots 0 to 4 of the current page are read every frame, so a page change from
			// OnTapDeckPage shows up on the next update.
			int cardid1 = GameDocument.Doc.PlayerDeck_getCardID_serial( m_PageNo, 0 );
			int cardid2 = GameDocument.Doc.PlayerDeck_getCardID_serial( m_PageNo, 1 );
			int cardid3 = GameDocument.Doc.PlayerDeck_getCardID_serial( m_PageNo, 2 );
			int cardid4 = GameDocument.Doc.PlayerDeck_getCardID_serial( m_PageNo, 3 );
			int cardid5 = GameDocument.Doc.PlayerDeck_getCardID_serial( m_PageNo, 4 );
			int userID  = GameDocument.Doc.SupUser_getSelectUserID();

			m_select.setCardSerial( 0, cardid1 );
			m_select.setCardSerial( 1, cardid2 );
			m_select.setCardSerial( 2, cardid3 );
			m_select.setCardSerial( 3, cardid4 );
			m_select.setCardSerial( 4, cardid5 );
			// Slot 5 of the prefab receives the selected assist user's ID, not a card serial.
			m_select.setCardSerial( 5, userID );
			m_select.Update();

			DackPage();
		}

		void DackpageInit()
		{
			// A new array is allocated on each call, and sprites are found by appending the index
			// to "D_onpage".
			D_page = new WelteNix.GmObjSprite[6];

			for (int i = 0; i < 6; i++) {
				D_page[i] = (WelteNix.GmObjSprite)layout.FindObject("D_onpage"+ i );
			}
		}

		void DackPage()
		{
			//現在のページを表示する D_page
			for (int i = 0; i < 6; i++) {
				// All indicators are hidden first. An out-of-range page, for example -1 when the
				// active deck ID is 0, therefore leaves none visible.
				D_page[i].visible = false;
			}

			if (m_PageNo < 0 || m_PageNo >= D_page.Length) {
				return;
			}
			D_page[ m_PageNo ].visible = true;
		}

		public override void OnPostFadeOut() {
			base.OnPostFadeOut();
			// The prefab is finished only after the fade-out completes, so it is still in place
			// while the screen fades.
			m_select.FinishTask();
		}

		public override void OnRelease() {
			base.OnRelease();
			m_lytDeckSelect = null;
			m_select = null;
			m_scroll = null;
			D_page = null;
		}

		// デッキページ選択
		public void OnTapDeckPage(WelteNix.GmObjButton touchBtn)
		{
			// 全ページの選択表示を消す
			for( int i = 0; i < PageON.Length; ++i ){
				// All selected sprites are cleared first. A button whose no is outside 1 to 6
				// leaves every sprite hidden and m_PageNo unchanged.
				PageON[ i ].visible = false;
			}

			// 選択したボタンからページ番号を取得
			// 選択したボタンのスプライトを選択状態に変更
			switch( touchBtn.no ){
			case 1:
				m_PageNo = 0;
				PageON[0].visible = true;
				break;
			case 2:
				m_PageNo = 1;
				PageON[1].visible = true;
				break;
			case 3:
				m_PageNo = 2;
				PageON[2].visible = true;
				break;
			case 4:
				m_PageNo = 3;
				PageON[3].visible = true;
				break;
			case 5:
				m_PageNo = 4;
				PageON[4].visible = true;
				break;
			case 6:
				m_PageNo = 5;
				PageON[5].visible = true;
				break;
			}
		}

		/// <summary>
		/// Left and right taps have no effect in this scene.
		/// </summary>
		public void OnTapRightButton(WelteNix.GmObjButton touchObj)
		{}
		public void OnTapLeftButton(WelteNix.GmObjButton touchObj)
		{}


		// 出撃
		public void OnTapSyutugeki(WelteNix.GmObjUIButton touchObj) {

			// The page must be 0 to 5 to match the six pages. The checks after this run in order,
			// and each one ends the tap on failure.
			if( m_PageNo < 0 ){
				return;
			}

			if( m_PageNo >= 6 ){
				return;
			}

			// コスト計算して現在のコスト以下だったら出撃を許可する
			if( DeckCostCheck( m_PageNo ) ){
				// A true result means the cost popup is already open, so the tap simply ends.
				return;
			}

			// A true result means the energy popup (number 3) is open. Its answer is handled in
			// OnPopupEnded.
			if( EnergyCheck() ){
				return;
			}


			int userID = GameDocument.Doc.SupUser_getSelectUserID();
			//チュートリアルは WWW_NextTutorialBattle
			if(	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.CHARAENTRY ) ){
				// The CHARAENTRY phase is tested first and sends no parameters. Each tutorial test
				// returns when it matches, so the first matching phase wins.
				WWWStart("WWW/Tutorial/WWW_NextTutorialBattle", SceneSelectDeck.WWW_TUTORIAL_NEXT_QUEST_BATTLE_1, false);
				return;
			}
			//チュートリアル バトル1
			if(	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1 ) ){

				// Tutorial battle phases restart through the same endpoint with the assist user ID
				// and the stored TutorialNum. The user row is looked up by GmDefine.USER_ID.
				User.SQLiteModule.UserDB.user_data_data user = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);

				wwwParamList.Add( userID );
				wwwParamList.Add( user.TutorialNum );
				WWWStart("WWW/Tutorial/WWW_QuestBattleRestart", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false);
				return;
			}
			//チュートリアル バトル2
			if(Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2 ) ){
				// QUEST_SELECT phases send only the assist user ID. Their phase is moved on to the
				// matching battle phase in OnWWWSuccess, not here.
				wwwParamList.Add( userID );
				WWWStart("WWW/Tutorial/WWW_QuestBattle_2", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false );
				return;
			}
			if(	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2 ) ){

				User.SQLiteModule.UserDB.user_data_data user = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);

				wwwParamList.Add( userID );
				wwwParamList.Add( user.TutorialNum );
				WWWStart("WWW/Tutorial/WWW_QuestBattleRestart", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false);
				return;
			}
			//チュートリアル バトル3
			if(Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_3 ) ){
				wwwParamList.Add( userID );
				WWWStart("WWW/Tutorial/WWW_QuestBattle_3", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false );
				return;
			}
			if(	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3 ) ){

				User.SQLiteModule.UserDB.user_data_data user = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);

				wwwParamList.Add( userID );
				wwwParamList.Add( user.TutorialNum );
				WWWStart("WWW/Tutorial/WWW_QuestBattleRestart", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false);
				return;
			}

			//チュートリアル バトル4
			if(Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4 ) ){
				wwwParamList.Add( userID );
				WWWStart("WWW/Tutorial/WWW_QuestBattle_4", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false );
				return;
			}
			if(	Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4 ) ){

				User.SQLiteModule.UserDB.user_data_data user = User.SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(WelteNix.GmDefine.USER_ID);

				wwwParamList.Add( userID );
				wwwParamList.Add( user.TutorialNum );
				WWWStart("WWW/Tutorial/WWW_QuestBattleRestart", SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START, false);
				return;
			}

			// 通常通信
			QuestType questType = GameDocument.Doc.BatData_getQuestType();
			// Normal maps to 1 and Special to 2. Any other quest type is sent as 0.
			int questTypeNo = 0;
			switch (questType) {
				case QuestType.Normal:
					questTypeNo = 1;
					break;
				case QuestType.Special:
					questTypeNo = 2;
					break;
			}

			int questID = GameDocument.Doc.BatData_getQuestID();
			int childQuestID = GameDocument.Doc.BatData_getChildQuestID();
			// The page index is turned into a server deck ID. The page itself is never sent.
			int deckID = GameDocument.Doc.PlayerDeck_getDeckID(m_PageNo);
			int assistPlayerId = GameDocument.Doc.SupUser_getSelectUserID();
			// With the debug flag set, no request is made. Battle data is updated locally and the
			// scene goes straight to battle, so the HP bonus step in OnWWWSuccess does not run on
			// this path.
			if( GmMain.debugFlag_httpDisable ){
				GameDocument.Doc.BatData_Update();
				this.nextScene = "SCENE_BATTLE";
				return;
			}

			// Five parameters are added in this order: quest type number, parent quest ID, child
			// quest ID, deck ID and assist player ID. Each is logged as a warning.
			wwwParamList.Add( questTypeNo );
			Debug.LogWarning("[quest_type " + questTypeNo + "][" + questType + "]");
			wwwParamList.Add( questID );
			Debug.LogWarning("[parent_quest_id " + questID + "]");
			wwwParamList.Add( childQuestID );
			Debug.LogWarning("[child_quest_id " + childQuestID + "]");
			wwwParamList.Add( deckID );
			Debug.LogWarning("[deckid " + deckID + "]");
			wwwParamList.Add( (int)assistPlayerId );
			Debug.LogWarning("[assistPlayerId " + assistPlayerId + "]");

			// This overload also passes the scene itself.
			WWWStart("WWW/Quest/WWW_QuestStart", this, SceneSelectDeck.WWWNO_QUEST_START, false);
		}

		public override void OnWWWSuccess( int wwwNo ) {
			base.OnWWWSuccess( wwwNo );
			// The normal and tutorial requests all lead to the same battle setup.
			if( wwwNo == SceneSelectDeck.WWWNO_QUEST_START
			||	wwwNo == SceneSelectDeck.WWWNO_QUEST_TUTORIAL_START
			||	wwwNo == SceneSelectDeck.WWW_TUTORIAL_NEXT_QUEST_BATTLE_1 ){
				//クエスト開始後の情報取得へ
				GameDocument.Doc.UserData_Update();

				// Battle data is refreshed before HP max is read, so the bonus is added to the
				// fresh value.
				GameDocument.Doc.BatData_Update();

				// 自分のHPに武器スキルによる最大HP加算値を加算
				int hpTot = GameDocument.Doc.BatData_getPlayerHPMax() + GameDocument.Doc.ExecWeaponSkill_HPMaxPlas();
				// The total becomes both max and current HP. For example, a max of 1000 plus a 150
				// weapon-skill bonus starts the battle at 1150/1150.
				GameDocument.Doc.BatData_setPlayerHPMax( hpTot );
				GameDocument.Doc.BatData_setPlayerHP( hpTot );

				// The scene changes to battle whether or not BGM is playing; a playing BGM fades out.
				if( GmMain.GetSceneManager().currentBgm != null ){
					GmMain.GetSceneManager().currentBgm.FadeOut(0.5f);
				}
				this.nextScene = "SCENE_BATTLE";

				// チュートリアル2
				if(Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2 ) ){
					// Only QUEST_SELECT phases advance here, each to its matching battle phase.
					// Battle-phase restarts keep their phase.
					Tutorial.TutorialSave.Instance.setNextPhase( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2 );
				}
				// チュートリアル3
				if(Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_3 ) ){
					Tutorial.TutorialSave.Instance.setNextPhase( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3 );
				}
				// チュートリアル4
				if(Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4 ) ){
					Tutorial.TutorialSave.Instance.setNextPhase( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4 );
				}
			}
		}

		/// <summary>
		/// コスト計算をして使えるものかチェックする
		/// return true コストオーバー
		/// return false コスト内
		/// </summary>
		/// <returns><c>true</c> if the deck cost is over, <c>false</c> otherwise.</returns>
		/// <param name="page">Page.</param>
		private bool DeckCostCheck( int page )
		{
			// コスト計算超えたらアラート
			int n = 0;
			// The costs of the page's five slots are summed and compared with getCost(). For
			// example, 10+12+8+15+5 = 50 against a cost of 45 opens popup 1 and returns true. A
			// total equal to the cost passes.
			n += GameDocument.Doc.PlayerDeck_getCardCost( page, 0 );
			n += GameDocument.Doc.PlayerDeck_getCardCost( page, 1 );
			n += GameDocument.Doc.PlayerDeck_getCardCost( page, 2 );
			n += GameDocument.Doc.PlayerDeck_getCardCost( page, 3 );
			n += GameDocument.Doc.PlayerDeck_getCardCost( page, 4 );

			if( GameDocument.Doc.getCost() < n ){
				PopUpOpen( GmScene.POPUP_TYPE.OK, 1, 340, string.Empty,
				          "コストオーバーしています",
					      string.Empty );
				return true;
			}

			return false;
		}

		/// <summary>
		/// エナジーチェック
		/// return true エナジー不足
		/// return false 出撃可能
		/// </summary>
		/// <returns></returns>
		private bool EnergyCheck()
		{
			// 現在エナジー
			int _energy = LayoutUpperInfoEventListener._currentStamina;
			// 最大エナジー
			int _energyMax = GameDocument.Doc.getEnergyMax();

			// The quest identity picks the energy consumption through Mission_getEnergy.
			int questID = GameDocument.Doc.BatData_getQuestID();
			int childQuestID = GameDocument.Doc.BatData_getChildQuestID();
			QuestType questType = GameDocument.Doc.BatData_getQuestType();


			int consumption = GameDocument.Doc.Mission_getEnergy( questType, questID, childQuestID);

			// When the quest needs more than the maximum energy, the sortie is allowed rather than
			// blocked for good.
			if( _energyMax < consumption ){
				// 消費エナジーが最大エナジーを超えていたら
				// そのまま出撃する
				return false;

			}else{

				// Current energy is capped at the maximum. For example, max 100 with a current 120
				// counts as 100.
				if( _energy > _energyMax ){
					_energy = _energyMax;
				}

				// This is logged at error level on every check that gets this far, not only on
				// shortage.
				Debug.LogError( "EnergyCheck:" + questType + " : " + questID + " : " + childQuestID + " need:" + consumption + " current:" + _energy );
				// With max 100 and consumption 30, a current 20 opens YES_NO popup 3 and returns
				// true, while a current 100 passes.
				if( _energy < consumption ){
					PopUpOpen( GmScene.POPUP_TYPE.YES_NO, 3, 340, string.Empty,
							  "エナジーが足りません\nコアを１個消費してエナジーを回復しますか？",
							  string.Empty );
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// エナジー不足ポップアップの結果でショップへ遷移する
		/// </summary>
		/// <returns>The base result.</returns>
		/// <param name="popupNo">Popup no.</param>
		/// <param name="btn">Button.</param>
		public override bool OnPopupEnded (int popupNo, WelteNix.GmObjUIButton btn)
		{
			// The base result is always returned unchanged. This override only adds the shop
			// transition.
			bool res = base.OnPopupEnded (popupNo, btn);

			// Popup 3 is the energy-shortage popup from EnergyCheck. Only its button with no 65536
			// leads to the shop.
			if( popupNo == 3 && btn.no == 65536 ){
				this.nextScene = "SCENE_SHOP";
				// The default fade is set on the scene manager's current scene, replacing the
				// white fade set in OnPreInit.
				GmMain.GetSceneManager().currentScene.fadeOutListener = GmMain.GetDefaultFadeListener();
			}
			return res;
		}
	}
}
