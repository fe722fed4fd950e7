namespace BattleSystem
{
	/// <summary>
	/// ハート出現: plays the heart animation where a heart (recovery) block is erased. It shows on a
	/// block as the column lights do, so it shares their base.
	/// </summary>
	public class BattleEffect_00 : BattleEffect_BlockEffect_Base
	{
		public BattleEffect_00(int effectIndex)
			:base(effectIndex, "Effect_00/heart_", 0)
		{
			effectID	= EffectID.Effect_00;
		}
	}
}
