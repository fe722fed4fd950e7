/*
 * Plays the virtual mission layout's "flash" animation once in the battle scene. When it ends, the
 * optional callback runs first, then the battle text window's animation state is set to FIRST_END
 * and the effect deactivates. The layout loads on the first init and is reused; finalize detaches
 * it from the scene, and release re-attaches it if needed before releasing it.
 */
using System;
using UnityEngine;

namespace BattleSystem
{
    public class BattleEffect_22 : BattleEffectBase
    {
        private WelteNix.GmObjLayout m_lyt;
        private Action<string> m_animEndCallback;

        public BattleEffect_22()
            : base()
        {
            effectID = EffectID.Effect_22;
            this.m_lyt = null;
            this.m_animEndCallback = null;
        }

        /// <summary>
        /// The callback is called only if set before the animation ends; null means none is called.
        /// </summary>
        public void setAnimEndCallback(Action<string> callback) {
            this.m_animEndCallback = callback;
        }

        public override void init()
        {
            base.init();

            if (this.m_lyt == null)
            {
                WelteNix.GmXMLLayout xml = new WelteNix.GmXMLLayout();
                this.m_lyt = (xml.LoadFile("Layout/Battle/LayoutBattleVirtualMissionEffect", this, 0) as WelteNix.GmObjLayout);
            }

            this.m_lyt.playAnimPlayer("flash", OnAnimEnd );

            GameScene.SceneBattle.AddObject(this.m_lyt);
        }

        public void OnAnimEnd(string name)
        {
            if(this.m_animEndCallback != null) {
                this.m_animEndCallback(name);
            }

            BattleText.BattleTextWindow.animState = BattleText.BattleTextWindow.WINDOW_ANIM_STATE.FIRST_END;
            this.active = false;
        }

        public override void finalize()
        {
            base.finalize();
            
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
                if (this.m_lyt.parent == null)
                {
                    GameScene.SceneBattle.AddObject(this.m_lyt);
                }
                GameScene.SceneBattle.ReleaseObject(this.m_lyt);
            }
        }
    }
}
