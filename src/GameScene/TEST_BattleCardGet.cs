/*
 * Loops a card-get test animation. OnInit binds the glitter effect to the layout's "flash" object
 * and looks up the card layer and card sprite by name. Each OnUpdate advances the effect and
 * replays "cardget_flash" at the start of a 190-frame cycle. It also resizes and repositions the
 * layer so it covers the card.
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
    class TEST_BattleCardGet : Scene
    {
        /// <summary>
        /// Counts frames in the current cycle. It grows by GmDefine.deltaframe each update and is
        /// set back to exactly 0 at 190, which makes the animation play again.
        /// </summary>
        float			m_frame;

		/// <summary>
		/// Set up once in OnInit against the "flash" layout object, then advanced on every
		/// OnUpdate.
		/// </summary>
		GlitterEffect flash = new GlitterEffect(6,false);

        /// <summary>
        /// Both objects are found by name in OnInit; the as casts leave them null if an object is
        /// missing or has another type.
        /// </summary>
        GmObjLayer m_cardLayer;
        GmObjSprite m_card;


        public TEST_BattleCardGet(string name, int groupID)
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

			flash.buildlyt(layout , "flash");

            setVisibleTitle(false);

            m_cardLayer = layout.FindObject("CardLayer") as GmObjLayer;
            m_card = layout.FindObject("GetCardFrame") as GmObjSprite;
        }

        
        
        public override void OnUpdate()
        {
            base.OnUpdate();
			flash.OnUpdate();

            if (Debug.GetKeyDown(KeyCode.X))
            {
                nextScene = "TEST_BATTLE_CARD_GET";
            }

            // This runs before the increment, so the animation starts on the first update and
            // again right after each reset.
            if(m_frame == 0)
            {
                layout.playAnimPlayer("cardget_flash");
            }



            m_frame += GmDefine.deltaframe;
            if(m_frame >= 190)
            {
                m_frame = 0;
            }

            // Until frame 125 the layer follows the card's scaled size; from 125 until the reset
            // it uses the unscaled size.
            float w = m_card.sizeWidth* m_card.scaleX;
            float h = m_card.sizeHeight* m_card.scaleY;
            if(m_frame >= 125)
            {//増速期間が終了
                w = m_card.sizeWidth;
                h = m_card.sizeHeight;
            }
            // Subtracts half the size from the card position. For example, width 200 at scaleX 1.5
            // gives w 300, so posX becomes the card's posX minus 150 plus offsetPosX.
            m_cardLayer.posX = m_card.posX - w / 2 + m_card.offsetPosX;
            m_cardLayer.posY = m_card.posY - h / 2 + m_card.offsetPosY;
            m_cardLayer.sizeWidth = w;
            m_cardLayer.sizeHeight = h;
            m_cardLayer.UpdateForce();

        }
    }
}
