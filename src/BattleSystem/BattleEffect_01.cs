namespace BattleSystem
{
	/// <summary>
	/// 光出現【青】: column light for block attribute 1 (BattleEffectTask.Block_ChainEffectHeight).
	/// </summary>
	public class BattleEffect_01 : BattleEffect_BlockEffect_Base
	{
		public BattleEffect_01(int effectIndex)
			:base(effectIndex, "Effect_01/light_", 1)
		{
			effectID	= EffectID.Effect_01;
		}
	}
}
