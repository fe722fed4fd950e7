/*
 * Shows a white rectangle over the HP gauge at half alpha and fades it out. The sprite is built
 * once in load and reused: init places, sizes and adds it to the battle scene, update fades it,
 * finalize detaches it, and release destroys it so the next load builds a new one.
 */
using WelteNix;
using GameScene;

namespace BattleSystem
{
	/// <summary>
	/// 白フラッシュ(HP): a white flash the size of the player's HP gauge that fades out from half
	/// alpha.
	/// </summary>
	public class BattleEffect_06 : BattleEffectBase
	{
		GmObjSprite	m_white;

		public BattleEffect_06()
		{
			effectID = EffectID.Effect_06;
		}

		public override void load()
		{
			base.load();

			// 一度だけ生成して使い回す
			if(m_white == null)
				m_white	= new GmObjSprite( "HPGaugeFlash"
										,"SystemGraphic/white"
										,null
										,0
										,GmObjDraw.LAYER.USER_02
										,30
										,posX,posY	// 画面左上を基準とした座標
										,0
										,0
										,GmObjDraw.ANCHOR.TOP_LEFT
										,1.0f
										,true
										,0
										,0
										,false
										,false
										);
		}

		public override void init()
		{
			load();

			m_white.posX		= posX;
			m_white.posY		= posY;
			// HPゲージの大きさ
			m_white.sizeWidth	= BattleUITask.getHPGaugeWidth();
			m_white.sizeHeight	= BattleUITask.getHPGaugeHeight();
			m_white.alpha		= 0.5f;

			m_white.setActive( true );

			SceneBattle.AddObject(m_white);
		}

		public override void update()
		{
			// Starting at 0.5 and losing 0.07 each update, alpha is 0.01 after seven updates and
			// -0.06 after the eighth, which ends the effect.
			m_white.alpha	-= 0.07f;

			if(m_white.alpha < 0.0f) {
				active	= false;
			}
		}

		public override void finalize()
		{
			if( m_white != null ) {
				// GmObjを非アクティブにする
				m_white.setActive( false );
				// 描画リストから削除
				SceneBattle.RemoveObject(m_white);
			}
		}

		public override void release()
		{
			base.release();

			// GmObjを破棄する
			if( m_white != null ) {
				m_white.Release();
				m_white = null;
			}
		}
	}
}
