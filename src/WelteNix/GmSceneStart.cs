/*
 * Drives the start scene as a per-frame state machine. It waits for the user data sync, updates
 * server data when the server reports a newer app version, settles pending in-app purchases and
 * then picks the next scene. OnUpdate applies the queued state at the start of the following call
 * and raises m_isfirst for that one call, so one-time work runs once per entry. Popup and WWW
 * callbacks move the machine forward: closing the update-error popup retries the update, and
 * request results end the verify and consume steps. Purchase handling loops through IAB_CHECK,
 * VERIFY and IAB_END, then CONSUME_CHECK, CONSUME and CONSUME_END, before reaching OK.
 */
using UnityEngine;

namespace WelteNix
{
	public class GmSceneStart : GmScene
	{
		/// <summary>
		/// Popup number checked in OnSystemPopupEnded to retry the data update;
		/// WWWNO_FRESH_DEPARTURE likewise tags the quest data request handled in OnWWWSuccess and
		/// OnWWWFailure.
		/// </summary>
		public const int POPUPNO_SERVER_UPDATE   = 1;
		public const int POPUPNO_INVALID_QUEST_DATA = 200;
		public const int WWWNO_FRESH_DEPARTURE = 1000;



		protected enum STATE
		{
			UNKNOWN			= -1,
			GET_USER_SYNC	=  0,
			CHECK_SERVER_APP_VERSION =  1,
			SERVER_UPDATE	=  2,
			SERVER_UPDATE_ERROR=  3,
			OK				=  4,
			IAB_CHECK		=  5,	//課金処理 チェック
			VERIFY			=  6,	//課金処理 ベリファイ
			IAB_END			=  7,	//課金処理 チェック終了
			CONSUME_CHECK	=  8,	//課金処理 消費チェック
			CONSUME			=  9,	//課金処理 消費処理
			CONSUME_END		= 10,	//課金処理 消費処理終了
			INVALID_QUEST_DATA = 11,//依頼マスターデータの期限切れ

		}

		/// <summary>
		/// m_state is the state being run; m_stateNext is the queued one, and it only takes effect
		/// at the start of the next OnUpdate.
		/// </summary>
		private 	STATE		m_state;
		private 	STATE		m_stateNext;
		private		bool		m_isfirst;
		private		DataUpdate	m_SvUpdate;
		private		GmObjLayout m_layout;
		private		GmObjDraw.LAYER	m_chipLytLayer;
		private		GmObjSprite	mNowWWWSprite;
		/// <summary>
		/// Index of the next shop item that checkInventoryPurchase examines, kept across calls so
		/// that returning to IAB_CHECK resumes where the last check stopped.
		/// </summary>
		private		int			m_IABCheck_Count;

		public GmSceneStart(string name, int groupID) : base(name, groupID)
		{


		}
		public override void OnPreInit()
		{
			// UNKNOWN differs from the queued GET_USER_SYNC, so the first OnUpdate counts as a
			// state change and sets m_isfirst.
			m_state = STATE.UNKNOWN;
			m_stateNext = STATE.GET_USER_SYNC;		//シーン初期化直後に同期を取るようにする
			m_isfirst = false;
			m_SvUpdate = new DataUpdate();
			m_layout = null;
			m_chipLytLayer = GmObjDraw.LAYER.USER_00;
			mNowWWWSprite = null;
			
			fadeOutListener  = null;
			m_IABCheck_Count = 0;
		}

		public override void OnInit()
		{
			GmMain.GetUserMain().OnServerAppUpdateInit();

			GmXMLLayout layout = new GmXMLLayout();
			m_layout = layout.LoadFile("SystemGraphic/LayoutStartScene", this, 0) as GmObjLayout;
			User.Main.GetLytMain().AddObjectAndFit(m_layout);
			GmObjSprite.SetVisible(User.Main.GetLytBaseBG(), "CommonBg", true);


			//チップ配信レイアウトの処理
			GmObjLayout chipLyt = User.Main.getChipLyt();

			// The chip layout's layer is saved here and restored in OnRelease, because the next
			// lines move the chip layout to USER_01 while the scene layout takes USER_00.
			m_chipLytLayer = chipLyt.layer;

			m_layout.SetLayerChildAll(GmObjDraw.LAYER.USER_00);
			chipLyt.SetLayerChildAll(GmObjDraw.LAYER.USER_01);


			//通信中表示の追加
			mNowWWWSprite = GmSceneManager.BuildIndicatorSprite();
			// The indicator stays on the base layout until GET_USER_SYNC sees both sync checks
			// pass and releases it.
			GmMain.GetBaseLayout().AddObject(mNowWWWSprite);


			//exdataの仮データ登録
			GmMain.GetExDatabase().Init();

		}


		/// <summary>
		/// Only queues the state; OnUpdate switches to it on its next call.
		/// </summary>
		private void _changeState(STATE state)
		{
			m_stateNext = state;
		}



		public override void OnUserUpdate()
		{
			//└self update
			OnUpdate();
		}

		public override void OnUpdate()
		{
			//────────────────────────────
			// self update
			//────────────────────────────
			m_isfirst = false;
			if (m_state != m_stateNext)
			{
				m_state = m_stateNext;
				m_isfirst = true;
			}

			switch (m_state)
			{
				//═══════════════════════════════
				//	ユーザーデータの取得
				//═══════════════════════════════
				case STATE.GET_USER_SYNC:
				{
					if (m_isfirst)
					{
						Debug.Log("ユーザーデータ取得同期");
					}
					// Both sync checks must pass before moving on; until then each call breaks out
					// and the state is polled again on the next update.
					if (!GameScene.SceneLogo2.IsSyncUserExist())
					{
						break;
					}
					if (!GameScene.SceneLogo2.IsSyncGetUserData())
					{
						break;
					}
					
					if(mNowWWWSprite != null){
						GmMain.GetBaseLayout().ReleaseObject(mNowWWWSprite);
						mNowWWWSprite = null;
					}
					_changeState(STATE.CHECK_SERVER_APP_VERSION);
				}
				break;
				//═══════════════════════════════
				// データ更新チェック
				//═══════════════════════════════
				case STATE.CHECK_SERVER_APP_VERSION:
				{
					if (m_isfirst)
					{
						Debug.Log("サーバーバージョン確認");
						Debug.Log("GmDefine.CURRENT_SERVER_APP_VERSION="+GmDefine.CURRENT_SERVER_APP_VERSION);
						Debug.Log("GmDefine.RESULT_SERVER_APP_VERSION="+GmDefine.RESULT_SERVER_APP_VERSION);

					}			

					// Only the first call in this state decides, so the version comparison and its
					// transition happen once per entry.
					if (m_isfirst)
					{
						//サーバアプリバージョンが違うならサーバーからデータを更新する
						if (GmDefine.RESULT_SERVER_APP_VERSION > GmDefine.CURRENT_SERVER_APP_VERSION)
						{
							//ログイン時ステート
							GmDefine.RESULT_LOGIN_FLAG = (int)GmDefine.ELoginState.updateData;	//データ更新遷移フラグ

							_changeState(STATE.SERVER_UPDATE);
						}
						else
						{
							_changeState(STATE.IAB_CHECK);


						}
					}
				}
				break;
				//═══════════════════════════════
				//		データ更新
				//═══════════════════════════════
				case STATE.SERVER_UPDATE:
				{
					if (m_isfirst)
					{
						// load runs once per entry. After a failure the popup callback re-enters
						// this state from SERVER_UPDATE_ERROR, which sets m_isfirst again, so the
						// load is retried.
						m_SvUpdate.load();
						 Debug.Log("データ更新");
					}

					if (m_SvUpdate.isSync())
					{
						// On error the early return skips m_SvUpdate.Update, and touch stays
						// disabled on both layouts until a successful retry turns it back on.
						if( m_SvUpdate.isError() ){
							GmMain.GetSceneManager().currentScene.isWarningPopup = true;
							GmMain.GetSceneManager().currentScene.isSystemPopup = true;
							GmMain.GetSceneManager().currentScene.PopUpOpen( POPUP_TYPE.OK
																		   ,POPUPNO_SERVER_UPDATE
																		   ,400
																		   ,"$red$バージョン更新"
																		   ,"データ更新に失敗しました\n「ＯＫ」ボタンを押すと通信を\n再度行いますので\n電波状態の良い場所で\nリトライしてください"
																		   ,string.Empty
																		   );
							
							User.Main.GetLytMain().touchEnable = false;
							User.Main.getLytLower().touchEnable = false;

							// SERVER_UPDATE_ERROR does nothing, so the machine waits there until
							// the popup is closed and OnSystemPopupEnded queues SERVER_UPDATE.
							_changeState(STATE.SERVER_UPDATE_ERROR);
							return;
						}
						else{
							User.Main.GetLytMain().touchEnable = true;
							User.Main.getLytLower().touchEnable = true;

							// The server version becomes the current one and is written to
							// PlayerPrefs under server_app_version.
							GmDefine.CURRENT_SERVER_APP_VERSION = GmDefine.RESULT_SERVER_APP_VERSION;
							
							PlayerPrefs.SetInt("server_app_version", GmDefine.CURRENT_SERVER_APP_VERSION);
							PlayerPrefs.Save();
							Debug.Log("バージョン更新=" + GmDefine.CURRENT_SERVER_APP_VERSION);

							_changeState(STATE.IAB_CHECK);
						}
					}
					m_SvUpdate.Update();
				}
				break;
				//═══════════════════════════════
				//		データ更新エラー
				//═══════════════════════════════
				case STATE.SERVER_UPDATE_ERROR:
				{
				}
				break;
				//═══════════════════════════════
				//		準備完了
				//═══════════════════════════════
				case STATE.OK:
				{
					if (m_isfirst)
					{
						Debug.Log("準備完了");
						m_eventGachaId = -1;
						m_finDownloadGachaImage = 0;

					}
					// Waits for both sync checks again. Returning keeps the state at OK, so the
					// check repeats on later calls with m_isfirst false.
					if (!GameScene.SceneLogo2.IsSyncUserExist())
					{
						return;	//通信中
					}
					if (!GameScene.SceneLogo2.IsSyncGetUserData())
					{
						return;	//通信中
					}

					// サーバーから最新のデータでDB更新(通信中にしか実行できない処理がありますのでここで行います)
					GameDocument.Doc.PlayerDeck_Update();
					GameDocument.Doc.UserData_Update();
					GameDocument.Doc.Gacha_Update();
					GameDocument.Doc.Quest_Update();
					GameDocument.Doc.Buff_Update();
					GameDocument.Doc.ShopItem_Update();
					GameDocument.Doc.Weapon_Update();
					
					Tutorial.TutorialSave.Instance.UpdateProgressSv();
					
					User.LayoutUpperInfoEventListener.initializeSvTime();


					// Next-scene choice: a user who does not exist yet goes to name entry; a
					// stored active mission resumes the battle unless its quest data has expired;
					// otherwise GotoHomeMenuScene decides.
					if (!GameScene.SceneLogo2.IsUserExist)
					{
					    //ユーザー名登録画面へ遷移させる
					    nextScene = "SCENE_ENTRY_NAME";
						Debug.Log("ユーザー初登録");

					}
					else if( isExistMission() )
					{
						GameDocument.Doc.BatData_setup();
						GameDocument.Doc.BatData_Update();

						if( !GameDocument.Doc.BatData_isValid() )
						{//依頼情報が失効しているので強制終了させる
							// INVALID_QUEST_DATA rebuilds the extra database and requests fresh
							// quest data; OnWWWSuccess then enters the battle.
							_changeState(STATE.INVALID_QUEST_DATA);
						}
						else
						{							
							nextScene = "SCENE_BATTLE";
							fadeOutListener = GmMain.GetWhiteFadeListener();
							restoreMission();
						}
						
					}
					else
					{
						GotoHomeMenuScene();
					}
				}
				break;

				//課金処理
				case STATE.IAB_CHECK:
				{

					if (m_isfirst)
					{

						GameDocument.Doc.ShopItem_Update();	//SKU更新
						Debug.LogWarning("在庫チェック IAB_CHECK");
						// Without purchase support, the purchase steps are skipped and the machine
						// goes straight to OK.
						if (User.Iab.IabService.GetIabSupported() == false){ //課金対応端末かどうか

							Debug.LogWarning("課金サービスがサポートされていません");
							m_stateNext = STATE.OK;
							return;
						}

						
						//ここで理のRMTのデータ置き換え判定
						
						if (checkInventoryPurchase() == false ){
							
							// false means every remaining one-time item was checked without
							// finding an owned one, so the flow moves on to locally stored
							// unconsumed purchases.
							Debug.LogWarning("消費アイテム確認へ");
							m_stateNext = STATE.CONSUME_CHECK;//消費ルーチンへ
							return;					
						}
						// An owned one-time item was found, so it is verified. Success of its
						// consume request leads to IAB_END, which returns here to check the next
						// item.
						m_stateNext = STATE.VERIFY;
					}
				}
				break;
				case STATE.VERIFY:
				{
					if( m_isfirst ){
						Debug.LogWarning("ベリファイ VERIFY");
						User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.VERIFYSTART);
						User.Iab.IabService.SetInvUpdate();
					}
					// Called on every update to drive the purchase service until OnWWWSuccess for
					// the consume request queues IAB_END.
					User.Iab.IabService.IabUpdate();
				}
				break;
				case STATE.IAB_END:
				{

					Debug.LogWarning("在庫チェック終了 IAB_END");	
					GameDocument.Doc.UserData_Update();
					User.Iab.IabService.IabUpdate();	//ステートリセット
					// Re-entering IAB_CHECK sets m_isfirst, so checkInventoryPurchase runs again
					// and resumes from m_IABCheck_Count.
					m_stateNext = STATE.IAB_CHECK;
	
				}
				break;
				case STATE.CONSUME_CHECK:
				{
					// While hasUnconsumedItem reports a record, the flow goes through CONSUME and
					// CONSUME_END and comes back here; otherwise it ends at OK.
					if (hasUnconsumedItem() == true)
					{
						Debug.LogWarning("未消費のアイテムがあったので処理へ進みます CONSUME_CHECK");
						m_stateNext = STATE.CONSUME;	
						return;
					}	
					Debug.LogWarning("未消費のアイテムはありません。課金シーケンス終了");
					m_stateNext = STATE.OK;

					
				}
				break;
				case STATE.CONSUME:
				{
					if( m_isfirst ){
						Debug.LogWarning("消費処理 CONSUME" );
						User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.UPDATESTART);
					}
					User.Iab.IabService.IabUpdate();
				}
				break;
				case STATE.CONSUME_END:
				{

					Debug.LogWarning("消費処理終了 CONSUME_END");	
					GameDocument.Doc.UserData_Update();

					User.Iab.IabService.IabUpdate();	//ステートリセット
					m_stateNext = STATE.CONSUME_CHECK;	//消費ルーチンへ

				}
				break;
				case STATE.INVALID_QUEST_DATA:
				{
					if(m_isfirst){

						// The extra database tables are dropped and re-initialised before the
						// fresh quest data is requested.
						GmMain.GetExDatabase().DropTableAll();
						GmMain.GetExDatabase().Init();
						WWWStart("WWW/Quest/WWW_FreshDeparture", WWWNO_FRESH_DEPARTURE, false);
					}
				}
				break;

			}

		}
		
		private int m_eventGachaId;
		private int m_finDownloadGachaImage;


		
		/**
		 * ユーザーデータの未消費アイテムの件数チェック （true..その件数以下ならロード実行、false..次に進む）
		 */
		bool checkInventoryPurchase() {

			// Scans shop items from m_IABCheck_Count and counts each item before checking it, so a
			// hit is skipped on the next call. For example, with five items and index 2 owned, it
			// returns true with the count at 3, and the next call starts at index 3. Only ONETIME
			// items with a non-empty product ID can return true.
			int cnt = GameDocument.Doc.ShopItem_GetCount();

			for(int i = m_IABCheck_Count;i<cnt;i++){

				m_IABCheck_Count++;
				
				int sid = GameDocument.Doc.ShopItem_GetItemID(i);
				
				if(GameDocument.Doc.ShopItem_GetType(sid) == (int)shopType.ONETIME){					
					string sku = GameDocument.Doc.ShopItem_GetProductID(sid);
					
					bool is_inv = User.Iab.IabService.CheckInventoryPurchase(sku);
					
					Debug.LogError("sku = " + sku + " bool = " + is_inv);
					
					if(string.IsNullOrEmpty(sku)){
						continue;
					}
					if(is_inv){
						return true;
					}
				}	
				
			}			

			return false;
		}

		/**
		 * ローカル保存データの未消費アイテムの件数チェック （true..その件数以下ならロード実行、false..次に進む）
		 */
		public bool hasUnconsumedItem() {


			// With purchase support, a non-empty set of unconsumed local records hands the first
			// record's order ID and data to the service and returns true. A null result returns
			// false without deleting anything. An empty set, or no purchase support, reaches
			// IabDeleteRecord before returning false.
			if(User.Iab.IabService.GetIabSupported() == true){
				
				User.SQLiteModule.LocalDB.local_iab_data[] work = User.SQLiteModule.LocalDB.local_iab_table.Instance().GetSelectWhereNotConsume();
				
				if (work == null) {
					
					Debug.LogWarning("ローカル保存データはありません");
					return false;
					
				}else{
					Debug.LogWarning("ローカル保存データレコード数 : " + work.Length);
					
					if (work.Length > 0) {
						
						//通過前に、ローカルレコード表示
						Debug.LogWarning("**dump local_iab_data");
						for(int i=0;i<work.Length;i++){
							Debug.LogWarning( "order_id = " + work[i].order_id + " , consume = "  + work[i].consume + " , iab_data = "  + work[i].iab_data  + " , consume_time = " + work[i].consume_time);
						}
						User.Iab.IabService.SetSendData(work[0].order_id , work[0].iab_data);
						return true;
					}
					
				}
			}
			User.SQLiteModule.LocalDB.local_iab_table.Instance().IabDeleteRecord();					
			return false;
			
		}	
		
		
		void GotoHomeMenuScene() {

			// The extra database is reset before leaving. The user main's scene choice wins; only
			// when it gives none does the home scene load, with WWW sync and error popups turned
			// on.
			GmMain.GetExDatabase().DropTableAll();
			GmMain.GetExDatabase().Init();
			
			nextScene = GmMain.GetUserMain().OnStantSceneGetNextSceneName();
			
			if (string.IsNullOrEmpty(nextScene)) {
				nextScene = GmMain.homeSceneName;
				
				
				GmMain.GetSceneManager().WWWSyncFlag = true;
				GmMain.GetHttpManager().setWWWErrorPopupOpen(true);
			}
		}


		void restoreMission()
		{
			// Copies the first stored mission's quest ID, mission ID and type into the battle data
			// and field buffs; with no records, these are left as they are.
			User.SQLiteModule.UserDB.user_user_mission_data[] data =  User.SQLiteModule.UserDB.user_user_mission_table.Instance().GetDataAll();
			if( data == null )
			{
				return;
			}

			if( data.Length <= 0)
			{
				return;
			}

			GameDocument.Doc.BatData_setQuestID(data[0].questId);
			GameDocument.Doc.BatData_setChildQuestID(data[0].missionId);
			GameDocument.Doc.BatData_setQuestType((QuestType)data[0].missionType);
			// フィールドバフ	
			GameDocument.Doc.Buff_setSelectQuestID((QuestType)data[0].missionType, data[0].questId );
			GameDocument.Doc.Buff_setSelectMissionID((QuestType)data[0].missionType, data[0].missionId );
		}

		bool isExistMission()
		{
			// A mission counts only after the tutorial is both finished and disabled, and only
			// when the first stored mission record has a non-zero state.
			if( Tutorial.TutorialSave.Instance.isTutorialEnable() )
			{
				return false;
			}

			if( !Tutorial.TutorialSave.Instance.user_data_isTutorialClear() )
			{
				return false;
			}

			User.SQLiteModule.UserDB.user_user_mission_data[] data =  User.SQLiteModule.UserDB.user_user_mission_table.Instance().GetDataAll();
			if( data == null )
			{
				return false;
			}

			if( data.Length <= 0)
			{
				return false;
			}

			if( data[0].state == 0 )
			{
				return false;
			}

			return true;

		}




		public override void OnRelease()
		{
			// Undoes OnInit: the scene layout is released, and the chip layout gets back the layer
			// saved in m_chipLytLayer.
			User.Main.GetLytMain().ReleaseObject(m_layout);	

			GmMain.GetUserMain().OnServerAppUpdateRelease();
			GmMain.GetSceneManager().NowWWWClose();


			GmObjLayout chipLyt = User.Main.getChipLyt();
			chipLyt.SetLayerChildAll(m_chipLytLayer);
		}



		public override void OnSystemPopupEnded( int popupNo )
		{
			switch( popupNo )
			{
				case POPUPNO_SERVER_UPDATE:
				{
					_changeState(STATE.SERVER_UPDATE);					
				}
				break;
			}
			
			base.OnSystemPopupEnded(popupNo);
		}

		public override void OnWWWSuccess( int wwwNo )
		{
			switch( wwwNo )
			{
				case WWWNO_FRESH_DEPARTURE:
				{
					GameDocument.Doc.BatData_setup();
					GameDocument.Doc.BatData_Update();
					nextScene = "SCENE_BATTLE";
					fadeOutListener = GmMain.GetWhiteFadeListener();
					restoreMission();
				}
				break;
				case (int)WWW_ID.WWW_BUY_SHOP_ITEM:
				{
					User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.CONSUMESTART);
				}
				break;
				case (int)WWW_ID.WWW_CONSUME_SHOP_ITEM :
				{
					User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.END);
					// Which step finishes depends on the running state: VERIFY goes to IAB_END,
					// CONSUME goes to CONSUME_END, and any other state is left unchanged.
					if (m_state == STATE.VERIFY) {
						m_stateNext = STATE.IAB_END;	//消費ルーチンへ
					}
					else if (m_state == STATE.CONSUME){
						m_stateNext = STATE.CONSUME_END;	//消費ルーチンへ
					}
				}
				break;
			}
			
			base.OnWWWSuccess(wwwNo);
		}

		public override void OnWWWFailure( int wwwNo, int errNo )
		{
			switch( wwwNo )
			{
				case WWWNO_FRESH_DEPARTURE:
				{					
					switch( errNo )
					{
						// A lost connection reissues the same request at once; an invalid argument
						// gives up on the battle and takes the home menu path.
						case (int)GmHttpManager.ERROR.NO_INTERNET:
						{
							WWWStart("WWW/Quest/WWW_FreshDeparture" , WWWNO_FRESH_DEPARTURE, false);
						}
						break;
						case (int)GmHttpManager.ERROR.INVALID_ARGUMENT:
						{							
							GotoHomeMenuScene();
						}
						break;
						case (int)WWW_ID.WWW_BUY_SHOP_ITEM:
						{
							User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.VERIFYSTART);
						}
						break;
						case (int)WWW_ID.WWW_CONSUME_SHOP_ITEM :
						{
							User.Iab.IabService.SetState(User.Iab.IabService.IAB_STATE.UPDATESTART);
						}
						break;
					}
				}
				break;
			}
			
			base.OnWWWFailure(wwwNo,errNo);
		}
	}
}	
