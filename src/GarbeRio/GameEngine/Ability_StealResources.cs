using System.Linq;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// The owner of this Spell / Card with this ability steals all resources from the opposing player.
    /// </summary>
    public class Ability_StealResources : Ability
    {
        //constructor
        public Ability_StealResources(Card owner) : base(owner)
        {
        }

        public Ability_StealResources(Ability_StealResources c) : base(c)
        {
        }

        public override bool ActivatePlayerAbility()
        {

            //If the card is a Spell, it should be removed from owners hand.
            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            Player enemy = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));

            PlayerStats enemyStats = enemy.GetPlayerStats();
            // A null resource count counts as 0, so the two changes below become 0 and nothing
            // moves.
            int resources = enemyStats.resources ?? 0;
            //Give resources to friendly Player
            PlayerEffect resourceUp = Customization.CreateResourceChange(resources);

            //Remove resources from enemy Player
            PlayerEffect resourceDown = Customization.CreateResourceChange(-resources);

            Player friendly = card.Game.PlayerWithID(card.Owner);
            // Both changes use the same amount taken before either is applied, so the owner gains
            // exactly what the opponent loses. With 5 resources, the owner gets +5 and the
            // opponent -5.
            friendly.ApplyPlayerEffect(resourceUp, card);
            enemy.ApplyPlayerEffect(resourceDown, card);

            AfterAbilityActivation();

            // Always returns true, since no step above can stop the activation.
            return true;
        }

        public override object Clone()
        {
            return new Ability_StealResources(this);
        }
    }
}
