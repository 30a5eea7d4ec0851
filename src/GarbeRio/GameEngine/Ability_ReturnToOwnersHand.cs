/*
 * Sends each target creature back to its original owner: the creature is removed from play, a
 * fresh card with the same class and id goes into that player's deck, and one card is drawn for
 * them.
 */
using UnityEngine;
using System.Collections;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Description of Ability_ReturnToOwnersHand.
	/// </summary>
	public class Ability_ReturnToOwnersHand : Ability
	{
		public Ability_ReturnToOwnersHand( Card owner )
			: base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		
		public Ability_ReturnToOwnersHand( Ability_ReturnToOwnersHand c)
			: base(c)
		{
		}
		
		public override bool ActivateCreatureAbility( System.Collections.ArrayList targetObjects )
		{
			if (card is Spell)
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			
			// The foreach casts each element to Creature, so a non-Creature target throws; an
			// empty list still removes the spell from hand and returns true.
			foreach(Creature target in targetObjects)
			{
				Player targetPlayer =  card.Game.PlayerWithID( target.OriginalOwner );
				target.Removed();
				
				targetPlayer.AddCardToDeck(new Deck.CardInfo(target.CardClass,target.CardID));
				// The draw goes through the game's PlayController, so a RemotePlayController there
				// applies its own deck-size and local-player rules.
				card.Game.PlayController.DrawCards(targetPlayer.PlayerID,1);
				
			}
			
			AfterAbilityActivation();
			return true;
		}

		public override object Clone()
		{
			return new Ability_ReturnToOwnersHand(this);
		}
	}
}
