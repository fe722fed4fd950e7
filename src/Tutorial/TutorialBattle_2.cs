/*
 * Runs a four-turn block-drag tutorial as a battle task, counting turns by entries into the
 * MoveBlock battle state and opening one text per turn. OK taps on the tutorial window reach an
 * OnTap handler that closes or chains the window, limits touch to one panel row and marks the
 * target with a frame and an arrow. Per-turn start flags keep the tracked block lit during
 * MoveBlock until FallBlock dims it. The static TutorialStep_N_Clear checks reach the running
 * instance through gself, compare tracked blocks' columns with targets and restore the stored
 * panel group on a miss.
 */
using BattleSystem;
using Task;


namespace Tutorial
{
    public class TutorialBattle_2 : BattleTask
	{
        private GameScene.BatState m_state;
        private GameScene.BatState m_stateNext;
        private bool m_isfirst;

        private string TextID;
        private int    m_turnCount;

        /// <summary>
        /// Set in init and cleared in finalize; the static step checks read the running instance
        /// through it and pass when it is null.
        /// </summary>
        private static TutorialBattle_2   gself = null;

        /// <summary>
        /// Blocks taken from grid (5,0), (5,1), (4,1) and (3,1) when turn 1 starts; later turns
        /// reuse the same objects, so their columns show where the player moved them.
        /// </summary>
        private MapObjBlock               panel_5_0;
        private MapObjBlock               panel_5_1;
        private MapObjBlock               panel_4_1;
        private MapObjBlock               panel_3_1;

        /// <summary>
        /// One flag per turn, set by the tap that ends that turn's text and cleared on the first
        /// FallBlock update of the turn.
        /// </summary>
        private bool                      tutorial_1_start;
        private bool                      tutorial_2_start;
        private bool                      tutorial_3_start;

        /// <summary>
        /// Static counter that init resets to zero.
        /// </summary>
        public static int                 panelCount { get; set; }


        //------------------------------------
        // コンストラクタ
        //------------------------------------
        public TutorialBattle_2()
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

            TextID = "TEXT_ID_15";
            m_turnCount = 0;

            MyDebug.UNUSED_VARIABLE(gself);

            tutorial_1_start = false;
            tutorial_2_start = false;
            tutorial_3_start = false;

            panelCount = 0;
        }


        //--------------------------------------------------------
        // 更新
        //--------------------------------------------------------
        public override void update()
        {
            // m_isfirst is true only in the update where the polled state differs from the
            // previous one, so one-time setup runs once per state entry.
            m_isfirst = false;
            m_stateNext = GameScene.SceneBattle.getBatState();
            if (m_state != m_stateNext)
            {
                m_state = m_stateNext;
                m_isfirst = true;
            }

            // The centre is read on every update; turn 3 places its text at y plus 250 from it.
            TutorialWindow window = TutorialWindow.Instance;
            float posx = window.centerPosX;
            float posy = window.centerPosY;

            switch (m_state)
            {
                case GameScene.BatState.MoveBlock:
                    {
                        if (m_isfirst == true)
                        {
                            BattleUITask.SetCardMoveEnable(false);
                            TutorialArrow.DeleteAll();

                            // Each MoveBlock entry is a new turn. Turns 1 to 4 have their own
                            // setup; later turns only disable card moving and clear arrows.
                            m_turnCount++;
                            if (m_turnCount == 1)
                            {
                                TextID = "TEXT_ID_15";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_15;
                                TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 150.0f, 180.0f, 150.0f);

                                panel_5_0 = GameScene.SceneBattle.FindMapObj(5, 0);
                                panel_5_1 = GameScene.SceneBattle.FindMapObj(5, 1);
                                panel_4_1 = GameScene.SceneBattle.FindMapObj(4, 1);
                                panel_3_1 = GameScene.SceneBattle.FindMapObj(3, 1);
                                // Stored on turn 1 before any move so TutorialStep_1_Clear can put
                                // the panels back when the block misses column 4.
                                PanelDataCache.MemoryPanelGroup();
                            }
                            if (m_turnCount == 2)
                            {
                                TextID = "TEXT_ID_16";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_16;
                                TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 150.0f, 180.0f, 150.0f);

                                // Turns 2 and 3 pop the previously stored group and store the
                                // current one for that turn's check. Turn 4 only pops, since every
                                // step check returns true from turn 4 on.
                                PanelDataCache.PopPanelGroup();
                                PanelDataCache.MemoryPanelGroup();
                            }
                            if (m_turnCount == 3)
                            {
                                TextID = "TEXT_ID_17";
                                TutorialWindow.Instance.Open(TextID, posx, posy + 250);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_17;
                                TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 100.0f, 80.0f, 230.0f);

                                PanelDataCache.PopPanelGroup();
                                PanelDataCache.MemoryPanelGroup();
                            }
                            if (m_turnCount == 4)
                            {
                                TextID = "TEXT_ID_19";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_19;
                                PanelDataCache.PopPanelGroup();
                            }
                        }

                        // Runs on every MoveBlock update. While a turn's start flag is set, its
                        // block is forced back to full alpha and white. Turns 1 and 2 both track
                        // panel_5_0, whose targets are column 4 and then column 5.
                        if (m_turnCount == 1)
                        {
                            if (tutorial_1_start == true)
                            {
                                panel_5_0.alpha = 1.0f;
                                panel_5_0.SetColor(1.0f, 1.0f, 1.0f);
                            }
                        }

                        if (m_turnCount == 2)
                        {
                            if (tutorial_2_start == true)
                            {
                                panel_5_0.alpha = 1.0f;
                                panel_5_0.SetColor(1.0f, 1.0f, 1.0f);
                            }
                        }

                        if (m_turnCount == 3)
                        {
                            if (tutorial_3_start == true)
                            {
                                panel_5_1.alpha = 1.0f;
                                panel_5_1.SetColor(1.0f, 1.0f, 1.0f);
                            }
                        }
                    }
                    break;

                case GameScene.BatState.FallBlock:
                    {
                        // Only the first FallBlock update acts. It removes the frame, clears the
                        // turn's start flag so the highlight stops, and tints the block half grey.
                        if (m_isfirst == true)
                        {
                            if (m_turnCount == 1)
                            {
                                TutorialFrame.DeleteAll();
                                tutorial_1_start = false;
                                panel_5_0.SetColor(0.5f, 0.5f, 0.5f);
                            }

                            if (m_turnCount == 2)
                            {
                                TutorialFrame.DeleteAll();
                                tutorial_2_start = false;
                                panel_5_0.SetColor(0.5f, 0.5f, 0.5f);
                            }

                            if (m_turnCount == 3)
                            {
                                TutorialFrame.DeleteAll();
                                tutorial_3_start = false;
                                panel_5_1.SetColor(0.5f, 0.5f, 0.5f);
                            }
                        }
                    }
                    break;

                case GameScene.BatState.JudgeEraseBlock:
                    {
                        // Runs on every update spent in JudgeEraseBlock, not only the first.
                        TutorialArrow.DeleteAll();
                    }
                    break;
            }
        }


        /// <summary>
        /// Closes the TEXT_ID_15 window and confines touch to row 0, with a circle frame at (408,
        /// 508) and a left-pointing arrow; then update starts highlighting panel_5_0.
        /// </summary>
        public void OnTap_15(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            window.Close();

            GameScene.SceneBattle.setRectRow(0);
            GameScene.SceneBattle.setTouchDisablePanelRow(1);
            GameScene.SceneBattle.setTouchDisablePanelRow(2);
            GameScene.SceneBattle.setTouchDisablePanelRow(3);

            TutorialFrame.Show(FrameType.Circle, 408.0f, 508.0f);

            TutorialArrow.DeleteAll();
            TutorialArrow.Show(TutorialArrow.ARROW_DIR.LEFT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 25.0f, 50.0f, 600.0f, 530.0f);

            tutorial_1_start = true;
        }

        /// <summary>
        /// Sets the same row-0 limit as OnTap_15, but with a right-pointing arrow and the frame at
        /// (513, 508), matching this turn's target of column 5.
        /// </summary>
        public void OnTap_16(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            window.Close();

            GameScene.SceneBattle.setRectRow(0);
            GameScene.SceneBattle.setTouchDisablePanelRow(1);
            GameScene.SceneBattle.setTouchDisablePanelRow(2);
            GameScene.SceneBattle.setTouchDisablePanelRow(3);

            TutorialArrow.DeleteAll();
            TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 25.0f, 50.0f, 500.0f, 530.0f);

            TutorialFrame.Show(FrameType.Circle, 513.0f, 508.0f);
            tutorial_2_start = true;
        }


        /// <summary>
        /// Chains TEXT_ID_17 to TEXT_ID_18 without closing the window, placing the new text at y
        /// minus 250, and routes the next tap to OnTap_18.
        /// </summary>
        public void OnTap_17(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            float posx = window.centerPosX;
            float posy = window.centerPosY;

            TextID = "TEXT_ID_18";
            TutorialWindow.Instance.Open(TextID, posx, posy - 250);
            TutorialWindow.Instance.TapOKButtonCallback = OnTap_18;

            TutorialArrow.DeleteAll();
            TutorialArrow.Show(TutorialArrow.ARROW_DIR.LEFT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 25.0f, 50.0f, 600.0f, 630.0f);
            tutorial_3_start = true;
        }


        /// <summary>
        /// Makes row 1 the only touchable row for turn 3, whose check covers the blocks taken from
        /// (5,1), (4,1) and (3,1).
        /// </summary>
        public void OnTap_18(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            window.Close();

            GameScene.SceneBattle.setTouchDisablePanelRow(0);
            GameScene.SceneBattle.setRectRow(1);
            GameScene.SceneBattle.setTouchDisablePanelRow(2);
            GameScene.SceneBattle.setTouchDisablePanelRow(3);

            TutorialFrame.Show(FrameType.Circle, 408.0f, 617.0f);
        }


        /// <summary>
        /// Handles the last text: closing it calls resetRect, dropping the touch limit set in
        /// earlier turns.
        /// </summary>
        public void OnTap_19(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            window.Close();
            GameScene.SceneBattle.resetRect();
        }




        /// <summary>
        /// Returns true when no instance runs or the turn is not 1. In turn 1, the block from (5,0)
        /// must be in column 4; otherwise the stored group is restored and false is returned.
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

            if (gself.panel_5_0.map.column != 4)
            {
                // clearしていない場合はパネル状態を戻して再チャレンジさせる
                PanelDataCache.RestorePanelGroup();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Checks the same block in turn 2, now required to be in column 5.
        /// </summary>
        public static bool TutorialStep_2_Clear()
        {
            if (gself == null)
            {
                // このタスクが動いていない時はdebug起動だろう。チュートリアル動作させる
                return true;
            }

            if (gself.m_turnCount != 2)
            {
                return true;
            }

            if (gself.panel_5_0.map.column != 5)
            {
                // clearしていない場合はパネル状態を戻して再チャレンジさせる
                PanelDataCache.RestorePanelGroup();
                return false;
            }

            return true;
        }

        /// <summary>
        /// All three blocks must match: (5,1) in column 4, (4,1) in column 5 and (3,1) in column 3.
        /// A single mismatch, such as (3,1) left in column 1, restores the group and fails the
        /// step.
        /// </summary>
        public static bool TutorialStep_3_Clear()
        {
            if (gself == null)
            {
                // このタスクが動いていない時はdebug起動だろう。チュートリアル動作させる
                return true;
            }

            if (gself.m_turnCount != 3)
            {
                return true;
            }

            if ((gself.panel_5_1.map.column != 4) ||
                (gself.panel_4_1.map.column != 5) ||
                (gself.panel_3_1.map.column != 3))
            {
                // clearしていない場合はパネル状態を戻して再チャレンジさせる
                PanelDataCache.RestorePanelGroup();
                return false;
            }

            return true;
        }

        //------------------------------------
        // デストラクタ
        //------------------------------------
        public override void finalize()
        {
            // With gself null, all three static checks return true.
            gself = null;
        }
    }

}
