/*
 * Converts all of the owning player's resources into strength on one target creature and then
 * spends those resources through a negative resource change.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine {

	/// <summary>
	/// Description of Ability_ResourcesToPower.
	/// </summary>
	public class Ability_ResourcesToPower : Ability
	{
		public Ability_ResourcesToPower ( Card owner )
			: base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		
		public Ability_ResourcesToPower ( Ability_ResourcesToPower c)
			: base(c)
		{
		}

		public override bool ActivateCreatureAbility( System.Collections.ArrayList targetObjects )
		{
			// A spell leaves its owner's hand before the target checks run, so an exception thrown
			// below comes after that removal.
			if (card is Spell)
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);

			Player player = card.Game.PlayerWithID(card.Owner);
			PlayerStats stats = player.GetPlayerStats();

			// Any target count other than exactly one throws, and because of the as-cast a
			// non-Creature target fails the null check.
			if (targetObjects.Count!=1) throw new System.Exception("Ability given too many targets.");
			Creature target = targetObjects[0] as Creature;
			if (target==null || !( target is Creature)) throw new System.Exception("Ability target is of a wrong type.");

			CreatureStats eff = new CreatureStats();
			eff.strength = stats.resources;
			target.ApplyAbilityEffectAdditive(eff);

			// Negates the resource count to spend all of it: with 5 resources the target gains 5
			// strength and the change is -5, while a null count gives a change of 0.
			player.ApplyPlayerEffect(Customization.CreateResourceChange(-stats.resources??0,0),card,false);
			AfterAbilityActivation();
			
			return true;
		}
		
		public override object Clone()
		{
			return new Ability_ResourcesToPower(this);
		}
	}
}
