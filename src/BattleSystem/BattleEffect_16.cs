/*
 * Adds the recover value to the battle data in init and deactivates at once, so the effect never
 * does any work per frame.
 */
using WelteNix;
using GameScene;

namespace BattleSystem
{
	/// <summary>
	/// 回復エフェクト.
	/// </summary>
	public class BattleEffect_16 : BattleEffectBase
	{
		public BattleEffect_16()
			:base()
		{
			effectID	= EffectID.Effect_16;
		}
	    // 回復値.
	    public int		recover { get; set; }
		
		// 初期化.
		public override void init()
		{
			GameDocument.Doc.BatData_addRecover(recover);
			active = false;
		}
		// 終了処理.
		public override void finalize()
		{
			base.finalize();
		}
		
	}
}
