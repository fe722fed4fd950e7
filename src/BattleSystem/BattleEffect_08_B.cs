/*
 * Shakes the battle UI layout with a shake that weakens over time, then returns it home once the
 * frame time passes 60. init records the home position and a starting strength of 60, which update
 * uses to size the random offsets.
 */
using UnityEngine;

using WelteNix;

namespace BattleSystem
{
	public class BattleEffect_08_B : BattleEffectBase 
	{
		GmObjLayout m_lytUI;
		
		// ホームポジション
		float m_homeUIX;
		float m_homeUIY;
		
		int m_shakePower;
		int m_loopcounter;
		
		float m_frametime;
		
		System.Random m_rnd;
		
		public BattleEffect_08_B()
		{
			effectID = EffectID.Effect_08_B;
		}

		public override void init()
		{
			m_lytUI = GameScene.SceneBattle.getUILayout();
			
			m_homeUIX = m_lytUI.posX;
			m_homeUIY = m_lytUI.posY;
			
			m_loopcounter = 0;
			m_shakePower = 60;
			
			m_frametime = 0;
			
			m_rnd = new System.Random();
		}
		
		public override void update()
		{
			if( m_frametime > 60 )
			{
				m_lytUI. posX = m_homeUIX;
				m_lytUI. posY = m_homeUIY;
				this.active = false;
				return;
			}
			
			if( m_lytUI != null )
			{
				// Each offset spans -power/2 to power/2-1; at 60 that is -30 to 29.
				float posx = m_homeUIX + m_rnd.Next(m_shakePower) - m_shakePower/2;
				float posy = m_homeUIY + m_rnd.Next(m_shakePower) - m_shakePower/2;
				
				m_lytUI.posX = posx;
				m_lytUI.posY = posy;
			}
			
			// Strength drops by 3 on every second call and stops at 2, giving 60, 57, 54 and so
			// on.
			if(m_loopcounter %2==0 )
			{
				m_shakePower -= 3;
				if( m_shakePower <= 2 )
				{
					m_shakePower = 2;
				}
			}
			
			m_frametime += GmDefine.deltaframe;
			m_loopcounter++;
		}
	}
}
