/*
 * Flashes a half-transparent white square over a card and applies that card's pending attack
 * damage. init builds the sprite through load, puts it in the battle scene, then moves the damage
 * popped from the stack of the card matching serial into its attack damage. update fades the flash
 * until it ends, and finalize and release take the sprite down.
 */
using UnityEngine;

namespace BattleSystem
{
	public class BattleEffect_07 : BattleEffectBase 
	{
		WelteNix.GmObjSprite	m_white;
		
		public int		serial	{ set; get; }
		public BattleEffect_07()
		{
			effectID = EffectID.Effect_07;
		}
		
		public override void load()
		{
			base.load();
			
			// The sprite is built only on the first load, so a later init reuses it.
			if(m_white == null)
				m_white	= new WelteNix.GmObjSprite( "CardIconFlash"
													,"SystemGraphic/white"
													,null
													,0
													,WelteNix.GmObjDraw.LAYER.USER_02
													,30
													,posX,posY	// 画面左上を基準とした座標
													,0
													,0
													);
		}

		
		public override void init()
		{
			load();
			
			m_white.posX		= posX;
			m_white.posY		= posY;
			m_white.sizeWidth	= 95;
			m_white.sizeHeight	= 95;
			m_white.alpha		= 0.5f;
			
	        m_white.setActive( true );
			
			GameScene.SceneBattle.AddObject(m_white);
			
			Debug.LogWarning("init : "+serial);
			int index	= GameDocument.Doc.BatData_findCardIndex_by_serial( serial );
			int damage	= GameDocument.Doc.BatData_popCardAttackDamageStack(index);
			GameDocument.Doc.BatData_addCardAttackDamage( index, damage );
			
			// 攻撃力上昇
			BattleEffectTask.PlaySE(BattleEffectTask.SEID.atack_power_up);
		}
		
		public override void update()
		{
			// Starting from 0.5, seven calls leave 0.01 and the eighth reaches -0.06, so the
			// effect ends on the eighth update.
			m_white.alpha	-= 0.07f;
			
			if(m_white.alpha < 0.0f) {
				active	= false;
			}
		}
		
		public override void finalize()
		{
			// GmObjを非アクティブにする
			m_white.setActive( false );
			// 描画リストから削除
			GameScene.SceneBattle.RemoveObject(m_white);
		}
		
		public override void release()
		{
			base.release();
			
			// GmObjを破棄する
			if( m_white != null )
				m_white.Release();
		}
	}
}
