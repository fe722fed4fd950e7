using WelteNix;

namespace BattleSystem
{
	/// <summary>
	/// Base of the pooled battle effects. BattleEffectTask creates each effect once, calls setup
	/// when it takes one from the pool, then update_base every frame until active is false, then
	/// finalize; release frees the resources at the end of the battle.
	/// </summary>
	public class BattleEffectBase
	{
		// load したまま release されていないエフェクトの数 (終了時のリークログ用)
		private static int	s_resourceCount = 0;

		private bool		m_isLoaded;
		private bool		m_isInit;

		// プールの検索キー
		public EffectID	effectID	{ get; protected set; }
		public bool		active		{ get; set; }
		// 表示位置
		public float	posX		{ get; set; }
		public float	posY		{ get; set; }
		// 開始までの待ちフレーム数 (負の値なら即開始)
		public float	latency		{ get; set; }

		protected BattleEffectBase()
		{
			active		= false;
			latency		= -1.0f;
			m_isLoaded	= false;
			m_isInit	= false;
		}

		// リソースの読み込み
		public virtual void load()
		{
			if (!m_isLoaded) {
				m_isLoaded = true;
				s_resourceCount++;
			}
		}

		// 待ち時間の後に一度だけ呼ばれる
		public virtual void init()
		{
		}

		// 毎フレームの更新
		public virtual void update()
		{
		}

		// 再生終了時 (プールに戻る前)
		public virtual void finalize()
		{
		}

		// リソースの解放
		public virtual void release()
		{
			if (m_isLoaded) {
				m_isLoaded = false;
				s_resourceCount--;
			}
		}

		/// <summary>
		/// Makes a pooled effect ready to run again: active, not started, no start delay.
		/// </summary>
		public void setup()
		{
			active		= true;
			latency		= -1.0f;
			m_isInit	= false;
		}

		/// <summary>
		/// While latency is 0 or more it counts down by GmDefine.deltaframe and nothing runs
		/// (as in GmObjAnimDefault); then init runs once, and update runs every frame while active.
		/// </summary>
		public void update_base()
		{
			if (latency >= 0) {
				latency -= GmDefine.deltaframe;
				return;
			}
			if (!m_isInit) {
				m_isInit = true;
				init();
			}
			if (active) {
				update();
			}
		}

		public static int getResourceCount()
		{
			return s_resourceCount;
		}
	}
}
