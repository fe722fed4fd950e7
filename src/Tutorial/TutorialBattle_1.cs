/*
 * Runs the first quest battle's tutorial as a battle task that polls the scene's battle state on
 * each update and reacts when it changes. Each entry into MoveBlock counts a turn, and the turn
 * number picks which text chain opens. Each OK tap on the tutorial window lands in an OnTap
 * handler that opens the next text, moves arrows and frames, and narrows which panel rows can be
 * touched. A static reference to the running instance lets the static TutorialPhase_At2Turn and
 * TutorialStep_N_Clear queries read its turn count and tracked blocks from other code.
 */
using BattleSystem;
using Task;


namespace Tutorial
{
    public class TutorialBattle_1 : BattleTask
	{
        /// <summary>
        /// Battle state seen on the previous update, compared with the scene's current state to
        /// detect a change.
        /// </summary>
        private GameScene.BatState m_state;
        private GameScene.BatState m_stateNext;
        /// <summary>
        /// True only during the single update in which m_state changed, so the one-time setup in
        /// each case runs once per state entry.
        /// </summary>
        private bool m_isfirst;

        private string TextID;
        /// <summary>
        /// Incremented on each entry into MoveBlock. Values 1, 2 and 3 select tutorial steps; later
        /// turns run no tutorial setup.
        /// </summary>
        private int    m_turnCount;

        /// <summary>
        /// Points at the instance between init and finalize so the static queries can reach its
        /// fields; null means no such task is running.
        /// </summary>
        private static TutorialBattle_1   gself = null;
        /// <summary>
        /// Created in init but only entered as a running task by OnTap_00 when TEXT_ID_01 is
        /// tapped.
        /// </summary>
        private TutorialBlockShine        m_shine;

        /// <summary>
        /// Blocks found at grid (0,0) and (5,1) when turn 1 starts; the step checks read their
        /// map.column to see where the player moved them.
        /// </summary>
        private MapObjBlock               panel_0_0;
        private MapObjBlock               panel_5_1;
        /// <summary>
        /// Each flag is set by the last text of its chain; until then the MoveBlock case leaves
        /// that turn's block as it is.
        /// </summary>
        private bool                      tutorial_1_start;
        private bool                      tutorial_2_start;


        //------------------------------------
        // コンストラクタ
        //------------------------------------
        public TutorialBattle_1()
		{
            // Clears any reference left by an earlier instance; init sets it again.
            gself = null;
        }

        /// <summary>
        /// True only while the QUEST_BATTLE_1 tutorial phase is active, an instance is running and
        /// it is in its second turn; every other combination gives false.
        /// </summary>
        public static bool TutorialPhase_At2Turn()
        {
            if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_BATTLE_1) == false)
            {
                return false;
            }

            if (gself == null)
            {
                return false;
            }
            else
            {
                if (gself.m_turnCount == 2)
                {
                    return true;
                }
            }

            return false;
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


            TextID     = "TEXT_ID_01";
            // Starts at zero so the first MoveBlock entry makes it 1.
            m_turnCount = 0;

            m_shine    = new TutorialBlockShine();
            tutorial_1_start = false;
            tutorial_2_start = false;
        }


        //--------------------------------------------------------
        // 更新
        //--------------------------------------------------------
        public override void update()
        {
            // Reset on every update so the flag holds only for the update that saw the change.
            // Example: Unknown to MoveBlock sets it once, and the next update, still in MoveBlock,
            // leaves it false.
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
                            // Card moving is switched off and old arrows are cleared at the start
                            // of every turn, before that turn's text opens.
                            BattleUITask.SetCardMoveEnable(false);
                            TutorialArrow.DeleteAll();
                            
                            m_turnCount++;
                            if (m_turnCount == 1)
                            {
                                TextID = "TEXT_ID_01";
                                TutorialWindow.Instance.Open(TextID);
                                // Taps on this chain go to OnTap_00, which walks TEXT_ID_01
                                // through TEXT_ID_08.
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_00;

                                // Both blocks are looked up once, on turn 1, and kept; panel_5_1
                                // is the block checked in turn 2.
                                panel_0_0  = GameScene.SceneBattle.FindMapObj(0, 0);
                                panel_5_1  = GameScene.SceneBattle.FindMapObj(5, 1);
                                // Stores the panel group as the turn begins; TutorialStep_1_Clear
                                // restores it when the move misses its target.
                                PanelDataCache.MemoryPanelGroup();
                            }

                            if (m_turnCount == 2)
                            {
                                TextID = "TEXT_ID_09";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_01;
                                // Pops the group stored on turn 1 and then stores the current one,
                                // which TutorialStep_2_Clear restores on failure.
                                PanelDataCache.PopPanelGroup();
                                PanelDataCache.MemoryPanelGroup();
                            }
                            if (m_turnCount == 3)
                            {
                                TextID = "TEXT_ID_12";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_03;
                            }
                        }

                        // Runs on every update of turn 1 once tutorial_1_start is set, keeping the
                        // block at full alpha and white while the player drags it.
                        if (m_turnCount == 1)
                        {
                            if (tutorial_1_start == true)
                            {
                                panel_0_0.alpha = 1.0f;
                                panel_0_0.SetColor(1.0f, 1.0f, 1.0f);
                            }
                        }

                        if (m_turnCount == 2)
                        {
                            if (tutorial_2_start == true)
                            {
                                panel_5_1.alpha = 1.0f;
                                panel_5_1.SetColor(1.0f, 1.0f, 1.0f);
                            }
                        }
                    }
                    break;

                // Runs on every FallBlock update of turns 1 and 2: it removes the guide frame and
                // tints that turn's block half grey.
                case GameScene.BatState.FallBlock:
                    {
                        if (m_turnCount == 1)
                        {
                            TutorialFrame.DeleteAll();
                            panel_0_0.SetColor(0.5f, 0.5f, 0.5f);
                        }

                        if (m_turnCount == 2)
                        {
                            TutorialFrame.DeleteAll();
                            panel_5_1.SetColor(0.5f, 0.5f, 0.5f);
                        }
                    }
                    break;

                case GameScene.BatState.JudgeEraseBlock:
                    {
                        // In turn 2, the arrows shown for the drag are removed once erasing is
                        // judged.
                        if (m_isfirst == true)
                        {
                            if (m_turnCount == 2)
                            {
                                TutorialArrow.DeleteAll();
                            }
                        }
                    }
                    break;

                // Turn 2 also passes through TutorialWait, where TEXT_ID_11 opens and its tap
                // hands control to OnTap_02.
                case GameScene.BatState.TutorialWait:
                    {
                        if (m_isfirst == true)
                        {
                            if (m_turnCount == 2)
                            {
                                TextID = "TEXT_ID_11";
                                TutorialWindow.Instance.Open(TextID);
                                TutorialWindow.Instance.TapOKButtonCallback = OnTap_02;
                            }
                        }
                    }
                    break;
            }
        }



        /// <summary>
        /// Returns true when no instance is running or the turn is not 1, so this check can only
        /// block turn 1. There it passes only if the block taken from (0,0) now sits in column 5.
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

            // Example: if the block is dropped in column 4, the stored group is restored and false
            // is returned, so the player tries again.
            if (gself.panel_0_0.map.column != 5)
            {
                // clearしていない場合はパネル状態を戻して再チャレンジさせる
                PanelDataCache.RestorePanelGroup();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Uses the same pattern for turn 2: the block taken from (5,1) must have reached column 0.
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

            if (gself.panel_5_1.map.column != 0)
            {
                // clearしていない場合はパネル状態を戻して再チャレンジさせる
                PanelDataCache.RestorePanelGroup();
                return false;
            }

            return true;
        }



        /// <summary>
        /// Handles every OK tap of the turn-1 chain. The textid argument is the text that was open,
        /// and each branch opens the next ID, so successive taps step from TEXT_ID_01 to
        /// TEXT_ID_08. Only one branch matches per call because each compares against a different
        /// literal.
        /// </summary>
        public void OnTap_00(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            float posx = window.centerPosX;
            float posy = window.centerPosY;

            // Both move flags stay off through the chain and are only set back to true when
            // TEXT_ID_08 closes the window.
            window.moveOutFlag = false;
            window.moveInFlag = false;

            // Board touches stay off while the explanations run; the TEXT_ID_08 branch turns them
            // back on.
            GameScene.SceneBattle.SetTouchEnable(false);

            if (textid == "TEXT_ID_01")
            {
                TextID = "TEXT_ID_02";
                // Each text is placed at the window centre read above, shifted by -250 or +250 on
                // y.
                window.Open(TextID, posx, posy-250);
                // Starting the shine task runs its init, which turns both shine flags on, so block
                // shining starts with this text.
                Task.Manager.entryTask(m_shine);
            }

            if (textid == "TEXT_ID_02")
            {
                TextID = "TEXT_ID_03";
                window.Open(TextID, posx, posy+250);

                TutorialArrow.DeleteAll();
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 100.0f, 80.0f, 230.0f);

                // With both flags false, TutorialBlockShine.update shines nothing; the TEXT_ID_03
                // branch turns card shining back on.
                m_shine.panelShine = false;
                m_shine.cardShine  = false;
            }

            if (textid == "TEXT_ID_03")
            {
                TextID = "TEXT_ID_04";
                TutorialArrow.DeleteAll();
                window.Open(TextID, posx, posy + 250);

                m_shine.cardShine = true;
            }

            if (textid == "TEXT_ID_04")
            {
                TextID = "TEXT_ID_05";
                window.Open(TextID, posx, posy + 250);

                TutorialArrow.DeleteAll();
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 100.0f, 270.0f, 180.0f);

                // Clears the shine task's isActive flag after the card explanation.
                m_shine.isActive = false;
            }

            if (textid == "TEXT_ID_05")
            {
                TextID = "TEXT_ID_06";
                window.Open(TextID, posx, posy + 250);

                TutorialArrow.DeleteAll();
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.BOTTOM, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 100.0f,  40.0f, 130.0f);
            }

            if (textid == "TEXT_ID_06")
            {
                TextID = "TEXT_ID_07";
                window.Open(TextID, posx, posy + 250);

                TutorialArrow.DeleteAll();
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.IDLE, 25.0f, 100.0f, 450.0f, 100.0f);
            }

            if (textid == "TEXT_ID_07")
            {
                TextID = "TEXT_ID_08";
                window.Open(TextID, posx, posy - 250);

                TutorialArrow.DeleteAll();
                TutorialArrow.Show(TutorialArrow.ARROW_DIR.RIGHT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 50.0f, 540.0f, 40.0f, 550.0f);

                // From here on, the MoveBlock case keeps panel_0_0 highlighted on each update.
                tutorial_1_start = true;
            }

            if (textid == "TEXT_ID_08")
            {
                window.moveOutFlag = true;
                window.moveInFlag = true;
                TutorialWindow.Instance.Close();

                GameScene.SceneBattle.SetTouchEnable(true);
                // Only row 0 stays touchable: setRectRow(0) applies and rows 1 to 3 are disabled,
                // with a circle frame at (513, 508).
                GameScene.SceneBattle.setRectRow(0);
                GameScene.SceneBattle.setTouchDisablePanelRow(1);
                GameScene.SceneBattle.setTouchDisablePanelRow(2);
                GameScene.SceneBattle.setTouchDisablePanelRow(3);

                TutorialFrame.Show(FrameType.Circle, 513.0f, 508.0f);
            }
        }

        /// <summary>
        /// Handles the turn-2 chain. TEXT_ID_09 opens TEXT_ID_10 and starts highlighting panel_5_1.
        /// Any other textid closes the window and leaves only row 1 touchable, with a frame at
        /// (-12, 617).
        /// </summary>
        public void OnTap_01(string textid)
        {
            TutorialWindow window = TutorialWindow.Instance;
            float posx = window.centerPosX;
            float posy = window.centerPosY;

            if (textid == "TEXT_ID_09")
            {
                TextID = "TEXT_ID_10";
                window.Open(TextID, posx, posy - 250);

                TutorialArrow.Show(TutorialArrow.ARROW_DIR.LEFT, TutorialArrow.ARROW_TYPE.EXPANSION_AND_CONTRACT, 50.0f, 500.0f, 600.0f, 630.0f);

                tutorial_2_start = true;
            }
            else
            {
                TutorialWindow.Instance.Close();

                GameScene.SceneBattle.setTouchDisablePanelRow(0);
                GameScene.SceneBattle.setRectRow(1);
                GameScene.SceneBattle.setTouchDisablePanelRow(2);
                GameScene.SceneBattle.setTouchDisablePanelRow(3);

                TutorialFrame.Show(FrameType.Circle, -12.0f, 617.0f);
            }
        }

        /// <summary>
        /// Tapping TEXT_ID_11 asks the scene to move on to PlayerAttack, leaving TutorialWait.
        /// </summary>
        public void OnTap_02(string textid)
        {
            GameScene.SceneBattle.notifyBatStateNext(GameScene.BatState.PlayerAttack);
            TutorialWindow.Instance.Close();
        }

        /// <summary>
        /// Handles turn 3's only text; closing it calls resetRect, lifting the row limit set in
        /// earlier turns.
        /// </summary>
        public void OnTap_03(string textid)
        {
            TutorialWindow.Instance.Close();
            GameScene.SceneBattle.resetRect();
        }

        //------------------------------------
        // デストラクタ
        //------------------------------------
        public override void finalize()
        {
            // Once this is cleared, TutorialPhase_At2Turn returns false and the step checks return
            // true.
            gself = null;
        }
    }

}
