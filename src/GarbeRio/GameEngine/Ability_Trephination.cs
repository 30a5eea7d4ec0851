/*
 * Deals 1 damage to a single target creature and adds 2 strength only if the creature survives
 * that damage.
 */
using UnityEngine;
using System.Collections;

namespace GarbeRio.GameEngine 
{
	/// <summary>
	/// Description of Ability_Trephination.
	/// </summary>
	public class Ability_Trephination : Ability
	{
		public Ability_Trephination ( Card owner ) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		
		public Ability_Trephination ( Ability_Trephination c ) : base(c)
		{
		}
		
		public override bool ActivateCreatureAbility( System.Collections.ArrayList targetObjects )
		{
			if (card is Spell)
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			
			// Any target count other than one throws; by this point a spell card has already left
			// its owner's hand.
			if (targetObjects.Count!=1) throw new System.Exception("Ability given too many targets.");
			Creature target = targetObjects[0] as Creature;
			if (target==null || !( target is Creature)) throw new System.Exception("Ability target is of a wrong type.");
			
			CreatureStats eff = new CreatureStats();
			eff.damageTaken = 1;
			target.ApplyAbilityEffectAdditive(eff);
			// CheckData runs between the two effects so that IsDestroyed reflects the new damage;
			// a creature already killed by it gets no strength bonus.
			target.CheckData();
			if (!target.IsDestroyed)
			{
				CreatureStats eff2 = new CreatureStats();
				eff2.strength = 2;
				target.ApplyAbilityEffectAdditive(eff2);
			}

			AfterAbilityActivation();
			
			return true;
		}
		
		public override object Clone()
		{
			return new Ability_Trephination(this);
		}
	}
}
