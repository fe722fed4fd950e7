/*
 * Drives a level-up banner that slides a bar and logo across a clipping layer, tints them with a
 * repeating colour pulse, and reveals before and after level numbers as the bar passes them.
 * buildlyt_Normal loads the layout and must run first; buildlyt_Skill then looks up the skill
 * sprites in that same layout and needs skillLv_before and skillLv_after already set. open/close
 * and Sopen/Sclose each restart one shared slide interpolation and set dir. update must be called
 * every frame and picks normalUpdate or skillUpdate by LvupType. Both update paths share the
 * slide, the clipping layer and the three colour channel interpolators.
 */
using UnityEngine;
using User.SQLiteModule;
using User;
using Common;
using DeckLayout;
using WelteNix;

namespace GameScene
{
    /// <summary>
    /// 吸収合体演出
    /// </summary>
    public class LvUpAnim
    {
        /// <summary>
        /// Clipping layer whose x is set to the active bar's x every frame, so it follows the
        /// slide.
        /// </summary>
        private GmObjLayer m_layer;

        private GmObjLayout m_lyt;              //レイアウト

        /// <summary>
        /// Single horizontal slide shared by the normal and skill banners; each frame its value
        /// becomes the active bar's x.
        /// </summary>
        private WelteNix.Interpolation m_move;       //動き

        /// <summary>
        /// 0 idle, 1 opening, 2 closing; it returns to 0 when the slide finishes.
        /// </summary>
        private int m_dir;                      //開いてるか閉じてるか

        //レベルアップ
        private GmObjSprite m_logo;             //マーク
        private GmObjSprite m_bar;              //棒
        private LayoutNumber beforeLv;          //レベル
        private LayoutNumber afterLv;           //レベル

        //スキルレベルアップ
        private GmObjSprite m_Slogo;            //マーク
        private GmObjSprite m_Sbar;             //棒
        private LayoutNumber s_beforeLv;        //レベル+スキルLv
        private LayoutNumber s_afterLv;         //レベル+スキルLv

        /// <summary>
        /// Colour pulse state: 1 fades each channel up from 0.5 to the tint and 2 fades back to
        /// 0.5. Starting at 0 with next set to 1 makes the first update enter state 1.
        /// </summary>
        private int m_colorstate;               //レイアウトのレベルアップ時ゲージの色の状態
        /// <summary>
        /// When this differs from m_colorstate, the next update switches state and initialises and
        /// starts the three channel interpolators once.
        /// </summary>
        private int m_colorstateNext;           //レイアウトのレベルアップ時ゲージの色の遷移先

        /// <summary>
        /// Per-channel interpolators run together; the colour state only advances once all three
        /// report their end.
        /// </summary>
        private WelteNix.Interpolation m_r;          //色R
        private WelteNix.Interpolation m_g;          //色G
        private WelteNix.Interpolation m_b;          //色B



        /// <summary>
        /// Read-only view of m_dir, so the scene can ignore taps until the slide has settled at 0.
        /// </summary>
        public int dir
        {
            get { return m_dir; }
        }

        //スキルLvUP判定
        public bool LvupType { get; set; }
        //レベル         
        public int CardLvupAnim_Lv { get; set; }
        //スキルレベル　opanの前のレベル
        public int skillLv_before { get; set; }
        //スキルレベル　openの後のレベル
        public int skillLv_after { get; set; }

        /// <summary>
        /// Loads the banner layout into the given parent, resolves its sprites, resets the slide
        /// and colour state, and creates two hidden level numbers on the parent layout rather than
        /// inside the banner layout.
        /// </summary>
        public void buildlyt_Normal( GmObjLayout layout)
        {
            GmXMLLayout loader = new GmXMLLayout();
            m_lyt = loader.LoadFile("Layout/Deck/LayoutCardLvupAnim", this, 0) as GmObjLayout;

            layout.AddObject(m_lyt);

            m_layer = m_lyt.FindObject("ClippingLayer") as GmObjLayer;
            m_logo = m_lyt.FindObject("logo") as GmObjSprite;
            m_bar = m_lyt.FindObject("bar") as GmObjSprite;
            m_move = new WelteNix.Interpolation();

            m_dir = 0;
            m_r = new WelteNix.Interpolation();
            m_g = new WelteNix.Interpolation();
            m_b = new WelteNix.Interpolation();
            // Stays hidden until open or Sopen makes it visible.
            m_lyt.visible = false;
            m_colorstate = 0;
            m_colorstateNext = 1;

            //レベル
            beforeLv = new LayoutNumber();
            beforeLv.type = LayoutNumber.NumberType.font_num_023;
            beforeLv.buildLyt(layout, 2);
            beforeLv.setPri(25);
            beforeLv.setPos(365, 575);
            beforeLv.visible = false;

            afterLv = new LayoutNumber();
            afterLv.type = LayoutNumber.NumberType.font_num_023;
            afterLv.buildLyt(layout, 2);
            afterLv.setPri(25);
            afterLv.setPos(505, 575);
            afterLv.visible = false;

            Debug.Log("!!! skillLv_before : " + skillLv_before);
            Debug.Log("!!! skillLv_after  : " + skillLv_after);

        }

        /// <summary>
        /// 開きだす
        /// </summary>
        public void open()
        {
            // The after value is always the before value plus one, so each open shows a
            // single-level step.
            beforeLv.setValue(CardLvupAnim_Lv);
            afterLv.setValue(CardLvupAnim_Lv + 1);

            Debug.Log("!!! nowlv:" + CardLvupAnim_Lv);

            // Two-digit levels are shifted right. At Lv 9 the before number stays at 365 and the
            // after number (10) moves to 525.
            if (CardLvupAnim_Lv >= 10)
            {
                beforeLv.setPos(395, 575);
            }
            if (CardLvupAnim_Lv + 1 >= 10)
            {
                afterLv.setPos(525, 575);
            }

            m_lyt.visible = true;


            // The logo is reset to x 45 and then drifts one unit per frame while the slide runs:
            // left when opening, right when closing.
            m_logo.posX = 45;
            // Slides from 640 to 30 on a sine curve in delta-frame time; close runs the same curve
            // from 30 back to 640.
            m_move.init(0.0f, 30.0f, 640, 30, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
            m_move.start();
            m_dir = 1;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void close()
        {
            m_logo.posX = 45;
            m_move.init(0.0f, 30.0f, 30, 640, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
            m_move.start();
            // normalUpdate hides the whole layout once this closing slide ends.
            m_dir = 2;
        }

        /// <summary>
        /// Per-frame work for the card-level banner: advance the slide, pulse the colour, and show
        /// each number only once the bar has passed it.
        /// </summary>
        private void normalUpdate()
        {
            if (m_dir > 0)
            {
                switch (m_dir)
                {
                    case 1: m_logo.posX--; break;
                    case 2: m_logo.posX++; break;

                }

                // The value is read before update advances the interpolation, and the clipping
                // layer copies the bar's x in the same frame.
                m_bar.posX = (float)m_move.value;
                m_layer.posX = m_bar.posX;
                m_layer.UpdateForce();
                // When the slide reports its end, the layout is hidden only after a close; dir
                // returns to 0 either way.
                bool isend = m_move.update();
                if (isend)
                {
                    if (m_dir == 2)
                    {
                        m_lyt.visible = false;
                    }

                    m_dir = 0;
                }
            }
            // isfirst is true only on the frame a new colour state begins, so the channels are
            // re-initialised once per half-cycle instead of every frame.
            bool isfirst = false;
            if (m_colorstate != m_colorstateNext)
            {
                m_colorstate = m_colorstateNext;
                isfirst = true;
            }

            float r = 0.0f;
            float g = 0.0f;
            float b = 0.0f;

            switch (m_colorstate)
            {
                case 1:
                    if (isfirst)
                    {
                        m_r.init(0.0f, 5.0f, 0.5f, 1f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_g.init(0.0f, 5.0f, 0.5f, 0.7411765f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_b.init(0.0f, 5.0f, 0.5f, 1f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);

                       m_r.start();
                        m_g.start();
                        m_b.start();
                    }
                    // When all three channels finish, the next frame flips to state 2, which fades
                    // back to 0.5. The two states alternate for as long as update keeps being
                    // called.
                    if (m_r.isEnd() && m_g.isEnd() && m_b.isEnd())
                    {
                        m_colorstateNext = 2;
                    }
                    break;
                case 2:
                    if (isfirst)
                    {
                        m_r.init(0.0f, 5.0f, 1f, 0.5f,  WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_g.init(0.0f, 5.0f, 0.7411765f, 0.5f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_b.init(0.0f, 5.0f, 1f, 0.5f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);

                        m_r.start();
                        m_g.start();
                        m_b.start();
                    }
                    if (m_r.isEnd() && m_g.isEnd() && m_b.isEnd())
                    {
                        m_colorstateNext = 1;
                    }
                    break;
            }

            // Channels are updated every frame, even while the slide is idle. Their values go to
            // the bar, the logo and both numbers, so all of them share one tint.
            m_r.update();
            m_g.update();
            m_b.update();

            r = (float)m_r.value;
            g = (float)m_g.value;
            b = (float)m_b.value;

            m_bar.SetColor(r, g, b);
            m_logo.SetColor(r, g, b);
            beforeLv.setcolor(r, g, b);
            afterLv.setcolor(r, g, b);

            // A number shows only while the bar is left of it. Because the bar enters from 640,
            // the after number at 505 appears before the before number at 365, and both hide again
            // as the closing bar moves back past them.
            if (m_bar.posX < beforeLv.posX)
            {
                beforeLv.visible = true;
            }
            else
            {
                beforeLv.visible = false;
            }

            if (m_bar.posX < afterLv.posX)
            {
                afterLv.visible = true;
            }
            else
            {
                afterLv.visible = false;
            }

            beforeLv.OnUpdate();
            afterLv.OnUpdate();
        }

        /// <summary>
        /// スキルレベルアップ系
        /// </summary>
        /// <param name="lyt"></param>
        public void buildlyt_Skill(GmObjLayout lyt)
        {
            // Uses m_lyt from buildlyt_Normal, so that call must come first. skillLv_before and
            // skillLv_after are read here, so they must be set before this call.
            int num = 0;
            
            m_Slogo = m_lyt.FindObject("Slogo") as GmObjSprite;
            m_Sbar = m_lyt.FindObject("Sbar") as GmObjSprite;

            //レベル:スキルのレベルのフォント
            s_beforeLv = new LayoutNumber();
            s_beforeLv.type = LayoutNumber.NumberType.font_num_024;
            s_beforeLv.fontAnchor = Common.LayoutNumber.FontAnchor.Left;
            s_beforeLv.buildLyt(lyt, 1);
            s_beforeLv.setPri(25);
            s_beforeLv.setValue(skillLv_before);
            s_beforeLv.setPos(365, 575);
            s_beforeLv.visible = false;

            s_afterLv = new LayoutNumber();
            s_afterLv.type = LayoutNumber.NumberType.font_num_024;
            s_afterLv.fontAnchor = Common.LayoutNumber.FontAnchor.Left;
            s_afterLv.buildLyt(lyt, 2);
            s_afterLv.setPri(25);
            s_afterLv.setValue(skillLv_after);

            // When the new skill level is exactly 10, the left-anchored after number is moved 10
            // units left, to 495.
            if (skillLv_after == 10)
            {
                num = 10;
            }
            s_afterLv.setPos(505 - num, 575);
            s_afterLv.visible = false;

            // Leaves the banner in normal mode; the caller switches LvupType to true before Sopen
            // so update routes to skillUpdate.
            LvupType = false;
            
        }

        /// <summary>
        /// スキルレベルアップ
        /// </summary>
        public void Sopen()
        {
            // Hides the normal banner parts and shows the skill sprites, then starts the same
            // 640-to-30 slide that open uses.
            m_logo.visible = false;
            m_bar.visible = false;
            beforeLv.visible = false;
            afterLv.visible = false;

            m_Slogo.visible = true;
            m_Sbar.visible = true;

            m_lyt.visible = true;


            m_Slogo.posX = 45;
            m_move.init(0.0f, 30.0f, 640, 30, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
            m_move.start();
            m_dir = 1;

            m_logo.Release();
            m_bar.Release();
        }

        /// <summary>
        /// Starts the reverse slide. skillUpdate hides the layout when the slide ends, as long as
        /// LvupType is still true.
        /// </summary>
        public void Sclose()
        {
            m_Slogo.posX = 45;
            m_move.init(0.0f, 30.0f, 30, 640, WelteNix.Interpolation.MOVE_TYPE.SIN, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
            m_move.start();
            m_dir = 2;
        }

        /// <summary>
        /// Same steps as normalUpdate, applied to the skill bar, logo and numbers with a different
        /// target tint: the slide, the alternating colour states and the pass-to-reveal rule all
        /// work the same way.
        /// </summary>
        private void skillUpdate()
        { 
              if (m_dir > 0)
            {
                switch (m_dir)
                {
                    case 1: m_Slogo.posX--; break;
                    case 2: m_Slogo.posX++; break;

                }

                m_Sbar.posX = (float)m_move.value;
                m_layer.posX = m_Sbar.posX;
                m_layer.UpdateForce();
                bool isend = m_move.update();
                if (isend)
                {
                    if (m_dir == 2)
                    {
                        m_lyt.visible = false;
                    }

                    m_dir = 0;
                }
            }
            bool isfirst = false;
            if (m_colorstate != m_colorstateNext)
            {
                m_colorstate = m_colorstateNext;
                isfirst = true;
            }

            float r = 0.0f;
            float g = 0.0f;
            float b = 0.0f;

            switch (m_colorstate)
            {
                //白→黄
                case 1:
                    if (isfirst)
                    {
                        m_r.init(0.0f, 5.0f, 0.5f, 0.8901961f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_g.init(0.0f, 5.0f, 0.5f, 1f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_b.init(0.0f, 5.0f, 0.5f, 0.5411765f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);

                        m_r.start();
                        m_g.start();
                        m_b.start();
                    }
                    if (m_r.isEnd() && m_g.isEnd() && m_b.isEnd())
                    {
                        m_colorstateNext = 2;
                    }
                    break;
                //黄→白
                case 2:
                    if (isfirst)
                    {
                        m_r.init(0.0f, 5.0f, 0.8901961f, 0.5f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_g.init(0.0f, 5.0f, 1f, 0.5f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);
                        m_b.init(0.0f, 5.0f, 0.5411765f, 0.5f, WelteNix.Interpolation.MOVE_TYPE.LINER, WelteNix.GmObjAnimDefault.CalcType.DeltaFrame);

                        m_r.start();
                        m_g.start();
                        m_b.start();
                    }
                    if (m_r.isEnd() && m_g.isEnd() && m_b.isEnd())
                    {
                        m_colorstateNext = 1;
                    }
                    break;
            }

            m_r.update();
            m_g.update();
            m_b.update();

            r = (float)m_r.value;
            g = (float)m_g.value;
            b = (float)m_b.value;

            m_Sbar.SetColor(r, g, b);
            m_Slogo.SetColor(r, g, b);
            s_beforeLv.setcolor(r, g, b);
            s_afterLv.setcolor(r, g, b);

            if (m_Sbar.posX < s_beforeLv.posX)
            {
                s_beforeLv.visible = true;
            }
            else
            {
                s_beforeLv.visible = false;
            }

            if (m_Sbar.posX < s_afterLv.posX)
            {
                s_afterLv.visible = true;
            }
            else
            {
                s_afterLv.visible = false;
            }

            s_beforeLv.OnUpdate();
            s_afterLv.OnUpdate();
        }

        /// <summary>
        /// Call once per frame after a build call; LvupType selects which sprite set is slid,
        /// tinted and revealed.
        /// </summary>
        public void update()
        {
            if (LvupType == false)
            {
                normalUpdate();
            }
            else
            {
                skillUpdate();
            }
        }
    }

}
