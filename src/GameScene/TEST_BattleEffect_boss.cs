/*
 * Test scene that loops the "flash_change" layout animation. OnInit sets the frame counter to
 * zero, and each OnUpdate plays the animation when the counter is 0 and wraps it at 210 frames.
 */
using static GameDocument;
using System.Runtime.CompilerServices;
using UnityEngine;
using Common;
using WelteNix;
using Common.Utility;
using GameDoc;
using User;

namespace GameScene
{
    class TEST_BattleEffect_boss : Scene
    {
        float			m_frame;

        public TEST_BattleEffect_boss(string name, int groupID)
            : base(name, groupID)
        {
        }

        public override void OnPreInit()
        {
            base.OnPreInit();
        }

        public override void OnInit()
        {
            base.OnInit();

            m_frame = 0;
            Debug.Log("SceneName " + name);
        }



        public override void OnUpdate()
        {
            base.OnUpdate();

            // Pressing X asks for a change to the scene with this name.
            if (Debug.GetKeyDown(KeyCode.X))
            {
                nextScene = "TEST_BATTLE_EFFECT_BOSS";
            }

            // This is checked before adding deltaframe, so playback starts on the first update and
            // again after each reset to exactly 0.
            if (m_frame == 0)
            {
                layout.playAnimPlayer("flash_change");
            }

            m_frame += GmDefine.deltaframe;
            if (m_frame >= 210)
            {
                m_frame = 0;
            }
        }
    }
}
