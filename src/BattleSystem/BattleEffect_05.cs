namespace BattleSystem
{
	/// <summary>
	/// 光出現【白】: column light for block attribute 5 (BattleEffectTask.Block_ChainEffectHeight).
	/// </summary>
	public class BattleEffect_05 : BattleEffect_BlockEffect_Base
	{
		public BattleEffect_05(int effectIndex)
			:base(effectIndex, "Effect_05/light_", 5)
		{
			effectID	= EffectID.Effect_05;
		}
	}
}
