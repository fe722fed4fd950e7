/*
 * Debug card-box scene for changing card levels and sending them to the server. OnInit builds a
 * debug card list, a sort dialog and a send button on the title layout, and routes layout touches
 * to the card box. Static helpers reach the scene through gMe: they queue scene changes, pass card
 * serials to other scenes and start requests. Tapping the send button collects the changed cards
 * and uploads one card per request. Each successful response sets a flag so that OnUpdate sends
 * the next card, until the list ends or a request fails.
 */
using UnityEngine;
using System.Collections;
using WelteNix;
using Tutorial;

using User;




//-------------------no=0----------------------------//
namespace GameScene
{
    //-------------------no=1----------------------------//
    class SceneDeckCardBoxDebug : Scene, GmInputManager.TouchListener
    {
        /// <summary>
        /// Request ids passed to WWWStart and returned to OnWWWSuccess and OnWWWFailure; the
        /// deck-edit id is used by OnTapLowerMenuButton.
        /// </summary>
        public const int WWWID_SALE = 1;
        public const int WWWID_DECK_EDIT = 2;
        public const int WWWID_CARD_LOCK = 3;
        public const int WWWID_CARD_UNLOCK = 4;

        /// <summary>
        /// Static handle to the latest debug instance; the static helpers do nothing while it is
        /// null.
        /// </summary>
        static SceneDeckCardBoxDebug gMe;
        /// <summary>
        /// Card box that owns the card icons, the sort order and touch handling; OnInit creates it,
        /// and OnPostFadeOut finalizes it.
        /// </summary>
        DeckCardBoxDebug m_cardBox;
        Common.SortDialog m_sortDialog;
        GmObjButton m_sortBtn;
        GmObjButton m_sortCloseBtn;
        GmObjSprite m_sortName;

        /// <summary>
        /// Set in OnInit and cleared by checkTutorial_synchro only during the synchro tutorial, so
        /// outside that tutorial the check runs again on every update.
        /// </summary>
        bool m_tutorialCheckFirst;

        /// <summary>
        /// Written by synchroMultiSelect but never read in this class, because OnInit always builds
        /// the debug card list.
        /// </summary>
        static bool g_synchro_MultiSelect = false;
        //----------------no明示-------------------//

        ArrayList _levelUpList;
        /// <summary>
        /// Index into _levelUpList of the card whose level is being uploaded; it advances on each
        /// successful response.
        /// </summary>
        int _currentLevelUpIndex;
        /// <summary>
        /// Set by a successful response so the next upload starts from OnUpdate, not from inside
        /// the network callback.
        /// </summary>
        bool _isNeedLevelUp;

        //===========================================//
        public SceneDeckCardBoxDebug(string name, int groupID) :
            base(name, groupID)
        {
            // The constructor sets the handle, and OnInit sets it again, so the helpers act on the
            // scene built or initialized last.
            gMe = this;
        }

        //-------------------no=2----------------------------//
        public static bool isLeaderCardSelect()
        {
            // Edit slot index 0 of the formation scene counts as the leader slot.
            if (SceneDeckFormation.getEditCardIndex() == 0)
            {
                return true;
            }

            return false;
        }
        //-------------------no=3----------------------------//
        public static bool isSubCardSelect()
        {
            // The exact negation of isLeaderCardSelect, so every index other than 0 counts as a
            // sub card.
            if (isLeaderCardSelect())
            {
                return false;
            }

            return true;
        }
        //-------------------no=4----------------------------//
        public static void synchroMultiSelect(bool flag)
        {
            g_synchro_MultiSelect = flag;
        }
        //-------------------no=5----------------------------//
        public static DeckLayout.LayoutDeckCardBox.Mode BoxMode
        {
            get
            {
                // Before OnInit has run, or with no scene built, the mode falls back to Default
                // instead of throwing.
                if (gMe == null)
                {
                    // エラー.
                    return DeckLayout.LayoutDeckCardBox.Mode.Default;
                }
                if (gMe.m_cardBox == null)
                {
                    // エラー.
                    return DeckLayout.LayoutDeckCardBox.Mode.Default;
                }
                return gMe.m_cardBox.BoxMode;
            }
        }

        //-------------------no=6----------------------------//
        //-------------------no明示----------------------------//
        public override void OnInit()
        {
            // Base initialization runs first, so that layout exists before this scene searches it
            // and adds objects.
            base.OnInit();
            gMe = this;

            // Layout touches come back to this class's TouchListener methods, which pass them to
            // the card box.
            layout.touchListener = this;
            m_sortBtn = layout.FindObject("SortOpenButton") as GmObjButton;
            m_sortCloseBtn = layout.FindObject("SortCloseButton") as GmObjButton;
            m_sortName = layout.FindObject("SortName") as GmObjSprite;

            m_cardBox = null;

            // The debug screen always uses the debug card list, whatever the anchor scene.
            m_cardBox = new DeckCardBoxMyCardListDebug();
            
            // The box has to be initialized with the layout before getSortNo is read on the next
            // line.
            m_cardBox.OnInit(layout);

            // The sprite frame shows the current sort number, and OnUpdate refreshes it on every
            // frame.
            m_sortName.texAnimNo = m_cardBox.getSortNo();

            setVisiblePrevButton(true);

            layout.posY = layout.posY + 20;
            // Shifted left in addition to the vertical offset.
            layout.posX = layout.posX-20;

            // Picking a sort in the dialog calls OnSort with the chosen number.
            m_sortDialog = new Common.SortDialog(layout, Common.SortDialog.SortType.MyCard);
            m_sortDialog.setOnTouchCallback(OnSort);

            setupTicker();

            m_tutorialCheckFirst = true;

            // During the synchro tutorial the sort button is disabled and drawn at half alpha, and
            // the back button ignores touch; the deck-edit check below does the same on its own.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO))
            {
                //シンクロチュートリアル中
                m_sortBtn.touchEnable = false;
                m_sortBtn.alpha = 0.5f;

                setTouchEnablePrevButton(false);
            }

            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT))
            {
                m_sortBtn.touchEnable = false;
                m_sortBtn.alpha = 0.5f;
                setTouchEnablePrevButton(false);
            }

            // The send button is added to the title layout, not to this scene's layout, so it is
            // not part of the layout this scene searches.
            GmObjButton sendBtn = new GmObjButton(
            "0",
            "Graphic/Prefab/friend/friend_sendbtn",
            null,
            0,
            User.Main.getLytUpper().layer,
            100,
            200.0f,
            0.0f,
            460.0f,
            80.0f,
            GmObjDraw.ANCHOR.TOP_LEFT,
            1.0f,
            true,
            this, "OnTapSendBtn", null,
            null,
            null,
            400.0f,
            80.0f,
            true);
            // The button gets this scene and the method name OnTapSendBtn as its tap handler.
            User.Main.getLytTitle().AddObject(sendBtn);
        }

        public override void OnPostFadeIn()
        {
            base.OnPostFadeIn();
            Debug.LogWarning("OnPostFadeIn");
        }

        public override void OnPostFadeOut()
        {
            base.OnPostFadeOut();
            // Finalizes the box and removes tutorial frames once the fade-out is over, not before
            // it.
            m_cardBox.finalize();

            TutorialFrame.DeleteAll();
        }

        public void OnLongTouchCardIcon(Common.LayoutCardIcon icon)
        {
            // A long press opens card detail with the icon's serial and attribute.
            nextScene = "SCENE_DECK_DETAIL";

            SceneDeckDetail.setCardInfo(
                icon.serial,
                icon.attribute,
                SceneDeckDetail.CardType.MyCard
                );
        }

        //-------------------no=7----------------------------//
        public static void SetSynchroBaseCard(int cardSerial)
        {
            // Each static helper does nothing while no scene instance exists.
            if (gMe == null)
            {
                return;
            }

            // 今操作しているシーン用に台になるシリアルを設定.
            GameDocument.Doc.Synchro_setBaseCard_serial(cardSerial);

            // The base serial is stored before the scene change is queued, so the synchro scene
            // can read it.
            gMe.nextScene = "SCENE_DECK_SYNCHRO";
            // 次画面へ.
        }

        //-------------------no=8----------------------------//
        public static void ChangeDetailScene(int cardSerial)
        {
            if (gMe == null)
            {
                return;
            }

            gMe.nextScene = "SCENE_DECK_DETAIL";

            // Unlike a long press, this passes attribute 0 with the serial.
            SceneDeckDetail.setCardInfo(
                cardSerial,
                0,
                SceneDeckDetail.CardType.MyCard
                );
        }

        //-------------------no=9----------------------------//
        public static void ChangeEvolveScene(int selectCardSerial)
        {
            if (gMe == null)
            {
                return;
            }
            // The evolve scene gets its base card before the change is queued.
            SceneDeckEvolve.setBaseCardID(selectCardSerial);

            gMe.nextScene = "SCENE_DECK_EVOLVE";
        }

        //-------------------no=10----------------------------//
        public static void ChangeFormationScene(int selectCardSerial)
        {
            if (gMe == null)
            {
                return;
            }

            // Writes the chosen serial into the deck and slot that the formation scene is editing,
            // then returns to that scene.
            int deck_index = SceneDeckFormation.getEditDeckIndex();
            int card_index = SceneDeckFormation.getEditCardIndex();
            GameDocument.Doc.PlayerDeck_setCard(deck_index, card_index, selectCardSerial);

            gMe.nextScene = "SCENE_DECK_FORMATION";
            // 次画面へ.
        }

        //-------------------no=11----------------------------//
        public static void PrevSceneChange()
        {
            if (gMe == null)
            {
                return;
            }
            // Instance wrapper, so static callers can reach the protected prevSceneChange.
            gMe._prevSceneChange();
        }

        //-------------------no=12----------------------------//
        public static void AddWWWParam(object param)
        {
            if (gMe == null)
            {
                return;
            }
            // Parameters pile up in call order until a request starts, so callers add them in the
            // order that request expects.
            gMe.wwwParamList.Add(param);
        }

        //-------------------no=13----------------------------//
        public static void WWWConnectStart(string wwwXMLPath, int wwwNo)
        {
            if (gMe == null)
            {
                return;
            }
            gMe.WWWStart(wwwXMLPath, wwwNo, false);
        }
        //-------------------no=14----------------------------//
        public static void SetTouchEnableSort(bool touchEnable)
        {
            if (gMe == null)
            {
                return;
            }

            // During either tutorial the sort button keeps the disabled state set in OnInit.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO))
            {
                return;
            }

            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT))
            {
                return;
            }

            // Changes only whether the button takes touch; its visibility stays the same.
            gMe.m_sortBtn.touchEnable = touchEnable;
        }

        //----------------no=15-------------------//
        //-------------------no明示----------------------------//
        void _prevSceneChange()
        {
            prevSceneChange();
        }

        //-------------------no=18----------------------------//
        public override void OnUpdate()
        {
            base.OnUpdate();
            // On the first state step of the synchro tutorial, the box mode picks the window:
            // TEXT_ID_29 for base-card selection, TEXT_ID_45 for material selection, and none for
            // other modes.
            if (isStFirst())
            {
                if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT))
                {
                }
                if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO))
                {
                    switch (m_cardBox.BoxMode)
                    {
                        case DeckLayout.LayoutDeckCardBox.Mode.SynchroBaseCard:
                            // シンクロ台を選ぶモード.
                            TutorialWindow.Instance.Open("TEXT_ID_29");
                            TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_29;
                            break;
                        case DeckLayout.LayoutDeckCardBox.Mode.SelectSynchroMaterial:
                            TutorialWindow.Instance.Open("TEXT_ID_45");
                            TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_45;
                            break;
                    }
                }
            }

            // A queued scene change stops box updates and any pending level-up upload on this
            // frame.
            if (nextScene != null)
            {
                return;
            }

            if (m_sortName != null)
            {
                // Refreshed on every frame, so the label follows sorts chosen in the dialog.
                m_sortName.texAnimNo = m_cardBox.getSortNo();
            }


            // 次のシーンが設定されている場合は、処理しないようにする.
            m_cardBox.OnUpdate();
            m_sortDialog.OnUpdate();

            // Runs after the box and dialog updates on every frame that has no scene change
            // queued.
            checkTutorial_synchro();

            // The flag is cleared after the call; a failure response clears it too, which stops
            // the chain.
            if (_isNeedLevelUp)
            {
                NextLevelUp();
                _isNeedLevelUp = false;
            }
        }

        //-------------------no=19----------------------------//
        void checkTutorial_synchro()
        {
            if (!m_tutorialCheckFirst)
            {
                return;
            }
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO))
            {
                // フラグが立っていない場合は、
                // ウィンドウを開いて、フラグを立てる.
                if (!TutorialSave.Instance.FlagCheck(TUTORIAL_PHASE.SYNCHRO, 1))
                {
                    // Flag 1 is saved before the window opens, so the intro window opens at most
                    // once per tutorial save.
                    TutorialSave.Instance.SetFlag(TUTORIAL_PHASE.SYNCHRO, 1, true);
                    TutorialWindow.Instance.Open("TEXT_ID_29");
                    TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_29;
                }
                // Cleared only inside the synchro tutorial branch.
                m_tutorialCheckFirst = false;
            }
        }

        //-------------------no=20----------------------------//
        void TutorialOnTap_29(string textid)
        {
            // The synchro intro runs as a chain: OK on TEXT_ID_29 opens TEXT_ID_30, and OK there
            // shows an arrow and closes the window.
            TutorialWindow.Instance.Open("TEXT_ID_30");
            TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_30;
        }

        //-------------------no=21----------------------------//
        void TutorialOnTap_30(string textid)
        {
            // Shows an upward idle arrow and closes the window; it matches TutorialOnTap_45 except
            // for the last argument, 440 here and 575 there.
            TutorialArrow.Show(
                TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE,
                25.0f, 50.0f,
                80.0f, 440.0f
                );
            TutorialWindow.Instance.Close();
        }
        //-------------------no=22----------------------------//
        void TutorialOnTap_45(string textid)
        {
            TutorialArrow.Show(
                TutorialArrow.ARROW_DIR.TOP, TutorialArrow.ARROW_TYPE.IDLE,
                25.0f, 50.0f,
                80.0f, 575.0f
                );
            TutorialWindow.Instance.Close();
        }

        //-------------------no=23----------------------------//
        public void OnTapSortBtn(GmObjButton touchObj)
        {
        }

        //-------------------no=24----------------------------//
        void ChangeSortBtn()
        {
            // Swaps the open and close sort buttons to match the dialog's visibility; both
            // tutorials leave the buttons as they are.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO))
            {
                return;
            }
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT))
            {
                return;
            }
            if (m_sortDialog.isVisible())
            {
                m_sortBtn.visible = false;
                m_sortCloseBtn.visible = true;
            }
            else
            {
                m_sortBtn.visible = true;
                m_sortCloseBtn.visible = false;
            }
        }

        //-------------------no=25----------------------------//
        public void OnSort(int no)
        {
            // Closes the dialog, applies the sort, then turns box touch back on.
            m_sortDialog.Close();
            m_cardBox.sort(no);
            m_cardBox.setTouchEnable(true);
        }
		


        //-------------------no=26----------------------------//
        public override void OnTapLowerMenuButton(int NextNo)
        {
            // The deck-edit status from the formation scene decides whether leaving through the
            // lower menu needs a request.
            var data = SceneDeckFormation.DeckEdit_getStatus();
            switch ( data.status )
            {
			case SceneDeckFormation.DeckState.CostOver:
				// コストオーバー.
				{
					// OKがタップされたら、このまま.
					GmObjLayout popup2 = PopUpOpen(POPUP_TYPE.OK, 0, 400,
						string.Empty,
						"コストオーバーです",
						string.Empty
						);
					popup2.SetLayerChildAll(GmObjDraw.LAYER.FRONT);
				}
				break;
			case SceneDeckFormation.DeckState.DeckEdit:
				// デッキ編集状態.
				{
					// パラメータ送信用祖ん我で.
					// デッキNo., データ.
					int deck = 0;
					int form_deck_index = SceneDeckFormation.getEditDeckIndex();
					// Turns the 0-based edit index into a 1-based deck number, for example index 2
					// to deck 3; an index outside 0 to 5 leaves deck at 0.
					switch (form_deck_index)
					{
					case 0: deck = 1; break;
					case 1: deck = 2; break;
					case 2: deck = 3; break;
					case 3: deck = 4; break;
					case 4: deck = 5; break;
					case 5: deck = 6; break;
					}
					// The deck-make request takes the deck number first, then the deck data.
					wwwParamList.Add(deck);
					wwwParamList.Add(data.deck);

					WWWStart("WWW/Deck/WWW_DeckMake", WWWID_DECK_EDIT, false);

					// Only stores the tapped menu number; this method does not change the scene.
					nextParam[0] = NextNo;
					// タップされたところへ
				}
				break;
			default:
				// それ以外は、デッキ変更なしという認識なので、
				// 何もしないで、すぐ次へ.
				base.OnTapLowerMenuButton(NextNo);
				break;
            }
		}

        #region tmp
        public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
        {
            // Touch begin, move, tap and long touch go straight to the card box, and touch end is
            // ignored.
            m_cardBox.OnTouchBegan(x, y);
        }

        //-------------------no=27----------------------------//
        public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
        {
            m_cardBox.OnTouchMove(x, y);
        }
        //-------------------no=28----------------------------//
        public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
        {
        }
        //-------------------no=29----------------------------//
        public void OnTap(float x, float y, GmObjDraw touchObj)
        {
            m_cardBox.OnTap(x, y);
        }
        //-------------------no=30----------------------------//
        public void OnLongTouch(float x, float y, GmObjDraw touchObj)
        {
            m_cardBox.OnLongTouch(x, y);
        }
        #endregion

        public override bool OnPopupEnded(int popupNo, GmObjUIButton btn)
        {

            // The base handler always runs, and its result is returned unchanged.
            bool ret = base.OnPopupEnded(popupNo, btn);
            // Popup 1 with button code 0x00010000 sends the player back to the previous scene.
            if (popupNo == 1 && btn.no == 0x00010000)
            {
                // Popup 2, which reports that no cards changed, does not match this check.
                prevSceneChange();
            }
            return ret;
        }


        public void NextLevelUp()
        {
            // Uploads one card per request; the list is filled by OnTapSendBtn, and the index must
            // be below its count.
            Common.LayoutCardIconDebug icon = (Common.LayoutCardIconDebug)_levelUpList[_currentLevelUpIndex];
            int serialNo = icon.getSerialNo();
            // Logs the serial, index, list size and new level of each card sent.
            Debug.LogError(
                "AAAAAAAAAAAAAAAAAICON NO:" + serialNo +
                " index:" + _currentLevelUpIndex +
                " size:" + _levelUpList.Count +
                " level:" + icon.getNewLevel());
            // The parameter list is cleared first, so earlier parameters are not sent with this
            // request. Order is serial, then new level.
            wwwParamList.Clear();
            wwwParamList.Add(serialNo);
            wwwParamList.Add(icon.getNewLevel());
            // Request id 10 is not one of the WWWID constants, so it does not clash with the sale
            // or deck ids.
            WWWStart("WWW/Debug/WWW_SetCardLevel", 10, false);
        }

        public override void OnWWWSuccess(int wwwNo)
        {
            base.OnWWWSuccess(wwwNo);

            // Every successful request, deck edit and level-up alike, reloads the user data and
            // the player deck.
            GameDocument.Doc.UserData_Update();
            GameDocument.Doc.PlayerDeck_Update();

            // Only a success of the level-up request (id 10) advances the chain.
            if (wwwNo != 10)
            {
                return;
            }
            // Example with three changed cards: OnTapSendBtn sends index 0, and its success makes
            // the index 1, which is below 3, so the flag is set. OnUpdate then sends index 1, and
            // its success makes the index 2. Once the last card succeeds the index reaches 3,
            // which is not below 3, so the chain ends.
            _currentLevelUpIndex++;
            if (_currentLevelUpIndex < _levelUpList.Count)
            {
                _isNeedLevelUp = true;
            }
            else
            {
                _isNeedLevelUp = false;
                // Re-enables touch on the base layout once the last card is uploaded, then clears
                // the pending level changes in the box.
                GmMain.GetBaseLayout().touchEnable = true;

                // Clears the pending level changes in the box after the last card has been sent.
                m_cardBox.resetLevelUpIconList();
            }
        }


        public void OnTapSendBtn(GmObjButton touchObj)
        {
            Debug.LogError("OnTapSendBtn OnTapSendBtn:");
            // Gets the icons whose level has changed from the card box, replacing any earlier
            // list.
            _levelUpList = m_cardBox.collectLevelUpIconList();
            // With no changed cards, an OK popup (number 2) is shown and nothing is sent.
            if (_levelUpList.Count == 0)
            {
                // Popup number 2 is used here, so OnPopupEnded's back-to-previous-scene case for
                // popup 1 does not apply.
                PopUpOpen(POPUP_TYPE.OK, 2, 340,
                    string.Empty,
                    "レベルが変更されたカードがありません。",
                    string.Empty);
                return;
            }

            // Restarts at the first card each time; later cards are sent one by one through
            // OnWWWSuccess.
            _currentLevelUpIndex = 0;
            // Builds the same request that NextLevelUp builds, here for index 0; OnWWWSuccess
            // moves the chain on from there.
            Common.LayoutCardIconDebug icon = (Common.LayoutCardIconDebug)_levelUpList[_currentLevelUpIndex];
            int serialNo = icon.getSerialNo();
            wwwParamList.Clear();
            wwwParamList.Add(serialNo);
            wwwParamList.Add(icon.getNewLevel());

            WWWStart("WWW/Debug/WWW_SetCardLevel", 10, false);
        }

        public override void OnWWWFailure(int wwwNo, int errNo)
        {
            // The base failure handling runs before the chain is stopped.
            base.OnWWWFailure(wwwNo, errNo);
            // A failure stops the chain; cards after the failed one are not sent, and the pending
            // list is not reset.
            _isNeedLevelUp = false;
        }

    }
}
