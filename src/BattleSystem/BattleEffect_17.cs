/*
 * Shows a card-get animation. A layout supplies animated template sprites for a card and its
 * frame, and update copies their position, horizontal scale, alpha and rotation onto sprites built
 * from the chosen card's assets. init loads the layout once, creates the card sprites, adds the
 * layout to the battle scene and starts "cardget_flash", whose end callback deactivates the effect
 * and its sprites. finalize releases the card sprites and detaches the layout, and release
 * re-attaches a detached layout. update needs init to have run, since it reads the animation
 * player and the template sprites.
 */
using UnityEngine;

namespace BattleSystem
{
	public class BattleEffect_17 : BattleEffectBase
	{
        public int	cardid	{ get; set; }
		public int	attribute	{ get; set; }
		WelteNix.GmObjLayout	m_lyt;
		WelteNix.GmObjLayer		m_cardLayer;
		WelteNix.GmObjSprite	m_orgCardf;
		WelteNix.GmObjSprite	m_orgCard;
		WelteNix.GmObjSprite	m_dstCard;
		WelteNix.GmObjSprite	m_dstCardF;

        private float width { get; set; }
        private float height { get; set; }
        
		private Animation.GmObjAnimPlayer	m_animPlayer	= null;
		
		public BattleEffect_17() : base()
		{
			effectID	= EffectID.Effect_17;
			m_lyt		= null;
			m_dstCard	= null;
			m_dstCardF	= null;
			m_animPlayer	= null;

			cardid = 0;
			attribute = 0;

            width = 00.0f;
            height = 00.0f;
		}
		void EffectActive(WelteNix.GmObject obj)
		{
			WelteNix.GmObjSprite	sp	= obj as WelteNix.GmObjSprite;

			if (sp != null) {
				sp.setActive(true);
			}
		}
		void EffectInactive(WelteNix.GmObject obj)
		{
			WelteNix.GmObjSprite	sp	= obj as WelteNix.GmObjSprite;

			if (sp != null) {
				sp.setActive(false);
			}
		}
		
		public override void init() {
			// The layout and its template sprites load once and are reused on later init calls.
			// The templates are hidden because only their animated values are used.
			if(m_lyt == null){
				WelteNix.GmXMLLayout	xml	= new WelteNix.GmXMLLayout();
				m_lyt	= (xml.LoadFile("Layout/Battle/LayoutBattleCardGetAnim",this, 0) as WelteNix.GmObjLayout);

                m_cardLayer = m_lyt.FindObject("CardLayer") as WelteNix.GmObjLayer;
                m_orgCardf  = m_lyt.FindObject("GetCardFrame") as WelteNix.GmObjSprite;
				m_orgCard   = m_lyt.FindObject("GetCard") as WelteNix.GmObjSprite;

                m_orgCard.visible = false;
                m_orgCardf.visible = false;
            }

			Debug.LogWarning("Effect17 Initialize");

			string	path1 = string.Empty;
            string  path2 = string.Empty;
			string	path3 = string.Empty;

			DeckLayout.LayoutDeckCard.getCardAssetPath(cardid, out path1, out path2, out path3);

            // New card sprites are made on every init; finalize releases them from the layout.
            m_dstCard	= new WelteNix.GmObjSprite("dstCard" ,path1 ,path2 ,0 ,m_lyt.layer, 10 ,0.0f ,0.0f ,0.0f ,0.0f);
            m_dstCardF	= new WelteNix.GmObjSprite("dstCardF",path3 ,null ,0 ,m_lyt.layer, 11 ,0.0f ,0.0f ,0.0f ,0.0f);

            // This padding is added to the frame size when sizing the card layer, and it replaces
            // the constructor's zeros before any update runs.
            width       = 400.0f;
            height      = 240.0f;


            m_lyt.AddObject(m_dstCard);
            m_lyt.AddObject(m_dstCardF);

            m_lyt.SetLayerChildAll(WelteNix.GmObjDraw.LAYER.USER_04);
            m_cardLayer.layer = WelteNix.GmObjDraw.LAYER.USER_04;

            GameScene.SceneBattle.AddObject(m_lyt);

            m_animPlayer = m_lyt.playAnimPlayer("cardget_flash",OnAnimEnd,1.5f);

			m_lyt.ActionChildAll(0,EffectActive);
		}
		
		public override void update()
		{
            // These locals shadow the padding properties, which are read through this. For
            // example, a frame 200 wide at scaleX 1.5 with padding 400 gives (200+400)*1.5 = 900,
            // and the layer is placed 450 left of the frame so it stays centred on it.
            float width     = (m_orgCardf.sizeWidth  + this.width ) * m_orgCardf.scaleX;
            float height    = (m_orgCardf.sizeHeight + this.height) * m_orgCardf.scaleY;

			m_dstCard.posX      = m_orgCard.posX			+ m_orgCard.offsetPosX;
			m_dstCard.posY      = m_orgCard.posY			+ m_orgCard.offsetPosY;
			m_dstCard.scaleX    = m_orgCard.scaleX;
            m_dstCard.alpha     = m_orgCard.alpha;
			m_dstCard.rot_z     = m_orgCard.rot_z;

            m_dstCardF.posX     = m_orgCardf.posX		        + m_orgCardf.offsetPosX;
            m_dstCardF.posY     = m_orgCardf.posY		        + m_orgCardf.offsetPosY;
            m_dstCardF.scaleX   = m_orgCardf.scaleX;
            m_dstCardF.alpha    = m_orgCardf.alpha;
            m_dstCardF.rot_z    = m_orgCardf.rot_z;

            //pos調整
            m_cardLayer.posX    = m_orgCardf.posX - width  / 2.0f + m_orgCardf.offsetPosX;
            m_cardLayer.posY    = m_orgCardf.posY - height / 2.0f + m_orgCardf.offsetPosY;
            m_cardLayer.sizeWidth   = width;
            m_cardLayer.sizeHeight  = height;
            m_cardLayer.UpdateForce();

            // From animation frame time 120 onward the padding becomes 350 by 350. The layer size
            // above was already computed, so the change shows from the next update.
            if (m_animPlayer.frametime >= 120.0f)
            {
                this.width = 350.0f;
                this.height = 350.0f;
            }
		}
		
		public override void finalize()
		{
			Debug.LogWarning("Effect17 Finalize");
			base.finalize();
			
			if( m_lyt != null ) {
				m_lyt.ReleaseObject(m_dstCard);
                m_lyt.ReleaseObject(m_dstCardF);

                if ( m_lyt.parent != null ) {
					GameScene.SceneBattle.RemoveObject(m_lyt);
					m_lyt.parent = null;
				}
			}
		}
		
		public override void release()
		{
			base.release();
			
			// Re-adds the layout to the scene only if finalize had detached it.
			if( m_lyt != null && m_lyt.parent == null ) {
				GameScene.SceneBattle.AddObject(m_lyt);
			}
		}

        public void OnAnimEnd(string name)
        {
            this.active = false;
            m_lyt.ActionChildAll(0,EffectInactive);
        }
	}
}
