/*
 * Shows an erase animation tinted by attribute. For an index below 32, load (run by the
 * constructor) prebuilds a hidden texture-animation sprite named by the two-digit index; otherwise
 * init builds one from a shared prefab. init positions the sprite, starts animation 0, tints it
 * and adds it to the scene. update hides the sprite when the animation stops and deactivates on a
 * later update. finalize removes the sprite from the scene, and release unloads it.
 */
using System;
using WelteNix;
using GameScene;

namespace BattleSystem
{
	// 消滅.
	public class BattleEffect_11 : BattleEffectBase
	{
		
		private	GmObjSprite			m_eff;
		// エフェクトインデックス.
		private int					m_effectIndex;
		
		// 属性.
	    public int attribute { get; set; }
		
		/// <summary>
		/// load runs here, so the sprite for a low index exists before init; it is built with the
		/// position values held at construction time, and init moves it later.
		/// </summary>
		public BattleEffect_11(int effectIndex)
		{
			effectID		= EffectID.Effect_11;
			m_effectIndex	= effectIndex;
			m_eff			= null;
			load();
		}
		public override void load()
		{
			GmObjLayout		layout = SceneBattle.getSceneLayout();
			GmObjDraw.LAYER	l = GmObjDraw.LAYER.USER_00;
			if (layout!=null)
			{
				l = layout.layer;
			}
			bool tex = false;
			// Index 5, for example, gives the sprite name "Effect_11/erase_05"; index 32 and above
			// takes the prefab path in init instead.
			if (m_effectIndex < 32)
			{
				tex = true;
			}
			if (tex && m_eff==null)
			{
				m_eff			= new GmObjSprite(	"Effect_11/erase_"+m_effectIndex.ToString("00"),
				                               		null, null,
													0, l, 15,
													posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
													1.0f,true,0f,0f,false,true);
				m_eff.visible 					= false;
				m_eff.setActive(false);
				m_eff.OnUpdate();
			}
		}
		// 初期化.
		public override void init()
		{
			bool tex = false;
			if (m_effectIndex < 32)
			{
				tex = true;
			}
			
			// This branch builds a new sprite on every init for high indices.
			if (!tex)
			{
				GmObjLayout		layout = SceneBattle.getSceneLayout();
				GmObjDraw.LAYER		l = GmObjDraw.LAYER.USER_00;
				if (layout!=null)
				{
					l = layout.layer;
				}
				m_eff			= new GmObjSprite(	"erase",
									"Graphic/Prefab/battle/battle_block_effect", null,
									0, l, 15,
									posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
									1.0f,true,0f,0f,false,false);
				m_eff.visible 					= false;
				m_eff.setActive(false);
				m_eff.OnUpdate();
			}
			
			m_eff.posX						= posX;
			m_eff.posY						= posY;
			m_eff.texAnimPlay(0);
			m_eff.visible 					= true;
			m_eff.setActive(true);
			// Full-brightness tint: each channel is divided by 255 only, so 255 becomes 1.0.
			var funcCol = (Func<float,float>)((col)=>{return col/255.0f;});
			switch(attribute)
			{
			case 1:m_eff.SetColor(funcCol(255),funcCol(178),funcCol(107));break;
			case 2:m_eff.SetColor(funcCol(178),funcCol(243),funcCol(249));break;
			case 3:m_eff.SetColor(funcCol(177),funcCol(253),funcCol(175));break;
			case 4:m_eff.SetColor(funcCol(255),funcCol(240),funcCol(182));break;
			case 5:m_eff.SetColor(funcCol(158),funcCol(126),funcCol(246));break;
			}

			SceneBattle.AddObject(m_eff);
		}
		// 更新.
		public override void update()
		{
			// Shutdown takes two updates: the first hides the sprite once its animation stops, and
			// the next sees it hidden and clears active.
			if (m_eff == null) {return;}
			if (!m_eff.visible) 
			{
				active = false;
			}
			if (!m_eff.isTexAnimPlay)
			{
				m_eff.visible = false;
			}
		}
		// 終了処理.
		public override void finalize()
		{
			if (m_eff!=null){
				m_eff.setActive(false);
				SceneBattle.RemoveObject(m_eff);
			}
		}
		public override void release()
		{
			base.release();
			if (m_eff!=null)
			{
				m_eff.Unload();
			}
			
		}
		
		
	}
}
