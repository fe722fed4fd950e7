/*
 * Lists assist users in a vertical scroll by reusing five SupUserPrefab plates over the full
 * sorted ID list m_userid. The player can sort the list, open a detail panel and choose one user.
 * OnUpdate runs a small step machine: process is the running step and processNext the requested
 * one. When they differ, the switch sets isfirst for exactly that frame, and
 * process_retryAssistPlayer uses it to send its request once. process_update remaps plates to the
 * scroll offset, manages touch state and switches to the retry step when any assist user has
 * expired. A successful request rebuilds and re-sorts the list and returns to process_update,
 * while a failed one is resent.
 */
namespace GameScene
{
	using Common;
	using WelteNix;
	using System;
	using System.Collections.Generic;
	using User;
	using UnityEngine;

	internal class SceneSelectSupUnit : User.Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// A single request number serves both OnWWWSuccess and OnWWWFailure.
		/// </summary>
		public const int WWWNO_GET_ASSIST_PLAYER = 0;

		private int m_questNum;

		private SortDialog m_sortDialog;
		private CharaDetail m_userDetail;

		/// <summary>
		/// Set in OnTap from the hit plate and read by UserDetail_OnTouchButton when the detail
		/// panel's buttons are pressed.
		/// </summary>
		private int m_selectCardID;
		private int m_selectCardID_serial;
		private int m_selectCardAttr;
		private int m_selectUserID;

		private WelteNix.GmObjSprite sortObtn;
		private WelteNix.GmObjSprite sortCbtn;
		private WelteNix.GmObjSprite sortName;
		private GmObjLayoutScroll scroll;
		private GmObjLayout PlateLayout;

		/// <summary>
		/// Holds exactly five plates created in OnInit. They show whichever rows the scroll offset
		/// selects.
		/// </summary>
		private List<SupUserPrefab> m_supuserPref;
		/// <summary>
		/// Every assist user ID, kept in the current sort order. Plates index into it.
		/// </summary>
		private List<int> m_userid;

		/// <summary>
		/// The running step. OnUpdate replaces it with processNext whenever the two differ.
		/// </summary>
		private System.Action process;
		private System.Action processNext;

		/// <summary>
		/// True only during the OnUpdate in which process has just changed.
		/// </summary>
		private bool isfirst;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name"></param>
		public SceneSelectSupUnit(string name, int groupID) : base(name, groupID) {
		}

		/// <summary>
		/// Static, so the last sort choice carries over to later visits. It is also used to re-sort
		/// after a refetch.
		/// </summary>
		private static int gSortNo = 2;

		public override void OnPreInit()
		{
			base.OnPreInit();

			fadeInListener = GmMain.GetDefaultFadeListener();
			fadeOutListener = GmMain.GetDefaultFadeListener();
		}

		/// <summary>
		/// 援護ユニットのプレハブ読み込み待ち
		/// </summary>
		public override bool OnLoadSync(){
			// Returns true only when SupUserPrefabPool.Instance.LoadSync is true.
			bool res = SupUserPrefabPool.Instance.LoadSync;
			if (res == false){
				return false;
			}
			return true;
		}

		public override void OnInit()
		{
			base.OnInit();

			// process starts null and processNext is process_update, so the first OnUpdate makes
			// the switch with isfirst set.
			process = null;
			processNext = process_update;
			isfirst = false;

			layout.touchListener = this;
			m_selectCardID	= 0;
			m_selectUserID	= 0;

			//プレイヤーの援護ユニット情報を更新
			GameDocument.Doc.SupUser_Update();

			//プレイヤーの援護ユニットの数
			int count = GameDocument.Doc.SupUser_getCount();

			//レイアウトを入手
			scroll = (GmObjLayoutScroll)this.layout.FindObject("scroll");
			// PlateLayout holds the five plates. process_update shifts it by the remainder of the
			// scroll offset.
			PlateLayout = (GmObjLayout)this.layout.FindObject("PlateLayout");

			//インスタンスを生成
			//画面に表示する援護ユニットカード
			m_supuserPref = new List<SupUserPrefab>();
			//ユーザーID
			m_userid = new List<int>();

			//画面表示するscroll内のカードのセット
			for (int i = 0; i < 5; i++) {
				// Five plates are made regardless of count, one every 165 units from y 65, so
				// plate 4 sits at 725. The 165 pitch has to match the 165 used in process_update.
				int userid = GameDocument.Doc.SupUser_getUserID(i);
				SupUserPrefab pef = SupUserPrefabPool.Instance.getTask(i);
				pef.setupTask(PlateLayout);
				pef.setPos(60, 65+165*i);
				pef.setLayer( PlateLayout.layer );
				pef.userid = userid;
				m_supuserPref.Add( pef );
			}

			//scroll内のカード全部種類ぶんのデータセット
			for (int i = 0; i < count; i++) {
				int userid = GameDocument.Doc.SupUser_getUserID(i);

				// All count IDs go into m_userid. Only five plates draw them at any one time.
				m_userid.Add(userid);
			}
			// The scroll height is 190 per user, so 8 users give 1520.
			scroll.scrollMaxY = count * 190;
			scroll.sizeOrgHeight = scroll.scrollMaxY;

			//ソートダイヤログ
			m_sortDialog = new SortDialog( layout , SortDialog.SortType.SupUser );
			m_sortDialog.setOnTouchCallback( this.OnTouchSort );

			//援護ユニットの詳細情報
			m_userDetail = new CharaDetail(layout);
			m_userDetail.setCallback(UserDetail_OnTouchButton);

			sortObtn = (GmObjSprite)layout.FindObject( "SortOpenButton" );
			sortCbtn = (GmObjSprite)layout.FindObject( "SortCloseButton" );
			sortName = (GmObjSprite)layout.FindObject( "SortName" );

			// This applies the saved sort. It must run after m_userid is filled and sortName is
			// found, and it also closes the dialog and re-enables the plates.
			OnTouchSort( gSortNo );

			setVisiblePrevButton( true );
			// Running one update here fills the plates before the first frame.
			OnUpdate();

			if( Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2 ) ){
				// タップイベントを登録
				Tutorial.TutorialWindow.Instance.TapOKButtonCallback = OnTapTutorialWindow;
				// The tutorial text window opens, and OnTapTutorialWindow closes it on OK.
				Tutorial.TutorialWindow.Instance.Open( "TEXT_ID_14" );
			}

			// チュートリアル中は「戻る」を押せない
			if( Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.CHARAENTRY )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_1 )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_2 )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_3 )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_BATTLE_4 )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_2 )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_3 )
				|| Tutorial.TutorialSave.Instance.isTutorial( Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4 ) )
			{
				// 戻るボタン無効
				setTouchEnablePrevButton( false );
			}

		}

		public void OnTapTutorialWindow( string textID )
		{
			Tutorial.TutorialWindow.Instance.Close();
		}

		/// <summary>
		/// ゲームの更新処理 / Update部 毎フレーム行う処理が必要な時はここに記述 (override)
		/// </summary>
		override public void OnUpdate()
		{
			base.OnUpdate();
			isfirst = false;
			// Delegates compare by target and method, so reassigning the same step keeps them
			// equal and isfirst stays false.
			if (process != processNext) {
				this.process = processNext;
				isfirst = true;
			}
			if( process != null ){
				process();
			}

			// The detail panel and sort dialog are updated every frame, whichever step is running.
			m_userDetail.OnUpdate();
			m_sortDialog.OnUpdate();
		}

		/// <summary>
		/// 期限切れの援護ユニットが存在するかどうか
		/// </summary>
		/// <returns><c>true</c> if an expired assist player exists, <c>false</c> otherwise.</returns>
		private bool isLimitOverExist()
		{
			for (int i = 0; i < m_userid.Count; i++) {
				GameDocument.SupUser user = GameDocument.Doc.SupUser_get(m_userid[i]);
				// The expiry time is SetDt plus LimitHour hours, measured against the time from
				// LayoutUpperInfoEventListener. For example, set at 10:00 with a 24-hour limit and
				// checked 30 seconds after 10:00 the next day, ts is -30 s, so Hours and Minutes
				// are both 0 and the result is true.
				DateTime limit = user.SetDt.AddHours( user.LimitHour );
				TimeSpan ts = limit - LayoutUpperInfoEventListener.getNowTime();
				if( ts.Hours <= 0 && ts.Minutes <= 0 ){
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// 画面のアップデート処理するか
		/// サーバーへ通信するかの分岐での
		/// Update の処理分岐を行う
		/// </summary>
		private void process_update()
		{
			// For scrollY 400, _y is -400. Since -400/165 truncates to -2, plate i shows
			// m_userid[i+2], and PlateLayout.posY becomes -400 % 165 = -70.
			int _y = (int)scroll.scrollY * -1;

			// While the sort dialog or detail panel is open, neither the remapping nor the expiry
			// check runs.
			if( !m_sortDialog.isVisible() && !m_userDetail.isShow() ){
				if( isLimitOverExist() ){
					processNext = process_retryAssistPlayer;
				}

				//スクロール位置に合わせて表示する援護ユニットを入れ替える
				for ( int i = 0; i < m_supuserPref.Count; i++ ) {
					int userID = 0;
					int tar = i - _y / 165;
					// Rows outside the list give userID 0, which leaves that plate empty.
					if (tar >= 0 && tar < m_userid.Count) {
						userID = m_userid[tar];
					}

					m_supuserPref[i].userid = userID;
					m_supuserPref[i].Update();
				}
			}

			bool touchEnable = true;
			bool isAnyShow = m_userDetail.isShow();
			bool isSort = m_sortDialog.isVisible();

			sortObtn.visible = true;
			sortCbtn.visible = false;
			// Either overlay blocks scrolling. The sort dialog also swaps the open button sprite
			// for the close one.
			if( isAnyShow || isSort ){
				touchEnable = false;
				if( isSort ){
					sortObtn.visible = false;
					sortCbtn.visible = true;
				}
			}
			scroll.touchEnable = touchEnable;

			PlateLayout.posY = _y % 165;
		}

		private void process_retryAssistPlayer()
		{
			// The request is sent only on the first frame of this step. Later frames do nothing
			// until OnWWWSuccess sets processNext back.
			if( isfirst ){
				// やり直しとなって必要な情報を再取得する
				m_userDetail.Close();
				for( int i = 0; i < m_supuserPref.Count; i++ ){
					m_supuserPref[i].touchEnable = true;
				}
				WWWStart( "WWW/AssistPlayer/WWW_GetAssistPlayer", SceneSelectSupUnit.WWWNO_GET_ASSIST_PLAYER, false );
			}
		}

		public override void OnWWWSuccess (int wwwNo)
		{
			base.OnWWWSuccess (wwwNo);
			if( wwwNo == SceneSelectSupUnit.WWWNO_GET_ASSIST_PLAYER ){
				// The list is rebuilt from refreshed data and re-sorted with the stored sort
				// number before normal updating resumes.
				m_userid.Clear();
				GameDocument.Doc.SupUser_Update();
				int count = GameDocument.Doc.SupUser_getCount();
				for ( int i = 0; i < count; i++ ) {
					int userID = GameDocument.Doc.SupUser_getUserID( i );

					m_userid.Add( userID );
				}
				m_userid.Sort( delegate(int src1, int src2) { return userCompare( gSortNo, src1, src2 ); });
				processNext = process_update;
			}
		}

		public override void OnWWWFailure (int wwwNo, int errNo)
		{
			base.OnWWWFailure (wwwNo, errNo);

			// 失敗したらもう一回取得する
			if( wwwNo == SceneSelectSupUnit.WWWNO_GET_ASSIST_PLAYER ){
				// Each failure immediately sends the same request again with the same number.
				WWWStart( "WWW/AssistPlayer/WWW_GetAssistPlayer", SceneSelectSupUnit.WWWNO_GET_ASSIST_PLAYER, false );
			}
		}

		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();

			// Each plate is finished only after the fade-out completes.
			for(int i = 0; i < m_supuserPref.Count; i++){
				m_supuserPref[i].FinishTask();
			}
		}

		public override void OnRelease()
		{
			base.OnRelease();
			m_sortDialog = null;
			m_userDetail = null;

			sortObtn = null;
			sortCbtn = null;
			sortName = null;
			scroll = null;
			PlateLayout = null;

			m_supuserPref.Clear();
			m_supuserPref = null;
			m_userid.Clear();
			m_userid = null;

			// The shared sort number is reset to 0 when this scene is released.
			SortNumber.SortNum = 0;
		}

		public void UserDetail_OnTouchButton(CharaDetail.TouchID id) {
			switch (id) {
			case CharaDetail.TouchID.Select:
				// The selected user ID goes to GameDocument before the scene changes to deck
				// selection.
				GameDocument.Doc.notifySupUserSelect(m_selectUserID);
			
				this.nextScene = "SCENE_SELECT_DECK";
				//選択したカードIDをログに表示
				Debug.LogWarning("m_selectCardID_serial=" + m_selectCardID_serial + ",m_selectUserID=" + m_selectUserID);
				break;

			case CharaDetail.TouchID.BackTo:
				// This undoes the touch lock that OnTap applied to the plates and sort buttons.
				m_userDetail.Close();
				for (int i = 0; i < m_supuserPref.Count; i++) {
					m_supuserPref[i].touchEnable = true;
				}

				sortObtn.touchEnable = true;
				sortCbtn.touchEnable = true;
				break;

			case CharaDetail.TouchID.ShowInfomation:
				this.nextScene = "SCENE_DECK_DETAIL";
				// The card serial and user ID are handed to SceneDeckDetail as a SupUser card
				// before it opens.
				SceneDeckDetail.setCardInfo(m_selectCardID_serial, m_selectUserID, SceneDeckDetail.CardType.SupUser);
				break;
			}
		}

		/// <summary>
		/// ソートコンポーネントのワールドボタンタップイベント
		/// </summary>
		/// <param name="touchObj"></param>
		public void OnTapSortBtn(GmObjButton touchObj) {
			// The button toggles the dialog and locks or unlocks all plates to match.
			if (m_sortDialog.isVisible()) {
				m_sortDialog.Close();

				//タッチ可能
				for (int i = 0; i < m_supuserPref.Count; i++) {
					m_supuserPref[i].touchEnable = true;
				}
			} else {
				m_sortDialog.Show();

				//タッチ不可
				for (int i = 0; i < m_supuserPref.Count; i++) {
					m_supuserPref[i].touchEnable = false;
				}
			}
		}

		/// <summary>
		/// Each sort kind picks one key. Putting user2 in rst1 gives descending order, so for kind
		/// 8 with levels 5 and 9 the level-9 user comes first. Kinds 4 and 9 put user1 first and
		/// sort ascending. Kinds 1 and 3 share the same key, and any unlisted kind leaves both keys
		/// 0. Because List.Sort is not stable, equal keys may end up in any order.
		/// </summary>
		private int userCompare( int sortKind, int src1, int src2 ){
			long rst1 = 0;
			long rst2 = 0;

			GameDocument.SupUser user1 = GameDocument.Doc.SupUser_get(src1);
			GameDocument.SupUser user2 = GameDocument.Doc.SupUser_get(src2);

			switch( sortKind ) {
				case 1: 
					rst1 = user2.user_state;
					rst2 = user1.user_state;
					break;
				case 2: 
					// The login timestamp is compared through its ToBinary value, newest first.
					rst1 = user2.loginDt.ToBinary();
					rst2 = user1.loginDt.ToBinary();
					break;
				case 3: 
					rst1 = user2.user_state;
					rst2 = user1.user_state;
					break;
				case 4: 
					rst1 = user1.cardAttr;
					rst2 = user2.cardAttr;
					break;
				case 5:
					rst1 = user2.cardAtk;
					rst2 = user1.cardAtk;
					break;
				case 6:
					rst1 = user2.cardHP;
					rst2 = user1.cardHP;
					break;
				case 7:
					rst1 = user2.cardHeal;
					rst2 = user1.cardHeal;
					break;
				case 8:
					rst1 = user2.level;
					rst2 = user1.level;
					break;
				case 9:
					rst1 = GameDocument.Doc.Card_getCardType( user1.cardid );
					rst2 = GameDocument.Doc.Card_getCardType( user2.cardid );
					break;
				case 10:
					rst1 = user2.cardLv;
					rst2 = user1.cardLv;
					break;
				case 12:
					rst1 = GameDocument.Doc.Card_getRarity( user2.cardid );
					rst2 = GameDocument.Doc.Card_getRarity( user1.cardid );
					break;
			}

			// The two long values are compared directly, so only the sign of the result matters.
			int buf = rst1.CompareTo( rst2 );
			return buf;
		}

		public void OnTouchSort( int sortNo ) {
			// Closing the dialog and re-enabling the plates happens before sorting. The lambda
			// uses the sortNo passed in, not gSortNo.
			m_sortDialog.Close();

			for( int i = 0; i < m_supuserPref.Count; i++ ){
				m_supuserPref[i].touchEnable = true;
			}
			m_userid.Sort( delegate(int src1, int src2) { return userCompare( sortNo, src1, src2 ); });
			// sortName may be null if the layout lacks "SortName". The label frame number then
			// simply follows sortNo.
			if( sortName != null ){
				sortName.texAnimNo = sortNo;
			}
			gSortNo = sortNo;
			// Sort number 2 is stored as 22.
			SortNumber.SortNum = sortNo + 20;	//キャラと援護が切り替わるため足して変数格納 キャラは0スタートなので援護は20から
		}

		/// <summary>
		/// These TouchListener members are required by the interface but do nothing here.
		/// </summary>
		public void OnTouchBegan( float x, float y, GmObjDraw touchObj ){}
		public void OnTouchMoved( float x, float y, GmObjDraw touchObj ){}
		public void OnTouchEnded( float x, float y, GmObjDraw touchObj ){}

		/// <summary>
		/// タッチイベント
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="touchObj"></param>
		public void OnTap( float x, float y, GmObjDraw touchObj ) {
			// Every plate is tested, so if several are hit the last one wins. Selection fields are
			// written even for a plate with cardid 0, which is then skipped without opening the
			// detail panel.
			for(int i = 0; i < m_supuserPref.Count; i++) {
				if(m_supuserPref[i].isHit(x, y))	{
					m_selectCardID		= m_supuserPref[i].cardid;
					m_selectCardID_serial = m_supuserPref[i].cardid_serial;
					m_selectUserID		= m_supuserPref[i].userid;
					m_selectCardAttr	= m_supuserPref[i].cardAttr;

					//カードが無い場合は詳細を表示しない
					if( m_selectCardID == 0 ){
						continue;
					}

					// The five stats shown in the panel are read from GameDocument by user ID, not
					// from the plate.
					m_userDetail.level	= GameDocument.Doc.SupUser_getCardLv(m_selectUserID);
					m_userDetail.cost	= GameDocument.Doc.SupUser_getCardCost(m_selectUserID);
					m_userDetail.hp		= GameDocument.Doc.SupUser_getCardHP(m_selectUserID);
					m_userDetail.atk	= GameDocument.Doc.SupUser_getCardAtk(m_selectUserID);
					m_userDetail.lic	= GameDocument.Doc.SupUser_getCardHeal(m_selectUserID);

					m_userDetail.Show(m_selectCardID, m_selectCardAttr, m_selectUserID);
					m_userDetail.setPos(0, 20);

					// Plates and sort buttons stay locked until the detail panel's BackTo handler
					// releases them.
					for(int ind = 0; ind < m_supuserPref.Count; ind++) {
						m_supuserPref[ind].touchEnable = false;
					}

					sortObtn.touchEnable = false;
					sortCbtn.touchEnable = false;
				}
			}
		}

		/// <summary>
		/// Long touches are ignored.
		/// </summary>
		public void OnLongTouch( float x, float y, GmObjDraw touchObj ){}
	}

}
