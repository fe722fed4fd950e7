namespace BattleSystem
{
	/// <summary>
	/// 光出現【オレンジ】: column light for block attribute 2 (BattleEffectTask.Block_ChainEffectHeight).
	/// </summary>
	public class BattleEffect_02 : BattleEffect_BlockEffect_Base
	{
		public BattleEffect_02(int effectIndex)
			:base(effectIndex, "Effect_02/light_", 2)
		{
			effectID	= EffectID.Effect_02;
		}
	}
}
