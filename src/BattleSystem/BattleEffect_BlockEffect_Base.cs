using WelteNix;
using GameScene;

namespace BattleSystem
{
	/// <summary>
	/// An animation shown on a block: the heart (Effect_00) and the lights over an erased chain
	/// (Effect_01..05, one per block attribute). When a light ends, the cards of its attribute
	/// flash and take the attack their chain stacked. Each subclass names its scene sprites; each
	/// pool index binds its own one, loaded in load().
	/// </summary>
	public class BattleEffect_BlockEffect_Base : BattleEffectBase
	{
		private	GmObjSprite			m_eff;
		// エフェクトインデックス.
		private int					m_effectIndex;
		// シーン上のスプライト名 (インデックスの前まで)
		private string				m_resName;
		// 光の属性 (1..5)。ハートは 0
		private int					m_attr;

		// 消えた縦列 (縦消しでなければ -1)
		public int column { get; set; }

		protected BattleEffect_BlockEffect_Base(int effectIndex, string resName, int attr)
		{
			m_effectIndex	= effectIndex;
			m_resName		= resName;
			m_attr			= attr;
			m_eff			= null;
			column			= -1;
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
			m_eff			= new GmObjSprite(	m_resName+m_effectIndex.ToString("00"),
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
				_flashCards();
			}
			if (!m_eff.isTexAnimPlay)
			{
				m_eff.visible = false;
			}
		}
		// 光が消えたら、同じ属性のカードが光り、積まれた攻撃力を受け取る (BattleEffect_07)
		private void _flashCards()
		{
			for (int column = 0; m_attr > 0 && column < BattleUITask.getMaxColumn(); column++)
			{
				PlayerCard card = BattleUITask.FindCard_by_column(column);
				if (card != null && card.attribute == m_attr)
				{
					BattleEffectTask.DeckCard_WhiteFlash(card.posX, card.posY, card.cardid_serial);
				}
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
