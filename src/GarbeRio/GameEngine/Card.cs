namespace GarbeRio.GameEngine
{
    /// <summary>
    /// One copy of a card: CardID names the copy, CardClass its kind in CardManager's table.
    /// </summary>
    public class Card
    {
        public int CardID;
        public int CardClass;
        public string Name;
        public int ResourceCost;
        public Player.PLAYER_ID Owner;
        public Game Game;
        Ability ability;

        /// <summary>
        /// A card that gets an ability becomes the ability's card.
        /// </summary>
        public Ability Ability
        {
            get { return ability; }
            set
            {
                ability = value;
                if (value != null)
                    value.card = this;
            }
        }

        /// <summary>
        /// Activates the ability when it is set to react to this trigger.
        /// </summary>
        public void Trigger(GameConstants.Trigger trigger)
        {
            if (ability != null && ability.trigger == trigger && PrepareForAbilityActivation())
                ability.Activate();
        }

        public bool PrepareForAbilityActivation()
        {
            return ability != null;
        }
    }

    public class Spell : Card
    {
    }

    public class Creature : Card
    {
        public CreatureStats stats = new CreatureStats { strength = 0, stamina = 0, damageTaken = 0 };
        public bool exhausted = false;
        public Player.PLAYER_ID OriginalOwner;
        Node hostNode;

        public Creature(int strength, int stamina)
        {
            stats.strength = strength;
            stats.stamina = stamina;
        }

        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Setting it empties the old node and occupies the new one; null takes it off the board.
        /// </summary>
        public Node HostNode
        {
            get { return hostNode; }
            set
            {
                if (hostNode != null)
                    hostNode.Card = null;
                hostNode = value;
                if (value != null)
                    value.Card = this;
            }
        }

        /// <summary>
        /// Damage has reached strength plus stamina.
        /// </summary>
        public bool HasFatalDamage
        {
            get { return stats.damageTaken >= stats.strength + stats.stamina; }
        }

        /// <summary>
        /// A creature with fatal damage is destroyed: it leaves the board for its owner's graveyard.
        /// </summary>
        public void CheckData()
        {
            if (IsDestroyed || !HasFatalDamage)
                return;
            IsDestroyed = true;
            Removed();
            Game.PlayerWithID(Owner).AddToGraveyard(this);
        }

        public void Removed()
        {
            HostNode = null;
        }

        /// <summary>
        /// Adds each field of the given stats that is set.
        /// </summary>
        public void ApplyAbilityEffectAdditive(CreatureStats effect)
        {
            stats.strength += effect.strength ?? 0;
            stats.stamina += effect.stamina ?? 0;
            stats.damageTaken += effect.damageTaken ?? 0;
        }
    }
}
