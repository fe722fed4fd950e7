using WelteNix;
using GameScene;

namespace BattleSystem
{
	/// <summary>
	/// ハート出現: plays the heart animation where a heart (recovery) block is erased. Each pool
	/// index binds its own sprite from the scene, loaded once in load().
	/// </summary>
	public class BattleEffect_00 : BattleEffectBase
	{
		private	GmObjSprite			m_eff;
		// エフェクトインデックス.
		private int					m_effectIndex;

		public BattleEffect_00(int effectIndex)
		{
			effectID		= EffectID.Effect_00;
			m_effectIndex	= effectIndex;
			m_eff			= null;
			load();
		}
		public override void load()
		{
			if (m_eff != null)
			{
				return;
			}
			base.load();
			GmObjLayout		layout = SceneBattle.getSceneLayout();
			GmObjDraw.LAYER	l = GmObjDraw.LAYER.USER_00;
			if (layout!=null)
			{
				l = layout.layer;
			}
			m_eff			= new GmObjSprite(	"Effect_00/heart_"+m_effectIndex.ToString("00"),
												null, null,
												0, l, 15,
												posX, posY, 0f, 0f, GmObjDraw.ANCHOR.TEXTURE_OFFSET,
												1.0f,true,0f,0f,false,true);
			m_eff.visible					= false;
			m_eff.setActive(false);
			m_eff.OnUpdate();
		}
		// 初期化.
		public override void init()
		{
			m_eff.posX						= posX;
			m_eff.posY						= posY;
			m_eff.texAnimPlay(0);
			m_eff.visible 					= true;
			m_eff.setActive(true);

			SceneBattle.AddObject(m_eff);
		}
		// 更新.
		public override void update()
		{
			// アニメ終了で非表示にし、次のフレームで終了する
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
				m_eff = null;
			}
		}
	}
}
