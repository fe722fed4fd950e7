/*
 * Shows the battle's total recovery as a number beside the player HP gauge, with two plate sprites
 * and a sparkle sprite that appear while it counts. _update positions everything from the gauge
 * and attaches or detaches the three sprites according to m_visible. It also reads the recovery
 * total and, when the total differs from the shown value and no animation runs, picks a counting
 * coroutine by battle state. countAnim_02 sets m_visible while it plays, so the sprites are in the
 * layout only during that animation. finalize re-attaches them before releasing them.
 */
using UnityEngine;
using System.Collections;

namespace BattleSystem
{

    public class RecoverCounter : CounterNumber
    {
        PlayerHPGauge m_gauge;
        WelteNix.GmObjSprite m_plate_1;
        WelteNix.GmObjSprite m_plate_2;
        WelteNix.GmObjSprite m_kirakira;
        /// <summary>
        /// Set only by countAnim_02. _update detaches the sprites while it is false and re-attaches
        /// them once it turns true.
        /// </summary>
        bool m_visible;
        /// <summary>
        /// Non-null while the three sprites are in the scene layout; null once _update has removed
        /// them.
        /// </summary>
        WelteNix.GmObjLayout m_Parent;
        public RecoverCounter(PlayerHPGauge gauge)
        : base(Common.LayoutNumberBase.NumberType.font_num_003)
        {
            m_gauge = gauge;
            m_Parent = GameScene.SceneBattle.getSceneLayout();

            m_num.setSizeRate(0, 1.25f);
            m_num.setSizeRate(1, 1.25f);
            m_num.setSizeRate(2, 1.25f);
            m_num.setSizeRate(3, 1.25f);
            m_num.setSizeRate(4, 1.25f);
            m_num.setSizeRate(5, 1.25f);
            m_num.setSizeRate(6, 1.25f);

            m_plate_1 = new WelteNix.GmObjSprite("plate_1", "Graphic/Png/battle/effect/plate_1", null, 0, m_num.layer, 50, 0, 0, 0, 0, WelteNix.GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 0, 0, false, false);
            m_plate_2 = new WelteNix.GmObjSprite("plate_2", "Graphic/Png/battle/effect/plate_2", null, 0, m_num.layer, 50, 0, 0, 0, 0, WelteNix.GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 0, 0, false, false);
            m_kirakira = new WelteNix.GmObjSprite("kirakira_effect", "Graphic/Prefab/gacha/rare_flash", null, 0, m_num.layer, 70, 0, 0, 0, 0, WelteNix.GmObjDraw.ANCHOR.MIDDLE_CENTER, 1, true, 0, 0, false, false);
            m_Parent.AddObject(m_plate_1);
            m_Parent.AddObject(m_plate_2);
            m_Parent.AddObject(m_kirakira);
        }
        protected override void _init()
        {
            base._init();
            m_plate_1.alpha = 0;
            m_plate_2.alpha = 0;
            m_plate_1.SetColor(1.0f, 1.0f, 1.0f);
            m_plate_2.SetColor(1.0f, 1.0f, 1.0f);
            m_plate_1.scaleX = 1.5f;
            m_plate_1.scaleY = 1.5f;
            m_plate_2.scaleX = 1.5f;
            m_plate_2.scaleY = 1.5f;

            m_kirakira.alpha = 0;
            m_kirakira.texAnimNo = 0;
            m_kirakira.scaleX = 1.5f;
            m_kirakira.scaleY = 1.5f;
            // With this false, the first _update removes the sprites from the layout until a count
            // starts.
            m_visible = false;
        }
        protected override void _update()
        {
            base._update();
            // Anchored 320 pixels right of the gauge, then shifted left for shorter numbers.
            m_homeX = m_gauge.GaugePosX() + 320;
            m_homeY = m_gauge.GaugePosY();

            // va counts decimal digits. 345 gives 3 and moves the number 5 left; 7 gives 1 and
            // moves it 15 left. A value of 0 or less gives 0, which, like five or more digits,
            // causes no shift.
            int va = 0;
            int value = m_Value;
            while (value > 0)
            {
                value = value / 10;
                va++;
            }
            switch (va)
            {
                case 1:
                    m_homeX -= 15;
                    break;
                case 2:
                    m_homeX -= 10;
                    break;
                case 3:
                    m_homeX -= 5;
                    break;
                case 4:
                    m_homeX = m_homeX;
                    break;
            }
            m_num.setPos(m_homeX, m_homeY);

            // Plates and sparkle follow the number's anchor even while they are detached.
            m_plate_1.posX = m_homeX - 20;
            m_plate_1.posY = m_homeY + 10;
            m_plate_2.posX = m_homeX - 20;
            m_plate_2.posY = m_homeY + 10;
            m_kirakira.posX = m_homeX - 80;
            m_kirakira.posY = m_homeY + 10;

            // m_Parent keeps the detach and the re-attach from repeating: each happens once per
            // change of m_visible.
            if (m_Parent != null && m_visible == false)
            {
                m_plate_1.setActive(false);
                m_plate_2.setActive(false);
                m_kirakira.setActive(true);
                m_plate_1.OnUpdate();
                m_plate_2.OnUpdate();
                m_kirakira.OnUpdate();
                m_Parent.RemoveObject(m_plate_1);
                m_Parent.RemoveObject(m_plate_2);
                m_Parent.RemoveObject(m_kirakira);
                m_Parent = null;
            }
            if (m_Parent == null && m_visible == true)
            {
                m_Parent = GameScene.SceneBattle.getSceneLayout();
                m_Parent.AddObject(m_plate_1);
                m_Parent.AddObject(m_plate_2);
                m_Parent.AddObject(m_kirakira);
                m_plate_1.setActive(true);
                m_plate_2.setActive(true);
                m_kirakira.setActive(true);
            }

            // Polls the total every frame; a new target starts a count only when no animation is
            // running.
            m_ValueNext = GameDocument.Doc.BatData_getRecoverTotal();
            if (m_Value != m_ValueNext && m_animCoroutine == null)
            {
                GameScene.BatState bs = GameScene.SceneBattle.getBatState();
                // The block-moving and erasing states use the base countAnim_00; the later battle
                // states use this class's countAnim_02 with plates and sparkle.
                switch (bs)
                {
                    case GameScene.BatState.MoveBlock:
                    case GameScene.BatState.JudgeEraseBlock:
                    case GameScene.BatState.EraseEffect:
                    case GameScene.BatState.FallBlock:
                        m_animCoroutine = countAnim_00();
                        break;
                    case GameScene.BatState.JudgeCombo:
                    case GameScene.BatState.JudgeSkill:
                    case GameScene.BatState.PlayerActStandby:
                    case GameScene.BatState.PlayerRecover:
                    case GameScene.BatState.PlayerAttack:
                    case GameScene.BatState.EnemyDamage:
                    case GameScene.BatState.CheckDropItem:
                    case GameScene.BatState.CheckEnemyAlive:
                    case GameScene.BatState.EnemyAtk:
                        m_animCoroutine = countAnim_02();
                        break;
                }
                // A total of zero or less replaces the choice with countAnim_01, whatever the
                // state.
                if (m_ValueNext <= 0)
                {
                    m_animCoroutine = countAnim_01();
                }
                Run(m_animCoroutine);
            }
        }
        public override void finalize()
        {
            base.finalize();
            // Re-attaches detached sprites so that all three are in the layout when ReleaseObject
            // is called on them.
            if (m_Parent == null)
            {
                m_Parent = GameScene.SceneBattle.getSceneLayout();
                m_Parent.AddObject(m_plate_1);
                m_Parent.AddObject(m_plate_2);
                m_Parent.AddObject(m_kirakira);
            }
            m_Parent.ReleaseObject(m_plate_1);
            m_Parent.ReleaseObject(m_plate_2);
            m_Parent.ReleaseObject(m_kirakira);
        }
        /// <summary>
        /// Hides the base method, so the call in _update reaches this version. It measures time in
        /// seconds from Time.deltaTime rather than in frame units.
        /// </summary>
        new protected IEnumerator countAnim_02()
        {
            m_frametime = 0.0f;
            m_ValuePrev = m_Value;
            
            m_plate_1.alpha = 1.0f;
            m_plate_2.alpha = 1.0f;

            WelteNix.Interpolation plate_1_intp = new WelteNix.Interpolation();
            WelteNix.Interpolation plate_2_intp = new WelteNix.Interpolation();
            WelteNix.Interpolation kirakira_intp = new WelteNix.Interpolation();

            WelteNix.Interpolation r_intp = new WelteNix.Interpolation();
            WelteNix.Interpolation g_intp = new WelteNix.Interpolation();
            WelteNix.Interpolation b_intp = new WelteNix.Interpolation();
            m_visible = true;

            // The number's own colour is captured here and restored exactly when the count ends.
            float srcR = m_num.colorR;
            float srcG = m_num.colorG;
            float srcB = m_num.colorB;

            plate_1_intp.init(0.0f, 0.2f, 1.0f, 0.0f, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
            plate_2_intp.init(0.0f, 0.2f, 1.0f, 0.0f, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
            kirakira_intp.init(0.0f, 0.2f, 0.0f, 30.0f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaTime);

            r_intp.init(0.0f, 0.2f, 1.0f, srcR, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
            g_intp.init(0.0f, 0.2f, 1.0f, srcG, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
            b_intp.init(0.0f, 0.2f, 1.0f, srcB, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaTime);

            plate_1_intp.start();
            plate_2_intp.start();
            kirakira_intp.start();

            r_intp.start();
            g_intp.start();
            b_intp.start();

            m_kirakira.texAnimPlay(1);
            m_kirakira.alpha = 1;

            while (true)
            {
                // The count ends only after 0.2 seconds have passed and the sparkle animation has
                // also stopped. The sparkle is hidden as soon as its animation stops, even if
                // counting goes on.
                bool isEnd = true;
                if (m_kirakira.isTexAnimPlay == true)
                {
                    isEnd = false;
                }
                if (m_frametime <= 0.2f)
                {
                    isEnd = false;
                }
                if (m_kirakira.isTexAnimPlay == false)
                {
                    m_kirakira.alpha = 0;
                }
                if (isEnd == true)
                {
                    m_Value = m_ValueNext;

                    m_plate_1.alpha = 0;
                    m_plate_2.alpha = 0;
                    m_kirakira.offsetPosY = 0.0f;
                    m_kirakira.alpha = 0;

                    m_num.setcolor(srcR, srcG, srcB);
                    m_visible = false;
                    break;
                }
                // Only plate_1's interpolation is restarted when it ends, so it keeps cycling
                // while the loop runs; plate_2's is not restarted.
                if (plate_1_intp.isEnd() == true)
                {
                    plate_1_intp.start();
                }

                float t = m_frametime;
                // Straight-line count over 0.2 seconds using float division: from 100 to 300, t =
                // 0.1 gives 200.
                float value = m_ValuePrev + ((m_ValueNext - m_ValuePrev) / 0.2f) * t;

                m_Value = (int)value;
                m_frametime += UnityEngine.Time.deltaTime;
                m_plate_1.alpha = (float)plate_1_intp.value;
                m_plate_2.alpha = (float)plate_2_intp.value;
                m_kirakira.offsetPosY = (float)(kirakira_intp.value * -1);

                m_num.setcolor((float)r_intp.value, (float)g_intp.value, (float)b_intp.value);
                plate_1_intp.update();
                plate_2_intp.update();
                kirakira_intp.update();

                r_intp.update();
                g_intp.update();
                b_intp.update();

                yield return 0;
            }
            m_animCoroutine = null;
        }
    }
}
