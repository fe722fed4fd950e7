/*
 * Shakes the battle background layout around its starting position, then puts it back. init
 * records the home position, or ends the effect at once when there is no background layout. update
 * jumps the layout by random offsets until the frame time passes 30.
 */
using UnityEngine;

using WelteNix;

namespace BattleSystem
{
	public class BattleEffect_08_A : BattleEffectBase 
	{
		GmObjLayout m_lytBG;
		
		System.Random m_rnd;
		
		// ホームポジション
		float m_homeBGX;
		float m_homeBGY;
		
		float m_frametime;
		
		public BattleEffect_08_A()
		{
			effectID = EffectID.Effect_08_A;
		}
		
		public override void init()
		{
			m_lytBG = GameScene.SceneBattle.getBGLayout();
			
			if( m_lytBG == null )
			{
				this.active = false;
				return;
			}
			
			m_rnd = new System.Random();
			
			m_homeBGX = m_lytBG.posX;
			m_homeBGY = m_lytBG.posY;
			
			m_frametime = 0;
		}
		
		public override void update()
		{
			if( m_lytBG !=null )
			{
				// Next(30) returns 0 to 29, so each offset runs from -15 to 14.
				float posx = m_homeBGX + m_rnd.Next(30) - 15;
				float posy = m_homeBGY + m_rnd.Next(30) - 15;
				
				m_lytBG.posX = posx;
				m_lytBG.posY = posy;
				
				if( m_frametime > 30 )
				{
					m_lytBG. posX = m_homeBGX;
					m_lytBG. posY = m_homeBGY;
					this.active = false;
					return;
				}
			}
			
			m_frametime += GmDefine.deltaframe;
		}
		
		public override void finalize()
		{
			base.finalize();
		}
	}
}
