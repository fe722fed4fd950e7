/*
 * Runs a card-drag tutorial as a battle task. On turn 1 it records the six hand cards by column
 * along with their screen positions, and gives three board blocks the first card's attribute.
 * receiveRequest watches card releases during turn 1: it snaps every card back when the first card
 * misses column 3, and when the card lands there it fixes the layout and moves the guide on to a
 * board drag. OK taps chain texts through the OnTap handlers, and TutorialStep_1_Clear compares
 * the tracked block's column with 3.
 */
using BattleSystem;
using UnityEngine;
using Task;

namespace Tutorial
{
    public class TutorialBattle_3 : BattleTask
    {
        private GameScene.BatState m_state;
        private GameScene.BatState m_stateNext;
        private bool m_isfirst;

        private string TextID;
        private int    m_turnCount;

        private static TutorialBattle_3   gself = null;

        /// <summary>
        /// Cards found by column when turn 1 starts. card_0 is checked on release, and the others
        /// are kept so all six can be reset together.
        /// </summary>
        private PlayerCard  card_0;
        private PlayerCard  card_1;
        private PlayerCard  card_2;
        private PlayerCard  card_3;
        private PlayerCard  card_4;
        private PlayerCard  card_5;

        /// <summary>
        /// Screen positions of the six cards captured at turn 1, used to put each card back after a
        /// drop outside column 3.
        /// </summary>
        private Vector2     cardpos_0;
        private Vector2     cardpos_1;
        private Vector2     cardpos_2;
        private Vector2     cardpos_3;
        private Vector2     cardpos_4;
        private Vector2     cardpos_5;

        private MapObjBlock               panel_0_1;
        private MapObjBlock               panel_3_2;
        private MapObjBlock               panel_3_3;

        /// <summary>
        /// Set once card_0 is dropped in column 3; from then on, the MoveBlock case keeps panel_0_1
        /// highlighted on each update.
        /// </summary>
        private bool                      panelShineEnable;


        //------------------------------------
        // コンストラクタ
        //------------------------------------
        public TutorialBattle_3()
		{
        }

        //--------------------------------------------------------
        // 初期化
        //--------------------------------------------------------
        public override void init()
        {
            gself = this;
            m_state     = GameScene.BatState.Unknown;
            m_stateNext = m_state;
            m_isfirst   = false;

            TextID = "TEXT_ID_24";
            m_turnCount = 0;

            MyDebug.UNUSED_VARIABLE(gself);

            // card_0 stays null until turn 1 starts.
            card_0 = null;

            panelShineEnable = false;
        }


        //--------------------------------------------------------
        // 更新
        //--------------------------------------------------------
        public override void update()
        {
            // Uses the same edge detection as the other tutorial tasks: m_isfirst holds only for
            // the update where the polled state changed.
            m_isfirst = false;
            m_stateNext = GameScene.SceneBattle.getBatState();
            if (m_state != m_stateNext)
            {
                m_state = m_stateNext;
                m_isfirst = true;
            }

            switch (m_state)
            {
                case GameScene.BatState.MoveBlock:
                    {
                        if (m_isfirst == true)
                        {
                            m_turnCount++;
                            if (m_turnCount == 1)
                            {
                                TextID = "TEXT_ID_24";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_24;

                                // Lookups and position captures happen once, so later card moves
                                // do not change what is recorded here.
                                card_0   = BattleUITask.FindCard_by_column(0);
                                card_1   = BattleUITask.FindCard_by_column(1);
                                card_2   = BattleUITask.FindCard_by_column(2);
                                card_3   = BattleUITask.FindCard_by_column(3);
                                card_4   = BattleUITask.FindCard_by_column(4);
                                card_5   = BattleUITask.FindCard_by_column(5);

                                cardpos_0.x = card_0.posX;
                                cardpos_0.y = card_0.posY;

                                cardpos_1.x = card_1.posX;
                                cardpos_1.y = card_1.posY;

                                cardpos_2.x = card_2.posX;
                                cardpos_2.y = card_2.posY;

                                cardpos_3.x = card_3.posX;
                                cardpos_3.y = card_3.posY;

                                cardpos_4.x = card_4.posX;
                                cardpos_4.y = card_4.posY;

                                cardpos_5.x = card_5.posX;
                                cardpos_5.y = card_5.posY;


                                // Logs the six recorded positions, one "x,y" line per card.
                                Debug.Log(cardpos_0.x + "," + cardpos_0.y);
                                Debug.Log(cardpos_1.x + "," + cardpos_1.y);
                                Debug.Log(cardpos_2.x + "," + cardpos_2.y);
                                Debug.Log(cardpos_3.x + "," + cardpos_3.y);
                                Debug.Log(cardpos_4.x + "," + cardpos_4.y);
                                Debug.Log(cardpos_5.x + "," + cardpos_5.y);

                                panel_0_1 = GameScene.SceneBattle.FindMapObj(0, 1);
                                panel_3_2 = GameScene.SceneBattle.FindMapObj(3, 2);
                                panel_3_3 = GameScene.SceneBattle.FindMapObj(3, 3);

                                // The blocks at (0,1), (3,2) and (3,3) take card_0's attribute as
                                // their block kind.
                                panel_0_1.blockKind = card_0.attribute;
                                panel_3_2.blockKind = card_0.attribute;
                                panel_3_3.blockKind = card_0.attribute;
                            }

                            // Turn 2 opens TEXT_ID_27; its tap re-enables card moves and lifts the
                            // touch limit.
                            if (m_turnCount == 2)
                            {
                                TutorialArrow.DeleteAll();
                                TextID = "TEXT_ID_27";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_27;
                            }
                        }

                        // On each MoveBlock update of turn 1 after the card step, resets panel_0_1
                        // to full alpha and white.
                        if (m_turnCount == 1)
                        {
                            if (panelShineEnable == true)
                            {
                                panel_0_1.alpha = 1.0f;
                                panel_0_1.SetColor(1.0f, 1.0f, 1.0f);
                            }
                        }
                    }
                    break;

                case GameScene.BatState.FallBlock:
                    {
                        // Every FallBlock entry removes frames; only in turn 1 is panel_0_1 dimmed
                        // to half grey.
                        if (m_isfirst == true)
                        {
                            TutorialFrame.DeleteAll();

                            if (m_turnCount == 1)
                            {
                                panel_0_1.SetColor(0.5f, 0.5f, 0.5f);
                            }
                        }
                    }
                    break;

                case GameScene.BatState.JudgeEraseBlock:
                    {
                        if (m_isfirst == true)
                        {
                            TutorialFrame.DeleteAll();
                            TutorialArrow.DeleteAll();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only on BatCard_Released during turn 1; other requests and later turns fall through
        /// unchanged.
        /// </summary>
        public override void receiveRequest(RequestParam req)
        {
            TutorialWindow window = TutorialWindow.Instance;
            float posx = window.centerPosX;
            float posy = window.centerPosY;

            switch (req.reqid)
            {
                case ReqID.BatCard_Released:
                    {
                        if (m_turnCount == 1)
                        {
                            // Undoes a drop anywhere but column 3: each card's next column is set
                            // back to its starting one and its recorded position is restored.
                            // Example: card_0 dragged to column 2 goes back to column 0 and
                            // cardpos_0.
                            if ((card_0 != null) && (card_0.column != 3))
                            {
                                card_0.setColumnNext(0);
                                card_1.setColumnNext(1);
                                card_2.setColumnNext(2);
                                card_3.setColumnNext(3);
                                card_4.setColumnNext(4);
                                card_5.setColumnNext(5);

                                card_0.posX = cardpos_0.x;
                                card_0.posY = cardpos_0.y;

                                card_1.posX = cardpos_1.x;
                                card_1.posY = cardpos_1.y;

                                card_2.posX = cardpos_2.x;
                                card_2.posY = cardpos_2.y;

                                card_3.posX = cardpos_3.x;
                                card_3.posY = cardpos_3.y;

                                card_4.posX = cardpos_4.x;
                                card_4.posY = cardpos_4.y;

                                card_5.posX = cardpos_5.x;
                                card_5.posY = cardpos_5.y;
                            }
                            else
                            {
                                // When card_0 is in column 3, the guide moves on: TEXT_ID_26 opens
                                // and frames and arrows are cleared.
                                TextID = "TEXT_ID_26";
                                TutorialWindow.Instance.Open(TextID, posx, posy - 250);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_26;

                                TutorialFrame.DeleteAll();

                                TutorialArrow.DeleteAll();


                                // Lays the cards out left to right as card_1, card_2, card_3,
                                // card_0, card_4, card_5, about 104 units apart at y 400, so
                                // card_0 sits fourth, matching its column 3.
                                card_1.posX = 12.0f;
                                card_1.posY = 400.0f;

                                card_2.posX = 115.0f;
                                card_2.posY = 400.0f;

                                card_3.posX = 220.0f;
                                card_3.posY = 400.0f;

                                card_0.posX = 324.0f;
                                card_0.posY = 400.0f;

                                card_4.posX = 428.0f;
                                card_4.posY = 400.0f;

                                card_5.posX = 530.0f;
                                card_5.posY = 400.0f;

                                TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 50.0f, 300.0f, 40.0f, 630.0f);
                                panelShineEnable = true;

                                // Makes panel row 1 touchable again after OnTap_24 disabled all
                                // four rows.
                                GameScene.SceneBattle.setTouchEnablePanelRow(1);
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Returns true when no instance runs or the turn is not 1. In turn 1, the block from (0,1)
        /// must be in column 3; otherwise the group stored by OnTap_26 is restored and false is
        /// returned.
        /// </summary>
        public static bool TutorialStep_1_Clear()
        {
            if (gself == null)
            {
                // このタスクが動いていない時はdebug起動だろう。チュートリアル動作させる
                return true;
            }

            if (gself.m_turnCount != 1)
            {
                return true;
            }

            if (gself.panel_0_1.map.column != 3)
            {
                // clearしていない場合はパネル状態を戻して再チャレンジさせる
                PanelDataCache.RestorePanelGroup();
                return false;
            }

            return true;
        }





        /// <summary>
        /// After TEXT_ID_24, opens TEXT_ID_25 at y minus 250, shows an arrow and disables touch on
        /// panel rows 0 to 3 while the card step is explained.
        /// </summary>
        public void OnTap_24(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            float posx = window.centerPosX;
            float posy = window.centerPosY;

            TextID = "TEXT_ID_25";
            TutorialWindow.Instance.Open(TextID, posx, posy - 250);
            TutorialWindow.Instance.TapOKButtonCallback = OnTap_25;

            TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 50.0f, 300.0f, 40.0f, 430.0f);

            GameScene.SceneBattle.setTouchDisablePanelRow(0);
            GameScene.SceneBattle.setTouchDisablePanelRow(1);
            GameScene.SceneBattle.setTouchDisablePanelRow(2);
            GameScene.SceneBattle.setTouchDisablePanelRow(3);
        }

        /// <summary>
        /// Sets the touch rect to zero size, closes the window and shows a box frame at (304, 380).
        /// </summary>
        public void OnTap_25(string textid)
        {
            GameScene.SceneBattle.setRect(0.0f, 0.0f, 0.0f, 0.0f);

            TutorialWindow window = TutorialWindow.Instance;
            window.Close();

            TutorialFrame.Show(FrameType.Box, 304.0f, 380.0f);
        }


        /// <summary>
        /// Starts the board step: touch rect on row 1, a circle frame at (303, 617) and card moving
        /// off. The panel group stored here is what TutorialStep_1_Clear restores.
        /// </summary>
        public void OnTap_26(string textid)
        {
            GameScene.SceneBattle.setRectRow(1);
            TutorialWindow.Instance.Close();

            TutorialArrow.DeleteAll();

            TutorialFrame.Show(FrameType.Circle, 303.0f, 617.0f);
            TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 50.0f, 300.0f, 40.0f, 630.0f);

            BattleUITask.SetCardMoveEnable(false);

            PanelDataCache.MemoryPanelGroup();
        }



        /// <summary>
        /// Closes the window, resets the touch rect and lets cards move again.
        /// </summary>
        public void OnTap_27(string textid)
        {
            TutorialWindow.Instance.Close();
            GameScene.SceneBattle.resetRect();
            BattleUITask.SetCardMoveEnable(true);
        }



        //------------------------------------
        // デストラクタ
        //------------------------------------
        public override void finalize()
        {
            // Clears the static reference; TutorialStep_1_Clear then returns true.
            gself = null;
        }
    }
}
