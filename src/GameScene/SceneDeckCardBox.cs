/*
 * Shows a card list whose kind depends on the screen it was opened from, and passes touches,
 * network results, sort choices and tutorial prompts on to that list. OnInit picks one of seven
 * DeckCardBox subclasses from gAnchorScene, and for synchro also from the base card serial and the
 * multi-select flag. It then builds the sort dialog. The static gMe reference lets static helpers
 * set nextScene, queue request parameters, start requests or go back; each helper returns silently
 * while gMe is null. OnUpdate refreshes the sort label and buttons, then updates the box and
 * dialog only while no next scene is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using WelteNix;
using Tutorial;

using User;




//-------------------no=0----------------------------//
namespace GameScene
{
    //-------------------no=1----------------------------//
    class SceneDeckCardBox : Scene, GmInputManager.TouchListener
    {
        /// <summary>
        /// Request numbers passed to WWWStart and received back in OnWWWSuccess and OnWWWFailure;
        /// every number is forwarded to the card box, and only WWWID_DECK_EDIT gets extra handling
        /// here.
        /// </summary>
        public const int WWWID_SALE = 1;
        public const int WWWID_DECK_EDIT = 2;
        public const int WWWID_CARD_LOCK = 3;
        public const int WWWID_CARD_UNLOCK = 4;

        /// <summary>
        /// Instance the static helpers act on; it is set in both the constructor and OnInit, so it
        /// points at whichever instance ran either step last.
        /// </summary>
        static SceneDeckCardBox gMe;
        /// <summary>
        /// Created in OnInit as the subclass that fits the anchor scene; update, sort, touch and
        /// network events are all delegated to it.
        /// </summary>
        DeckCardBox m_cardBox;
        Common.SortDialog m_sortDialog;
        GmObjButton m_sortBtn;
        GmObjButton m_sortCloseBtn;
        GmObjSprite m_sortName;

        /// <summary>
        /// Set true in OnInit and cleared by checkTutorial_synchro during the synchro tutorial, so
        /// that check runs at most once per initialization.
        /// </summary>
        bool m_tutorialCheckFirst;

        /// <summary>
        /// Static so it can be set through synchroMultiSelect before the scene initializes; OnInit
        /// reads it only when a synchro base card serial is above 0.
        /// </summary>
        static bool g_synchro_MultiSelect = false;
        //----------------no明示-------------------//
        //===========================================//
        public SceneDeckCardBox(string name, int groupID) :
            base(name, groupID)
        {
            gMe = this;
        }

        //-------------------no=2----------------------------//
        public static bool isLeaderCardSelect()
        {
            // Edit card index 0 is treated as the leader slot; every other index counts as a sub
            // card, which isSubCardSelect returns as the exact negation.
            if (SceneDeckFormation.getEditCardIndex() == 0)
            {
                return true;
            }

            return false;
        }
        //-------------------no=3----------------------------//
        public static bool isSubCardSelect()
        {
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
                // Falls back to Default when no scene or box exists yet, so callers get a valid
                // mode even before OnInit has run.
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
            base.OnInit();
            gMe = this;

            // Registers this scene as the layout's touch listener so the OnTouch and OnTap
            // handlers below receive input and pass it to the card box.
            layout.touchListener = this;
            m_sortBtn = layout.FindObject("SortOpenButton") as GmObjButton;
            m_sortCloseBtn = layout.FindObject("SortCloseButton") as GmObjButton;
            m_sortName = layout.FindObject("SortName") as GmObjSprite;

            m_cardBox = null;

            // 必要なリスト用モードを調べる.
            int id = -1;
            // Maps the anchor scene to a box id: synchro gives 0, 1 or 2, evolve 3, cash exchange
            // 4, card list 5 and formation 6. For example, DeckSynchro with base serial 57 and the
            // multi flag set gives id 2.
            switch (gAnchorScene)
            {
                case AnchorScene.DeckSynchro:
                    {
                        int base_card_serial = GameDocument.Doc.Synchro_getBaseCard_serial();
                        // The two ifs cover both cases: a serial of 0 or below means no base card
                        // has been chosen yet, and any positive serial means base selection is
                        // done and material selection follows.
                        if (base_card_serial <= 0)
                        {
                            // シンクロ台選択状態.
                            id = 0;
                        }
                        if (base_card_serial > 0)
                        {
                            // シンクロ台にするカードが選択された状態.
                            id = 1;
                            if (g_synchro_MultiSelect)
                            {
                                //synchro material multi set
                                id = 2;
                            }
                        }
                    }
                    break;
                case AnchorScene.DeckEvolve:
                    {
                        id = 3;
                    }
                    break;
                case AnchorScene.DeckCashExchange:
                    {
                        id = 4;
                    }
                    break;
                case AnchorScene.DeckCards:
                    {
                        id = 5;
                    }
                    break;
                case AnchorScene.DeckFormation:
                    {
                        id = 6;
                    }
                    break;
            }

            // MyCardBox を作る.

            switch (id)
            {
                case 0: m_cardBox = new DeckCardBoxSynchroBaseSelect(); break;
                case 1: m_cardBox = new DeckCardBoxSynchroMaterialUnitSelect(); break;
                case 2: m_cardBox = new DeckCardBoxSynchroMaterialMultiSelect(); break;
                case 3: m_cardBox = new DeckCardBoxEvolveBaseSelect(); break;
                case 4: m_cardBox = new DeckCardBoxSale(); break;
                case 5: m_cardBox = new DeckCardBoxMyCardList(); break;
                case 6: m_cardBox = new DeckCardBoxFormation(); break;
                default: Debug.LogError("ERROR 不明なカードBOX"); break;
            }
            // The box must be initialized before getSortNo is read to set the sort name sprite's
            // animation frame.
            m_cardBox.OnInit(layout);

            m_sortName.texAnimNo = m_cardBox.getSortNo();

            setVisiblePrevButton(true);

            // Moves the layout 20 units further along y after setup.
            layout.posY = layout.posY + 20;

            // The sort dialog lists MyCard sort types, and a chosen entry comes back through
            // OnSort.
            m_sortDialog = new Common.SortDialog(layout, Common.SortDialog.SortType.MyCard);
            m_sortDialog.setOnTouchCallback(OnSort);

            setupTicker();

            m_tutorialCheckFirst = true;

            // During the synchro tutorial the sort button is disabled and half transparent, and
            // the back button cannot be touched; the deck edit tutorial below does the same.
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
        }

        public override void OnPostFadeIn()
        {
            base.OnPostFadeIn();
            Debug.LogWarning("OnPostFadeIn");
        }

        public override void OnPostFadeOut()
        {
            base.OnPostFadeOut();
            // Releases the card box and removes any tutorial frames once the scene has faded out.
            m_cardBox.finalize();

            TutorialFrame.DeleteAll();
        }

        public void OnLongTouchCardIcon(Common.LayoutCardIcon icon)
        {
            // A long press opens the detail scene with the icon's own serial and attribute, unlike
            // ChangeDetailScene, which always passes 0 as the attribute.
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
            if (gMe == null)
            {
                return;
            }

            // 今操作しているシーン用に台になるシリアルを設定.
            GameDocument.Doc.Synchro_setBaseCard_serial(cardSerial);

            // Once nextScene is set, OnUpdate stops updating the card box and sort dialog.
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

            // Writes the chosen serial into the deck slot currently being edited, found from the
            // formation scene's edit deck and card indices, before returning to formation.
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
            gMe._prevSceneChange();
        }

        //-------------------no=12----------------------------//
        public static void AddWWWParam(object param)
        {
            if (gMe == null)
            {
                return;
            }
            // Parameters queue up in wwwParamList, so they have to be added before the
            // WWWConnectStart call that sends them, in the same order OnTapLowerMenuButton uses.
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

            // During either tutorial the sort button keeps the disabled state OnInit gave it,
            // whatever the caller asks for.
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.SYNCHRO))
            {
                return;
            }

            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.DECK_EDIT))
            {
                return;
            }

            gMe.m_sortBtn.touchEnable = touchEnable;
        }

        //----------------no=15-------------------//
        //-------------------no明示----------------------------//
        void _prevSceneChange()
        {
            prevSceneChange();
        }

        //-------------------no=16----------------------------//
        public override void OnWWWSuccess(int wwwNo)
        {
            base.OnWWWSuccess(wwwNo);

            switch (wwwNo)
            {
                // After the deck save succeeds, navigation goes on to the lower menu entry stored
                // in nextParam[0], falling back to 0 if that entry is not an int. The base method
                // is called directly so the deck status is not checked a second time.
                case WWWID_DECK_EDIT:
                    {
                        int param = 0;
                        if (nextParam[0] is int)
                        {
                            param = (int)nextParam[0];
                        }
                        base.OnTapLowerMenuButton(param);
                    }
                    break;
                default:
                    break;
            }

            // Event payload layout is [EventID, request number]; the failure handler uses the same
            // shape with WWW_FAILURE.
            List<object> param0 = new List<object>();
            DeckCardBox.EventID param1 = DeckCardBox.EventID.WWW_SUCCESS;
            param0.Add(param1);
            param0.Add(wwwNo);
            m_cardBox.OnEvent(param0);

            // Deck and user data are refreshed after every successful request, not only after deck
            // edits.
            GameDocument.Doc.PlayerDeck_Update();

            GameDocument.Doc.UserData_Update();
        }

        //-------------------no=17----------------------------//
        public override void OnWWWFailure(int wwwNo, int errNo)
        {
            base.OnWWWFailure(wwwNo, errNo);

            List<object> param0 = new List<object>();
            DeckCardBox.EventID param1 = DeckCardBox.EventID.WWW_FAILURE;
            param0.Add(param1);
            param0.Add(wwwNo);
            m_cardBox.OnEvent(param0);
        }

        //-------------------no=18----------------------------//
        public override void OnUpdate()
        {
            base.OnUpdate();
            // When isStFirst is true during the synchro tutorial, the box mode chooses the intro
            // text: base card selection opens TEXT_ID_29, and material selection opens TEXT_ID_45.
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

            // A pending scene change skips all later work this frame, including the box and dialog
            // updates and the tutorial check.
            if (nextScene != null)
            {
                return;
            }

            if (m_sortName != null)
            {
                // Reads the sort number every frame so the label follows sorts made through the
                // dialog.
                m_sortName.texAnimNo = m_cardBox.getSortNo();
            }

            ChangeSortBtn();

            // 次のシーンが設定されている場合は、処理しないようにする.
            m_cardBox.OnUpdate();
            m_sortDialog.OnUpdate();

            checkTutorial_synchro();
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
                    TutorialSave.Instance.SetFlag(TUTORIAL_PHASE.SYNCHRO, 1, true);
                    TutorialWindow.Instance.Open("TEXT_ID_29");
                    TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_29;
                }
                m_tutorialCheckFirst = false;
            }
        }

        //-------------------no=20----------------------------//
        void TutorialOnTap_29(string textid)
        {
            // Closing window 29 opens window 30, and closing window 30 shows the guide arrow, so
            // the prompts run as a chain through callbacks.
            TutorialWindow.Instance.Open("TEXT_ID_30");
            TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_30;
        }

        //-------------------no=21----------------------------//
        void TutorialOnTap_30(string textid)
        {
            // This arrow and the one for TEXT_ID_45 use the same direction, type and first three
            // values; only the last value differs, 440 here and 575 there.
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
            // Toggles the dialog, and card box touch is disabled while it is open, so taps do not
            // reach the list behind it.
            if (m_sortDialog.isVisible())
            {
                m_sortDialog.Close();
                m_cardBox.setTouchEnable(true);
            }
            else
            {
                m_sortDialog.Show();
                m_cardBox.setTouchEnable(false);
            }
        }

        //-------------------no=24----------------------------//
        void ChangeSortBtn()
        {
            // During either tutorial the button visibility is left as OnInit set it.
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
            // Does the same as the closing branch of OnTapSortBtn, and applies the chosen sort
            // before the list can be touched again.
            m_sortDialog.Close();
            m_cardBox.sort(no);
            m_cardBox.setTouchEnable(true);
        }
		


        //-------------------no=26----------------------------//
        public override void OnTapLowerMenuButton(int NextNo)
        {
            // The formation scene's edit status decides whether leaving needs a warning, a save
            // request, or nothing.
            var data = SceneDeckFormation.DeckEdit_getStatus();
            switch (data.status)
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
                        // Moves every popup child to the front layer so the popup draws above the
                        // card list.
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
                        // Turns the zero-based edit deck index into the deck number sent to the
                        // server; for example, index 2 becomes deck 3, and any index outside 0 to
                        // 5 leaves 0.
                        switch (form_deck_index)
                        {
                            case 0: deck = 1; break;
                            case 1: deck = 2; break;
                            case 2: deck = 3; break;
                            case 3: deck = 4; break;
                            case 4: deck = 5; break;
                            case 5: deck = 6; break;
                        }
                        // The deck number and then the deck data must be queued before WWWStart,
                        // which sends the request.
                        wwwParamList.Add(deck);
                        wwwParamList.Add(data.deck);

                        WWWStart("WWW/Deck/WWW_DeckMake", WWWID_DECK_EDIT, false);

                        // Saves the tapped menu entry so OnWWWSuccess can continue to it once the
                        // save succeeds.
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
        /// <summary>
        /// Touch callbacks are forwarded to the card box; touch end is left empty and gets no
        /// handling.
        /// </summary>
        public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
        {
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
    }
}
