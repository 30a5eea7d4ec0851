/*
 * Gives the target an additive strength bonus that depends on how many cards the ability's owner
 * has on the grid. The effect is rebuilt on every activation before the base Ability applies it.
 */
using UnityEngine;
using System.Collections;

namespace GarbeRio.GameEngine {
	/// <summary>
	/// Description of Ability_RaidingParty.
	/// </summary>
	public class Ability_RaidingParty : Ability
	{
		public Ability_RaidingParty( Card owner )
			: base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		
		public Ability_RaidingParty( Ability_RaidingParty c)
			: base(c)
		{
		}

		public override bool ActivateCreatureAbility( ArrayList targetObjects )
		{
			CreatureStats eff = new CreatureStats();
			// The bonus is the owner's grid card count minus one: with 4 cards it is +3, and with
			// only 1 card it is 0.
			eff.strength = card.Game.Grid.NumberOfCardsForPlayer(card.Owner) - 1;
			
			// Replaces the constructor's effect on every activation, keeping its stronghold permission.
			cEffect = new CreatureEffect();
			cEffect.type = CreatureEffect.TYPE.ADDITIVE;
			cEffect.okIfInStronghold = true;
			cEffect.effect = eff;
			
			return base.ActivateCreatureAbility(targetObjects);
		}

		public override object Clone()
		{
			return new Ability_RaidingParty(this);
		}
	}
}
