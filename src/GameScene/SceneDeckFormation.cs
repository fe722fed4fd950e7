/*
 * Lets the player edit six decks of five card slots each, showing one deck page at a time and
 * saving any changes when the player leaves. OnInit finds the layout objects and takes a formation
 * prefab from a pool, with tap and long-press callbacks attached. Each OnUpdate copies the
 * selected deck's card serials from Doc into that prefab, moves the layout with the scroll, runs
 * the tutorial steps and may run a one-off cost check. Tapping or long-pressing a card stores the
 * target in static fields and sets nextScene. The back button and footer buttons go through
 * DeckSave, which compares Doc's decks with the user_deck_table rows, stops on a cost overrun, and
 * either moves on at once or sends a request whose success handler refreshes Doc before moving on.
 */
using User;
using UnityEngine;
using WelteNix;
using static GameDocument;
using Tutorial;
using Common;
using SQLiteModule = User.SQLiteModule;

namespace GameScene
{
	/*----------------------------------------------------------------------------------*/
	class SceneDeckFormation : User.Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// Request numbers passed to WWWStart and checked in OnWWWSuccess, so the tutorial progress
		/// request can be told apart from the normal deck save.
		/// </summary>
		public const int WWWNO_DECK_EDIT 		= 0;
		public const int WWWNO_TUTORIAL_DECK_EDIT 	= 1;

		/// <summary>
		/// Result of DeckEdit_getStatus: a status plus six deck rows that are created up front, so
		/// callers can index them without null checks; the rows keep their default values when the
		/// table is missing or has fewer than six rows.
		/// </summary>
		public class DeckEdit_ResultData
		{
			public DeckState			status;
			public User.SQLiteModule.UserDB.user_deck_data[] deck;

			public DeckEdit_ResultData()
			{
				status = DeckState.Nonce;
				deck = new User.SQLiteModule.UserDB.user_deck_data[6];
				for(int i = 0;i < deck.Length;i++)
				{
					deck[i] = new User.SQLiteModule.UserDB.user_deck_data();
				}
			}
		}

		/// <summary>
		/// Nonce means no deck changed and none is over cost. The loop in DeckEdit_getStatus
		/// overwrites status deck by deck, so the last condition hit wins: if deck 1 is over cost
		/// and deck 3 was edited, the result is DeckEdit.
		/// </summary>
		public enum DeckState
		{
			Nonce = 0,

			DeckEdit,
			CostOver,
		}


		/// <summary>
		/// Static so the values outlive this scene instance; the card box scene can read the edit
		/// target through the getters, and the scroll position is restored in OnInit. The
		/// constructor sets all three back to zero.
		/// </summary>
		private static int				gEditDeckIndex;
		private static int				gEditCardIndex;
		private static float			gScrollPosX;

		private DeckEditPrefab			m_formation;
		private GmObjSprite[]			m_page;
		/// <summary>
		/// Selected deck page, 0 to 5, zero until OnTapDeckID changes it; it drives OnUpdate,
		/// DeckReset, AutoEdit and the active deck chosen in DeckSave.
		/// </summary>
		private int						m_PageNo;
		private GmObjButton[]			PageOFF;
		private GmObjSprite[]			PageON;
		private GmObjButton				autoEditButton;
		private GmObjButton				resetButton;
		/// <summary>
		/// Chooses what a YES on popup 1 does: true runs AutoEdit, false runs DeckReset.
		/// </summary>
		private bool					m_touchbtn;
		/// <summary>
		/// Set in OnInit and cleared by whichever tutorial check runs its step first, so at most
		/// one of the two checks can open a tutorial window per visit.
		/// </summary>
		private bool					m_isTutorialCheckFirst;

	    //----------------------------------------------------------------------
	    public SceneDeckFormation(string name, int groupID) : base(name, groupID)
		{
			gEditCardIndex	= 0;
			gEditDeckIndex 	= 0;
			
			gScrollPosX 	= 0;
		}

		/// <summary>
		/// Builds the six edited decks from Doc (slots 0 to 4 map to Card1Num to Card5Num) and
		/// compares each with its database row. It copies the edited serials into those rows and
		/// into Data.deck, together with DeckNum and UserID, then totals the five card costs and
		/// compares the total with Doc.getCost(). When the table or enough rows are missing, it
		/// returns Nonce with empty rows.
		/// </summary>
		public static DeckEdit_ResultData DeckEdit_getStatus()
		{
			DeckEdit_ResultData Data = new DeckEdit_ResultData();
			
			var  			  deck_table 	        = SQLiteModule.UserDB.user_deck_table.Instance();
			if(deck_table != null) 
			{
				// 編成情報保持配列の作成
				var dbEditDecks 	      		   = new SQLiteModule.UserDB.user_deck_data[6];
				// 編成情報をDBから取得
				var dbDecks 		      	       = deck_table.GetDataAll();

				// 編成情報をコピー
				for (int i = 0; i < dbEditDecks.Length; i++)
				{
					dbEditDecks [i] = new SQLiteModule.UserDB.user_deck_data ();
					dbEditDecks [i].Card1Num = Doc.PlayerDeck_getCardID_serial(i, 0);
					dbEditDecks [i].Card2Num = Doc.PlayerDeck_getCardID_serial(i, 1);
					dbEditDecks [i].Card3Num = Doc.PlayerDeck_getCardID_serial(i, 2);
					dbEditDecks [i].Card4Num = Doc.PlayerDeck_getCardID_serial(i, 3);
					dbEditDecks [i].Card5Num = Doc.PlayerDeck_getCardID_serial(i, 4);

				}


				int totalCost = 0;
				// Needs at least six stored rows; any rows past the sixth are ignored.
				if(dbDecks != null && dbDecks.Length >= dbEditDecks.Length)
				{
					for(int deck = 0; deck < dbEditDecks.Length; deck++)
					{
						// 編成が変更されているかチェック
						if(dbDecks[deck].Card1Num != dbEditDecks[deck].Card1Num)
						{
							Data.status = DeckState.DeckEdit;
						}
						if(dbDecks[deck].Card2Num != dbEditDecks[deck].Card2Num)
						{
							Data.status = DeckState.DeckEdit;
						}
						if(dbDecks[deck].Card3Num != dbEditDecks[deck].Card3Num)
						{
							Data.status = DeckState.DeckEdit;
						}
						if(dbDecks[deck].Card4Num != dbEditDecks[deck].Card4Num)
						{
							Data.status = DeckState.DeckEdit;
						}
						if(dbDecks[deck].Card5Num != dbEditDecks[deck].Card5Num)
						{
							Data.status = DeckState.DeckEdit;
						}

						// データベースに保持している編成情報を編集中の編成情報で更新
						dbDecks[deck].Card1Num = dbEditDecks[deck].Card1Num;
						dbDecks[deck].Card2Num = dbEditDecks[deck].Card2Num;
						dbDecks[deck].Card3Num = dbEditDecks[deck].Card3Num;
						dbDecks[deck].Card4Num = dbEditDecks[deck].Card4Num;
						dbDecks[deck].Card5Num = dbEditDecks[deck].Card5Num;

						// 編成リストのコピー
						Data.deck[deck].DeckNum = dbDecks[deck].DeckNum;
						Data.deck[deck].UserID = dbDecks[deck].UserID;
						Data.deck[deck].Card1Num = dbDecks[deck].Card1Num;
						Data.deck[deck].Card2Num = dbDecks[deck].Card2Num;
						Data.deck[deck].Card3Num = dbDecks[deck].Card3Num;
						Data.deck[deck].Card4Num = dbDecks[deck].Card4Num;
						Data.deck[deck].Card5Num = dbDecks[deck].Card5Num;

						// デッキコストの計測
						totalCost = 0;
						// The cost is reset and summed for each deck separately: card costs 3, 5,
						// 0, 4 and 2 give 14, which against a limit of 12 sets CostOver for that
						// deck.
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card1Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card2Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card3Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card4Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card5Num);

						// デッキコストを総コストが上回っていないかチェック
						if (totalCost > Doc.getCost()) {
							Data.status = DeckState.CostOver;
						}

					}

				}		
			}
			
			return Data;
		}

		/// <summary>
		/// Scroll area found in OnInit; its X position is stored in gScrollPosX on each update.
		/// </summary>
		private GmObjLayoutScroll scroll {
			get;
			set;
		}
		
		private GmObjLayout deckEditLayout {
			get;
			set;
		}

		private string				saveAfterSceneName {
			get;
			set;
		}
		
	    //----------------------------------------------------------------------



		/*--------------------------------------------------------------------------*/
		// load
		/*--------------------------------------------------------------------------*/
		public override bool OnLoadSync()
		{
			// The scene counts as loaded only once the deck edit prefab pool reports LoadSync.
			return DeckEditPrefabPool.Instance.LoadSync;
		}

		/*--------------------------------------------------------------------------*/
		// Init
		/*--------------------------------------------------------------------------*/
		public override void OnInit()
		{
			// 画像の参照先情報
			Scene.gAnchorScene = AnchorScene.DeckFormation;

			base.OnInit ();
			
			// Routes layout touches to this scene, which passes taps and long presses on to the
			// formation prefab.
			layout.touchListener = this;

			this.scroll = this.layout.FindObject("Scroll") as GmObjLayoutScroll;
			this.deckEditLayout = this.layout.FindObject("DeckEditLayout") as GmObjLayout;
			this.autoEditButton  = this.layout.FindObject("auto") as GmObjButton;
			this.resetButton  = this.layout.FindObject("reset") as GmObjButton;

			// One page is 640 units wide with paging on; the position saved from the last visit is
			// restored.
			this.scroll.scrollMaxX = 640;
			this.scroll.pageEnableX = true;
			this.scroll.scrollX = gScrollPosX;
			
			// Takes a prefab from the pool and attaches it to deckEditLayout with the two card
			// callbacks; OnPostFadeOut hands it back with FinishTask.
			this.m_formation = DeckEditPrefabPool.Instance.getTask(-1);
			this.m_formation.setPos(0, -200);
			this.m_formation.setupTask(this.deckEditLayout);
			this.m_formation.setEvent(OnTapEvent, OnLongTouchCardIcon);
			m_isTutorialCheckFirst = true;
			setVisiblePrevButton(true);

			// Has to run before OnUpdate, because DackPage reads the m_page sprites it finds.
			this.DackpageInit ();

			// Runs one update at once so the first frame already shows the selected deck. On a new
			// instance m_costCheck is still false here, so this call already runs the cost check;
			// the reset at the end of OnInit makes the next update run it again.
			OnUpdate();

            // Page buttons have layout numbers 1 to 6 and their highlight sprites 11 to 16, so
            // array index i matches button number i + 1, the mapping OnTapDeckID uses.
            this.PageOFF = new GmObjButton[]                                                        // ページ切替
            {
                this.layout.FindObject<GmObjButton>(1),
                this.layout.FindObject<GmObjButton>(2),
                this.layout.FindObject<GmObjButton>(3),
                this.layout.FindObject<GmObjButton>(4),
                this.layout.FindObject<GmObjButton>(5),
                this.layout.FindObject<GmObjButton>(6)
            };
            this.PageON = new GmObjSprite[]                                                         // ページ切替
            {
                this.layout.FindObject<GmObjSprite>(11),
                this.layout.FindObject<GmObjSprite>(12),
                this.layout.FindObject<GmObjSprite>(13),
                this.layout.FindObject<GmObjSprite>(14),
                this.layout.FindObject<GmObjSprite>(15),
                this.layout.FindObject<GmObjSprite>(16)
            };

			
			// チュートリアル制御
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT) == true)
			{
				// Only slot 3 stays tappable during the tutorial; checkTutorial_01 later locks
				// that slot too once a deck has changed.
				m_formation.setTouchEnable(0,false);	// リーダーカード
				m_formation.setTouchEnable(1,false);	// 前列
				m_formation.setTouchEnable(2,false);	// 後列
				m_formation.setTouchEnable(4,false);	// ヘルパー

				for(int zi=0; zi<PageOFF.Length; zi++)	
				{
					PageOFF[zi].touchEnable = false;	// デッキページ
				}
				User.LayoutLowerMenuEventListener.setTouchEnable(1, false);
				scroll.isScrollLock = true;
				autoEditButton.touchEnable = false;
				resetButton.touchEnable = false;
				autoEditButton.alpha = 0.5f;
				resetButton.alpha = 0.5f;
				setTouchEnablePrevButton(false);
			}

			// Lets the next OnUpdate run the cost check once.
			m_costCheck = false;		
		}

		// デッキのリセットorオートエディットチェック
		private void OnTapDeckSetCheck(GmObjButton touchObj)
		{
			// Button 1 asks to reset the deck and button 2 asks to auto edit it; both open popup
			// number 1, and any other number does nothing.
			switch(touchObj.no)
			{
				case 1: // デッキのリセット
				{
					m_touchbtn = false;
					this.PopUpOpen(GmScene.POPUP_TYPE.YES_NO, 1, 320,"", "このデッキをリセットします。", "よろしいですか？");
				}
				break;

				case 2: // デッキのオートエディット
				{
			 		m_touchbtn = true;
					this.PopUpOpen(GmScene.POPUP_TYPE.YES_NO, 1, 320, "", "このデッキを自動で編成します。", "よろしいですか？");
				}
				break;
			}
		}

		// ポップアップ終了後の処理
		public override bool OnPopupEnded(int popupNo, GmObjUIButton btn)
		{
			// Only popup 1 with button number 65536 acts; the cost-overrun popups use number 0, so
			// they never reach this branch.
			bool result = base.OnPopupEnded (popupNo, btn);

			if (popupNo == 1 && btn.no == 65536)
			{
				Debug.Log("YESが押された");
				if(m_touchbtn == true)
				{
					AutoEdit();
				}
				else
				{
					DeckReset();
				}

			}

			return result;
		}

		// デッキのリセットを行う
		public void DeckReset()
		{
			// Writes serial 0 into slot indexes 1 to 4 of the selected deck in Doc only; the
			// database rows change later, when DeckSave sends the decks.
			if(m_PageNo < 0 )
			{
				return;
			}

			// シリアルナンバーを0にする
			Doc.PlayerDeck_setCard(m_PageNo,1,0);	// リーダーカード
			Doc.PlayerDeck_setCard(m_PageNo,2,0);	// 前列
			Doc.PlayerDeck_setCard(m_PageNo,3,0);	// 後列
			Doc.PlayerDeck_setCard(m_PageNo,4,0);	// ヘルパー
		}

		// デッキのオートエディットを行う
		public void AutoEdit()
		{
			// Only pages 0 to 5 are accepted; slots 1 to 4 are cleared before
			// Doc.PlayerDeck_AutoEdit fills the deck.
			if(m_PageNo >= 0 && m_PageNo < 6)
			{
				// シリアルナンバーを0にする
				Doc.PlayerDeck_setCard(m_PageNo,1,0);	// リーダーカード
				Doc.PlayerDeck_setCard(m_PageNo,2,0);	// 前列
				Doc.PlayerDeck_setCard(m_PageNo,3,0);	// 後列
				Doc.PlayerDeck_setCard(m_PageNo,4,0);	// ヘルパー

				// オートエディット開始
				Doc.PlayerDeck_AutoEdit(m_PageNo);
			}
		}
		
		/// <summary>
		/// Comparison for sorting by ascending deckindex: indexes 2 and 5 give -3, so the first
		/// item sorts first.
		/// </summary>
		public static int deckSortFunc(DeckLayout.LayoutDeckFormation src1, DeckLayout.LayoutDeckFormation src2)
		{
			return (src1.deckindex - src2.deckindex);
		}
		// デッキのページを生成
		private void DackpageInit()
		{
			// Looks up the page highlight sprites D_onpage0 to D_onpage5.
			m_page = new GmObjSprite[6];
			for(int page = 0;page < 6;page++)
			{
				m_page[page] = this.layout.FindObject("D_onpage" + page) as GmObjSprite;
			} // for
		}

		
		// デッキのページにONSpriteの表示処理
		private void DackPage()
		{
			// デッキのON用スプライトの非表示処理
			for(int page = 0;page < 6;page++)
			{
				// Hides all highlights, then shows only the current page; a page outside 0 to 5
				// leaves all of them hidden.
				m_page[page].visible = false;
			} // for

			// デッキのページに合わせてスプライト表示
			if(m_PageNo >= 0 && m_PageNo < m_page.Length)
			{
				m_page[m_PageNo].visible = true; 
			}
		}


		/*--------------------------------------------------------------*/
		// アウトロ前
		/*--------------------------------------------------------------*/
		public override void OnPostFadeOut()
		{
			base.OnPreFadeOut();
			// Returns the formation prefab to its pool.
			this.m_formation.FinishTask();
		}
		
		// チュートリアルのチェック(初回のみ)
		private void checkTutorial_00()
		{
			// While the deck edit tutorial is active, the title layout's touch is switched off on
			// every update, before the once-only checks.
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT) == true)
			{
				Main.getLytTitle().touchEnable = false;			
			}
			
			if(m_isTutorialCheckFirst == false)					{	return;	}			// 初回ではない
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT) == false)	{	return;	}			// チュートリアルフェイズでない
			if(TutorialSave.Instance.FlagCheck(TUTORIAL_PHASE.DECK_EDIT, 1) == true)	{	return;	}			// 通過済み

			// Flag 1 is stored so this intro runs only once; the OK callbacks then chain
			// TEXT_ID_21, TEXT_ID_22 and the arrow.
			m_isTutorialCheckFirst = false;
			TutorialSave.Instance.SetFlag(TUTORIAL_PHASE.DECK_EDIT, 1, true);
			
			TutorialWindow.Instance.Open("TEXT_ID_21");
			TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_21;
		}
		
		private void TutorialOnTap_21(string textID)
		{
			TutorialWindow.Instance.Open("TEXT_ID_22");
			TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_22;
		}
		
		private void TutorialOnTap_22(string textID)
		{
			TutorialWindow.Instance.Close();

			// After the second window closes, an arrow points at the slot the player is meant to
			// tap.
			TutorialArrow.Show(TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE, 25, 50, 420, 455);
		}


		
		
		// チュートリアルのチェック(初回のみ)
		private void checkTutorial_01()
		{
			// Runs only if checkTutorial_00 did not use up this visit's first-check flag in the
			// same update.
			if(m_isTutorialCheckFirst == false)					{	return;	}			// 初回ではない
			if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT) == false)	{	return;	}			// チュートリアルフェイズでない
			if(TutorialSave.Instance.FlagCheck(TUTORIAL_PHASE.DECK_EDIT, 2) == true)	{	return;	}			// 通過済み
			
			// The flag is cleared even when no deck has changed yet, so that case is not checked
			// again during this visit.
			m_isTutorialCheckFirst = false;

			
			DeckEdit_ResultData EditData = DeckEdit_getStatus();
			// Step 2 is recorded and the window shown only after a deck differs from the saved
			// rows; the slot left open for the tutorial is then locked.
			if(EditData.status == DeckState.DeckEdit)
			{
				TutorialSave.Instance.SetFlag(TUTORIAL_PHASE.DECK_EDIT, 2, true);
				
				TutorialWindow.Instance.Open("TEXT_ID_23");
				TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_23;

				m_formation.setTouchEnable(3,false);

			}
		}
		
		private void TutorialOnTap_23(string textID)
		{
			TutorialWindow.Instance.Close();
			// Opens lower menu button 0 and keeps button 1 locked, then points the arrow at the
			// bottom of the screen so the player leaves through the footer.
			LayoutLowerMenuEventListener.setTouchEnable(0, true);
			LayoutLowerMenuEventListener.setTouchEnable(1, false);
			Main.getLytTitle().touchEnable = true;

			TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 25, 50, 25, 760);
			scroll.isScrollLock = true;
		}

		public override void OnUpdate()
		{
			base.OnUpdate ();

			// Uses the scroll value stored on the previous update, because gScrollPosX is
			// refreshed only after the layout moves.
			int scrollX = (int)gScrollPosX;

			//　編集中のページ番号をデッキのページ番号として扱う
			int page = this.m_PageNo;

			//　編集中のページ番号からDBデータを取得
			int cardSerial0 = Doc.PlayerDeck_getCardID_serial(page, 0);
			// Serials for slots 0 to 4 of the selected deck are read from Doc on each update, so
			// changes from reset, auto edit or another scene appear without any other refresh.
			int cardSerial1 = Doc.PlayerDeck_getCardID_serial(page, 1);
			int cardSerial2 = Doc.PlayerDeck_getCardID_serial(page, 2);
			int cardSerial3 = Doc.PlayerDeck_getCardID_serial(page, 3);
			int cardSerial4 = Doc.PlayerDeck_getCardID_serial(page, 4);

			// カードシリアルをセットしてデッキのページを更新
			this.m_formation.setCardSerial(0, cardSerial0);
			this.m_formation.setCardSerial(1, cardSerial1);
			this.m_formation.setCardSerial(2, cardSerial2);
			this.m_formation.setCardSerial(3, cardSerial3);
			this.m_formation.setCardSerial(4, cardSerial4);
			this.m_formation.setDeckIndex(page);
			this.m_formation.Update();
			
			// Keeps the page highlight in line with m_PageNo.
			DackPage ();
			
			// Offset inside the current page: a scroll of 700 gives 700 % 640 = 60, so the layout
			// moves to -60.
			this.deckEditLayout.posX = -1 * (scrollX % 640);
			gScrollPosX = this.scroll.scrollX;
			

			// チュートリアルチェックフラグ
			checkTutorial_00();
			// checkTutorial_00 runs first, so on the first visit its intro blocks step 2 for that
			// visit.
			checkTutorial_01();

			// コストオーバー?
			if (!m_costCheck) {
				// Runs once per reset of m_costCheck and only warns; DeckSave is what blocks
				// leaving when a deck is over cost.
				DeckEdit_ResultData EditData = DeckEdit_getStatus();
				if(EditData.status == DeckState.CostOver)
				{
					var popup = this.PopUpOpen(GmScene.POPUP_TYPE.OK, 0, 400, "", "コストオーバーです", "");
					popup.SetLayerChildAll (GmObjDraw.LAYER.FRONT);
				}
				m_costCheck = true;
			}
		}

		/// <summary>
		/// Gates the one-off cost warning in OnUpdate.
		/// </summary>
		bool m_costCheck {
			get;
			set;
		}

		/*--------------------------------------------------------------*/
		// カードをタップしたとき
		/*--------------------------------------------------------------*/
		private void OnTapEvent(int deckIndex, int cardIndex)
		{
			// Stores which deck and slot was tapped so the card box scene can read them through
			// the static getters.
			this.nextScene = "SCENE_DECK_CARD_BOX";
			setEditDeck(deckIndex, cardIndex);
		}
		
		/*--------------------------------------------------------------*/
		// 長押し
		/*--------------------------------------------------------------*/
		private void OnLongTouchCardIcon(Common.LayoutCardIcon icon)
		{
			//・自分が保持しているカードでなければ何もなにもしない
			if(Doc.MyCard_isExist(icon.serial) == false)	{	return;	}
			
			// Opens the detail scene only for cards the player owns, passing serial and attribute.
			this.nextScene = "SCENE_DECK_DETAIL";
			SceneDeckDetail.setCardInfo(icon.serial, icon.attribute, SceneDeckDetail.CardType.MyCard);
		}

		// デッキの数字タップイベント
		private void OnTapDeckID(GmObjButton touchBtn)
		{
			// ON用のスプライトを一旦全部非表示にする
			for(int page = 0; page < PageON.Length; page++)
			{
				// Clears every highlight first; a button number outside 1 to 6 leaves all of them
				// hidden and m_PageNo unchanged.
				PageON[page].visible = false;
			}
			
			// 押されたボタンの番号を取得
			switch(touchBtn.no)
			{
				case 1:	// 一番目
				{
					this.m_PageNo = 0;
					PageON[0].visible = true;
				}
				break;
				
				case 2:	// 二番目
				{
					this.m_PageNo = 1;
					PageON[1].visible = true;
				}
				break;
				
				case 3:	// 三番目
				{
					this.m_PageNo = 2;
					PageON[2].visible = true;
				}
				break;
				
				case 4:	// 四番目
				{
					this.m_PageNo = 3;
					PageON[3].visible = true;
				}
				break;
				
				case 5:	// 五番目
				{
					this.m_PageNo = 4;
					PageON[4].visible = true;
				}
				break;
				
				case 6:	// 六番目
				{
					this.m_PageNo = 5;
					PageON[5].visible = true;
				}
				break;
			}
		}
		

		/*-------------------------------------------------------------------------*/
		// デッキデータの保存処理
		/*-------------------------------------------------------------------------*/
		public void DeckSave(string _saveAfterSceneName)
		{
			// The target scene is kept so OnWWWSuccess can move to it after the request; a null
			// target goes straight home without saving.
			this.saveAfterSceneName = _saveAfterSceneName;

			// 遷移先のシーン名が入ってきていない?
			if(this.saveAfterSceneName == null)
			{
				Debug.LogWarning("次シーン名が不正です");
				this.nextScene = GmMain.homeSceneName;
				return;
			}

			//保持している編成情報を取得する
			var deck_table               = SQLiteModule.UserDB.user_deck_table.Instance ();
			if( deck_table != null )
			{
				// 編成情報保持配列の作成
				var dbEditDecks            = new SQLiteModule.UserDB.user_deck_data[6];
				// 編成情報をDBから取得
				var dbDecks                = deck_table.GetDataAll();

				// 編成情報をコピー
				for(int i = 0;i < dbEditDecks.Length; i++)
				{
					dbEditDecks[i] 			= new SQLiteModule.UserDB.user_deck_data();
					dbEditDecks[i].Card1Num = Doc.PlayerDeck_getCardID_serial(i, 0);
					dbEditDecks[i].Card2Num = Doc.PlayerDeck_getCardID_serial(i, 1);
					dbEditDecks[i].Card3Num = Doc.PlayerDeck_getCardID_serial(i, 2);
					dbEditDecks[i].Card4Num = Doc.PlayerDeck_getCardID_serial(i, 3);
					dbEditDecks[i].Card5Num = Doc.PlayerDeck_getCardID_serial(i, 4);

				}

				int totalCost = 0;
				bool isCostOver = false;
				bool changeFlg = false;
				// With fewer than six rows, both flags stay false, so only a change of active deck
				// can trigger a save.
				if(dbDecks != null && dbDecks.Length >= dbEditDecks.Length)
				{
					for( int deck = 0; deck < dbEditDecks.Length;deck++ )
					{
						if(dbDecks[deck].Card1Num != dbEditDecks[deck].Card1Num)
						{
							changeFlg = true;
						}
						if(dbDecks[deck].Card2Num != dbEditDecks[deck].Card2Num)
						{
							changeFlg = true;
						}
						if(dbDecks[deck].Card3Num != dbEditDecks[deck].Card3Num)
						{
							changeFlg = true;
						}
						if(dbDecks[deck].Card4Num != dbEditDecks[deck].Card4Num)
						{
							changeFlg = true;
						}
						if(dbDecks[deck].Card5Num != dbEditDecks[deck].Card5Num)
						{
							changeFlg = true;
						}

						// データベースに保持している編成情報を編集中の編成情報で更新
						dbDecks[deck].Card1Num = dbEditDecks[deck].Card1Num;
						dbDecks[deck].Card2Num = dbEditDecks[deck].Card2Num;
						dbDecks[deck].Card3Num = dbEditDecks[deck].Card3Num;
						dbDecks[deck].Card4Num = dbEditDecks[deck].Card4Num;
						dbDecks[deck].Card5Num = dbEditDecks[deck].Card5Num;

						// コスト状態を計算
						totalCost = 0;
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card1Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card2Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card3Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card4Num);
						totalCost += Doc.MyCard_getCardCost(dbEditDecks [deck].Card5Num);
						if(totalCost > Doc.getCost())
						{
							isCostOver = true;
						}
						// Logs each deck's total against the limit.
						Debug.Log( "合計コスト[" + deck + "]=" + totalCost + ",最大コスト=" + Doc.getCost());
					}
				}

				// Any deck over cost blocks leaving; the popup sits on the SYS_FRONT layer, and
				// nextScene is not set.
				if(isCostOver)
				{
					var popup = this.PopUpOpen(GmScene.POPUP_TYPE.OK, 0, 400, "", "コストオーバーです", "");
					popup.SetLayerChildAll (GmObjDraw.LAYER.SYS_FRONT);
					return;
				}


				// アクティブのデッキの有無チェック
				var user_data = SQLiteModule.UserDB.user_data_table.Instance().FindFromPrimaryKey(GmDefine.USER_ID);
				int activeDeck = user_data.ActiveDeckID;	


				// どのデッキの編成が切り替わったかチェック
				int nowActiveDeck = activeDeck;
				// Page index maps to deck ID index + 1: page 2 gives deck 3, and with ActiveDeckID
				// 1 that counts as a change.
				switch(m_PageNo)
				{
				
					case 0:
					nowActiveDeck = 1;
					break;
					
					case 1:
					nowActiveDeck = 2;
					break;
					
					case 2:
					nowActiveDeck = 3;
					break;
					
					case 3:
					nowActiveDeck = 4;
					break;
					
					case 4:
					nowActiveDeck = 5;
					break;
					
					case 5:
					nowActiveDeck = 6;
					break;
				}
				// 切り替わっていたらアクティブフラグを立てる
				if(activeDeck != nowActiveDeck)
				{
					changeFlg = true;
				}

				if (changeFlg) 
				{
					// During the tutorial only the tutorial progress request is sent, without the
					// deck parameters.
					if(TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT) == true)
					{
						WWWStart("WWW/Tutorial/WWW_NextTutorialUser", WWWNO_TUTORIAL_DECK_EDIT, false);
						return;
					}
					else
					{
						// Parameters are added in this order: the new active deck ID, then the
						// updated rows.
						this.wwwParamList.Add(nowActiveDeck);
						this.wwwParamList.Add(dbDecks);
						WWWStart("WWW/Deck/WWW_DeckMake", WWWNO_DECK_EDIT, false);
						return;
					}
				} 
				else 
				{
					// Nothing changed, so the scene moves on without a request.
					nextScene = this.saveAfterSceneName;
				}
			}
		}


		public override void OnWWWSuccess(int wwwNo)
		{
			// Both requests refresh Doc's deck and user data before moving to the scene stored by
			// DeckSave; only the tutorial request also pushes tutorial progress.
			base.OnWWWSuccess(wwwNo);
			if(wwwNo == WWWNO_TUTORIAL_DECK_EDIT)
			{
				TutorialSave.Instance.UpdateProgressSv();
			}

			Doc.PlayerDeck_Update();
			Doc.UserData_Update();
			nextScene = this.saveAfterSceneName;
		}


		/*-------------------------------------------------------------------------*/
		// ヘッダーの戻るボタン
		/*-------------------------------------------------------------------------*/
		public override void OnTapBackButton(GmObjButton touchObj)
		{
			//「キャンセル」したのでシーン履歴を消去して戻る
			GmMain.GetSceneManager().resetSceneHistory();

			// The scene history is cleared first, so leaving with the back button returns to
			// SCENE_DECK through the normal save path.
			string nextSceneName = "SCENE_DECK";	// 戻り先

			DeckSave( nextSceneName );
		}
		

		/*-------------------------------------------------------------------------*/
		// フッターの各ボタンが押されたとき
		/*-------------------------------------------------------------------------*/
		public override void OnTapLowerMenuButton(int NextNo)
		{
			// Footer buttons 0 to 5 map to scene names; any other value logs an error and passes
			// null, which DeckSave turns into a move home.
			string nextSceneName = null;
			switch (NextNo)
			{
				case 0:	nextSceneName = "SCENE_N_QUEST"; break;
				case 1:	nextSceneName = "SCENE_DECK"; break;
				case 2:	nextSceneName = "SCENE_SHOP"; break;
				case 3:	nextSceneName = "SCENE_GACHA_TOP"; break;
				case 4:	nextSceneName = "SCENE_FRIEND"; break;
				case 5:	nextSceneName = "SCENE_ETC_TOP"; break;
			}
			
			if(nextSceneName == null)
			{
				Debug.LogError("不明なフッターシーン");
			}

			DeckSave( nextSceneName );		
		}

		
		/*-------------------------------------------------------------------------*/
		public void OnTouchBegan(float x, float y, GmObjDraw touchObj) {}
		/// <summary>
		/// Drag events are ignored; only taps and long presses are forwarded to the prefab, and
		/// only as coordinates.
		/// </summary>
		public void OnTouchMoved(float x, float y, GmObjDraw touchObj) {}
		public void OnTouchEnded(float x, float y, GmObjDraw touchObj) {}
		public void OnTap(float x, float y, GmObjDraw touchObj)
		{
			this.m_formation.OnTap(x, y);
		}
		public void OnLongTouch(float x, float y, GmObjDraw touchObj)
		{
			this.m_formation.OnLongTouch(x, y);
		}

		/*----------------------------------------------------------------------------------*/
		public override void OnPreFadeOut()
		{
			base.OnPreFadeIn();
			// Removes any tutorial arrows and frames before the scene fades out.
			TutorialArrow.DeleteAll();
			TutorialFrame.DeleteAll();
		}

		/*----------------------------------------------------------------------------------*/
		private static void setEditDeck(int deck_index, int deck_card_index)
		{
			// Written by OnTapEvent just before nextScene moves to the card box.
			gEditDeckIndex = deck_index;
			gEditCardIndex = deck_card_index;
		}
		
		/*----------------------------------------------------------------------------------*/
		public static int getEditDeckIndex()
		{
			// Read by other scenes to learn which deck the player chose to edit.
			return gEditDeckIndex;
		}
		
		public static int getEditCardIndex()
		{
			// Read by other scenes to learn which slot of that deck was tapped.
			return gEditCardIndex;
		}
	}
}
