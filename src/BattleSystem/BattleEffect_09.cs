/*
 * Moves the damage popped from the stack of the card found by silial into that card's attack
 * damage, with no sprite or sound.
 */
using UnityEngine;

using WelteNix;

namespace BattleSystem
{
	public class BattleEffect_09 : BattleEffectBase 
	{
		public int		silial	{ set; get; }
		public BattleEffect_09()
		{
			effectID = EffectID.Effect_09;
		}
		public override void init()
		{
			int index	= GameDocument.Doc.BatData_findCardIndex_by_serial( silial );
			int damage	= GameDocument.Doc.BatData_popCardAttackDamageStack(index);
			GameDocument.Doc.BatData_addCardAttackDamage( index, damage );
		}
	}
}
