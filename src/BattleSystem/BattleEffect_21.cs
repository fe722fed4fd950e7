/*
 * Plays a one-shot burst of nine sparkle sprites and a glow strip over the player's HP gauge, all
 * taken from one layout file loaded on the first init and reused later. init resets the sprites,
 * start frames and widths and adds the layout to the battle scene. Each update starts any sparkle
 * that is due, moves the glow onto the gauge, fades it once the gauge settles, and clears active
 * when nothing is left to show. finalize detaches the layout and release frees it.
 */
using UnityEngine;

namespace BattleSystem
{
    /// <summary>
    /// Sparkles along the player HP gauge, started on staggered frames, plus a glow following the
    /// gauge.
    /// </summary>
    public class BattleEffect_21 : BattleEffectBase
    {
        private const int MaxKirakira = 9;
        private WelteNix.GmObjLayout m_lyt;
        private WelteNix.GmObjSprite[] m_kirakira;
        /// <summary>
        /// Update count at which each sparkle, by index, starts; _enterAnim compares it with m_cnt.
        /// </summary>
        private int[] m_animStartTime;
        private int m_cnt;
        private WelteNix.GmObjSprite m_hpEffect;

        public PlayerHPGauge hpGauge { get; set; }

        public BattleEffect_21()
            : base()
        {
            effectID = EffectID.Effect_21;
            this.m_lyt = null;
            this.m_kirakira = null;
            this.m_hpEffect = null;
            this.hpGauge = null;
        }

        public override void init()
        {
            base.init();

            Debug.Log("21 init");

            // The layout is loaded only once; later inits reuse the same sprites and only reset
            // their state below.
            if (this.m_lyt == null)
            {
                WelteNix.GmXMLLayout xml = new WelteNix.GmXMLLayout();
                this.m_lyt = (xml.LoadFile("Layout/Battle/LayoutHPKirakira", this, 0) as WelteNix.GmObjLayout);

                // Sized 9 to match MaxKirakira, which _enterAnim loops over; the sprites are found
                // by index 0 to 8.
                this.m_kirakira = new WelteNix.GmObjSprite[9];
                for (int i = 0; i < this.m_kirakira.Length; i++)
                {
                    this.m_kirakira[i] = this.m_lyt.FindObject(i) as WelteNix.GmObjSprite;
                }

                this.m_hpEffect = this.m_lyt.FindObject("hpEffect") as WelteNix.GmObjSprite;
            }

            for (int i = 0; i < this.m_kirakira.Length; i++)
            {
                this.m_kirakira[i].texAnimStop();
                this.m_kirakira[i].visible = false;
            }

            //アニメーションを再生するフレーム
            this.m_animStartTime = new int[]
			{
				7,
                3,
                8,
                4,
                2,
                1,
                8,
                4,
                2,
            };

            // m_cnt is 0 on the first update and rises by one at the end of each, so a start value
            // of 1 fires on the second update and 8 on the ninth; indexes 2 and 6 share 8 and
            // start together.
            this.m_cnt = 0;

            this.m_kirakira[0].scaleX = 2.7f;
            this.m_kirakira[1].scaleX = 2.5f;
            this.m_kirakira[2].scaleX = 2f;
            this.m_kirakira[3].scaleX = 2.1f;
            this.m_kirakira[4].scaleX = 2.2f;
            this.m_kirakira[5].scaleX = 2.1f;
            this.m_kirakira[6].scaleX = 1.6f;
            this.m_kirakira[7].scaleX = 1.8f;
            this.m_kirakira[8].scaleX = 2.5f;

            // The glow starts fully opaque on every init, and update lowers it only while the
            // gauge is idle.
            this.m_hpEffect.alpha = 1.0f;

            GameScene.SceneBattle.AddObject(this.m_lyt);
        }

        /// <summary>
        /// m_cnt counts update calls since init, so each sparkle starts exactly once.
        /// </summary>
        private void _enterAnim()
        {
            for (int i = 0; i < MaxKirakira; i++)
            {
                if (this.m_cnt == this.m_animStartTime[i])
                {
                    // Each sparkle starts at Y 380 and then rises 5 per update while its texture
                    // animation plays.
                    this.m_kirakira[i].texAnimPlay(0);
                    this.m_kirakira[i].visible = true;
                    this.m_kirakira[i].posY = 380.0f;
                }
            }
        }

        public override void update()
        {
            base.update();

            // Without a gauge set, the effect ends on the first update.
            if (this.hpGauge == null)
            {
                this.active = false;
                return;
            }

            this._enterAnim();

            this.m_hpEffect.posX = this.hpGauge.GaugePosX();
            // The glow tracks the gauge every update, drawn 30 above the gauge's Y and as wide as
            // the gauge.
            this.m_hpEffect.posY = this.hpGauge.GaugePosY() - 30;
            this.m_hpEffect.sizeWidth = this.hpGauge.gaugeWidth;

            bool test = true;

            // The glow fades by 0.1 per frame only after the gauge stops moving.
            if (!this.hpGauge.isGaugeMotion())
            {
                this.m_hpEffect.alpha -= 0.1f;
            }

            if (this.m_hpEffect.alpha > 0)
            {
                test = false;
            }

            for (int i = 0; i < this.m_kirakira.Length; i++)
            {
                if (this.m_kirakira[i].isTexAnimPlay)
                {
                    test = false;
                    this.m_kirakira[i].posY -= 5;
                }

                if (!this.m_kirakira[i].isTexAnimPlay)
                {
                    // A sparkle that has finished, or has not started yet, stays hidden.
                    this.m_kirakira[i].visible = false;
                }
            }

            // Ends once the glow has faded and no sparkle is still animating.
            if (test)
            {
                this.active = false;
                this.m_lyt.OnUpdate();
            }

            this.m_cnt++;
        }

        public override void finalize()
        {
            base.finalize();

            Debug.Log("21 finalize");

            // Checking parent makes a second finalize do nothing, since the first one clears it.
            if (this.m_lyt != null && this.m_lyt.parent != null)
            {
                GameScene.SceneBattle.RemoveObject(this.m_lyt);
                this.m_lyt.parent = null;
            }
        }

        public override void release()
        {
            base.release();

            if (this.m_lyt != null)
            {
                // A layout already detached by finalize is added back to the scene first, so
                // ReleaseObject always receives a layout attached to the scene, whether or not
                // finalize ran before.
                if (this.m_lyt.parent == null)
                {
                    GameScene.SceneBattle.AddObject(this.m_lyt);
                }
                GameScene.SceneBattle.ReleaseObject(this.m_lyt);
            }
        }
    }
}
