/*
 * Plays a repeating shine sequence over board blocks or hand cards as a battle task driven by a
 * frame timer. Each update first detects a state change. If panelShine is on, the task steps
 * through states 0 to 4, shining blocks 0 to 3; otherwise, if cardShine is on, it steps through
 * states 0 to 6, shining the cards found in columns 0 to 5. Both sequences share m_state and
 * m_frameTime, and the owner switches between them by flipping the public flags.
 */
using BattleSystem;
using Task;


namespace Tutorial
{
    public class TutorialBlockShine : BattleTask
    {
        /// <summary>
        /// Current step, which is -1 until the first update. That update sees a change to
        /// m_stateNext 0 and sets m_isfirst.
        /// </summary>
        private int         m_state;
        private int         m_stateNext;
        private bool        m_isfirst;
        /// <summary>
        /// Time since state 0 was entered, advanced by GmDefine.deltaframe after each active
        /// update. It is not reset between steps, so the thresholds are cumulative.
        /// </summary>
        private float       m_frameTime;

        /// <summary>
        /// Cards taken once by column in init; later changes to which card sits in a column are not
        /// picked up.
        /// </summary>
        private PlayerCard card_0;
        private PlayerCard card_1;
        private PlayerCard card_2;
        private PlayerCard card_3;
        private PlayerCard card_4;
        private PlayerCard card_5;


        /// <summary>
        /// panelShine takes priority. With both flags false, update only tracks state changes and
        /// the timer stops.
        /// </summary>
        public bool panelShine;
        public bool cardShine;


        public override void init()
        {
            m_state = -1;
            m_stateNext = 0;
            m_isfirst = false;
            m_frameTime = 0.0f;

            card_0 = BattleUITask.FindCard_by_column(0);
            card_1 = BattleUITask.FindCard_by_column(1);
            card_2 = BattleUITask.FindCard_by_column(2);
            card_3 = BattleUITask.FindCard_by_column(3);
            card_4 = BattleUITask.FindCard_by_column(4);
            card_5 = BattleUITask.FindCard_by_column(5);

            // Both flags start on, so a freshly started task shines blocks first.
            panelShine = true;
            cardShine  = true;
        }

        public override void update()
        {
            m_isfirst = false;
            if (m_state != m_stateNext)
            {
                m_state = m_stateNext;
                m_isfirst = true;
            }

            if (panelShine)
            {
                switch (m_state)
                {
                    case 0:
                        {
                            if (m_isfirst == true)
                            {
                                m_frameTime = 0.0f;
                            }

                            // Leaves state 0 on the update after the timer reset, once one step
                            // has been added.
                            if (m_frameTime > 0.0f)
                            {
                                m_stateNext = 1;
                            }
                        }
                        break;
                    case 1:
                        {
                            if (m_isfirst == true)
                            {
                                // Each state fires one shine on entry and moves on after 30 more
                                // time units. Example with deltaframe 1: block 0 shines at time 2,
                                // block 1 at 32, block 2 at 62 and block 3 at 92; past 120, the
                                // cycle returns to state 0 and restarts.
                                GameScene.SceneBattle.blockShine(0);
                            }

                            if (m_frameTime > 30.0f)
                            {
                                m_stateNext = 2;
                            }
                        }
                        break;
                    case 2:
                        {
                            if (m_isfirst == true)
                            {
                                GameScene.SceneBattle.blockShine(1);
                            }

                            if (m_frameTime > 60.0f)
                            {
                                m_stateNext = 3;
                            }
                        }
                        break;
                    case 3:
                        {
                            if (m_isfirst == true)
                            {
                                GameScene.SceneBattle.blockShine(2);
                            }

                            if (m_frameTime > 90.0f)
                            {
                                m_stateNext = 4;
                            }
                        }
                        break;

                    case 4:
                        {
                            if (m_isfirst == true)
                            {
                                GameScene.SceneBattle.blockShine(3);
                            }

                            if (m_frameTime > 120.0f)
                            {
                                m_stateNext = 0;
                            }
                        }
                        break;
                }

                m_frameTime += WelteNix.GmDefine.deltaframe;
            }
            else if (cardShine)
            {
                // The card sequence uses the same timer steps over six cards and loops after 180.
                // Because m_state is shared, turning panelShine off mid-cycle continues from the
                // same state number: in state 3 at time 95, the next update moves to state 4 and
                // shines card_3.
                switch (m_state)
                {
                    case 0:
                        {
                            if (m_isfirst == true)
                            {
                                m_frameTime = 0.0f;
                            }

                            if (m_frameTime > 0.0f)
                            {
                                m_stateNext = 1;
                            }
                        }
                        break;
                    case 1:
                        {
                            if (m_isfirst == true)
                            {
                                card_0.cardShine();
                            }

                            if (m_frameTime > 30.0f)
                            {
                                m_stateNext = 2;
                            }
                        }
                        break;
                    case 2:
                        {
                            if (m_isfirst == true)
                            {
                                card_1.cardShine();
                            }

                            if (m_frameTime > 60.0f)
                            {
                                m_stateNext = 3;
                            }
                        }
                        break;
                    case 3:
                        {
                            if (m_isfirst == true)
                            {
                                card_2.cardShine();
                            }

                            if (m_frameTime > 90.0f)
                            {
                                m_stateNext = 4;
                            }
                        }
                        break;

                    case 4:
                        {
                            if (m_isfirst == true)
                            {
                                card_3.cardShine();
                            }

                            if (m_frameTime > 120.0f)
                            {
                                m_stateNext = 5;
                            }
                        }
                        break;
                    case 5:
                        {
                            if (m_isfirst == true)
                            {
                                card_4.cardShine();
                            }

                            if (m_frameTime > 150.0f)
                            {
                                m_stateNext = 6;
                            }
                        }
                        break;
                    case 6:
                        {
                            if (m_isfirst == true)
                            {
                                card_5.cardShine();
                            }

                            if (m_frameTime > 180.0f)
                            {
                                m_stateNext = 0;
                            }
                        }
                        break;
                }

                m_frameTime += WelteNix.GmDefine.deltaframe;
            }
        }

        public override void finalize()
        {
        }
    }

}
