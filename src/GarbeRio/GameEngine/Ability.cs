using System.Collections;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// An ability of a card: a player effect when untargeted, a creature effect on its targets.
    /// </summary>
    public abstract class Ability
    {
        public Card card;
        public CreatureEffect cEffect;
        public PlayerEffect pEffect;
        public Creature chosenSacrifice;
        /// <summary>
        /// The trigger that activates the ability by itself; null when it is only played.
        /// </summary>
        public GameConstants.Trigger? trigger;

        public Ability(Card owner)
        {
            card = owner;
        }

        public Ability(Ability c)
        {
            card = c.card;
            cEffect = c.cEffect;
            pEffect = c.pEffect;
            chosenSacrifice = c.chosenSacrifice;
            trigger = c.trigger;
        }

        public abstract object Clone();

        public bool Activate()
        {
            return ActivatePlayerAbility();
        }

        /// <summary>
        /// pEffect goes to the card's owner and the chosen sacrifice leaves the board.
        /// </summary>
        public virtual bool ActivatePlayerAbility()
        {
            if (pEffect != null)
                card.Game.PlayerWithID(card.Owner).ApplyPlayerEffect(pEffect, card);
            if (chosenSacrifice != null)
                chosenSacrifice.Removed();
            AfterAbilityActivation();
            return true;
        }

        /// <summary>
        /// cEffect goes to each target creature.
        /// </summary>
        public virtual bool ActivateCreatureAbility(ArrayList targetObjects)
        {
            foreach (Creature target in targetObjects)
                if (cEffect != null && cEffect.effect != null)
                    target.ApplyAbilityEffectAdditive(cEffect.effect);
            AfterAbilityActivation();
            return true;
        }

        /// <summary>
        /// The creatures on the nodes become the targets of the creature ability.
        /// </summary>
        public virtual bool ActivateNodeAbility(List<Node> targetNodes)
        {
            ArrayList creatures = new ArrayList();
            foreach (Node node in targetNodes)
                if (node.Card != null)
                    creatures.Add(node.Card);
            return ActivateCreatureAbility(creatures);
        }

        /// <summary>
        /// A spell leaves its owner's hand for the graveyard, a creature is exhausted.
        /// </summary>
        public void AfterAbilityActivation()
        {
            Player owner = card.Game.PlayerWithID(card.Owner);
            if (card is Spell)
            {
                owner.RemoveCardFromHand(card);
                owner.AddToGraveyard(card);
            }
            else if (card is Creature)
                Customization.ExhaustCreature(card as Creature);
        }
    }
}
