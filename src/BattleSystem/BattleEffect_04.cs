namespace BattleSystem
{
	/// <summary>
	/// 光出現【紫】: column light for block attribute 4 (BattleEffectTask.Block_ChainEffectHeight).
	/// </summary>
	public class BattleEffect_04 : BattleEffect_BlockEffect_Base
	{
		public BattleEffect_04(int effectIndex)
			:base(effectIndex, "Effect_04/light_", 4)
		{
			effectID	= EffectID.Effect_04;
		}
	}
}
