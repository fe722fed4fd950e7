namespace BattleSystem
{
	/// <summary>
	/// 光出現【緑】: column light for block attribute 3 (BattleEffectTask.Block_ChainEffectHeight).
	/// </summary>
	public class BattleEffect_03 : BattleEffect_BlockEffect_Base
	{
		public BattleEffect_03(int effectIndex)
			:base(effectIndex, "Effect_03/light_", 3)
		{
			effectID	= EffectID.Effect_03;
		}
	}
}
