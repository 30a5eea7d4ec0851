/*
 * Maps each card class number to a fixed entry and builds new Card objects from it. GetCopyOfCard
 * picks Spell or Creature by whether strength is null, copies name and cost, and attaches a
 * hardcoded ability. The copy has no CardID, Owner or Game; Player.MoveCardFromDeckToHand fills
 * those in.
 */
using System.Collections.Generic;
using Id = GarbeRio.GameEngine.HardcodedAbilities.idHardcodedAbility;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// The card table. A card with a strength is a creature, one without a spell.
    /// </summary>
    public static class CardManager
    {
        /// <summary>
        /// Class 3 becomes Creature(4, 2), which HasFatalDamage once it has taken 6 damage.
        /// </summary>
        static readonly Dictionary<int, (string name, int cost, int? strength, int stamina, Id ability)> cards =
            new Dictionary<int, (string, int, int?, int, Id)>
        {
            { 1, ("Militia", 1, 1, 0, Id.None) },
            { 2, ("Swordsman", 2, 2, 1, Id.None) },
            { 3, ("Giant", 4, 4, 2, Id.None) },
            { 13, ("Shaman Chief", 3, 3, 1, Id.None) },
            { 47, ("Alchemist Master", 3, 2, 2, Id.None) },
            { 62, ("Witch Queen", 3, 3, 0, Id.None) },
            { 65, ("Vril Commander", 3, 4, 0, Id.None) },
            { 101, ("Resources to Power", 0, null, 0, Id.ResourcesToPower) },
            { 102, ("Trephination", 0, null, 0, Id.Trephination) },
            { 103, ("Steal Resources", 0, null, 0, Id.StealResources) },
            { 104, ("Raiding Party", 0, null, 0, Id.RaidingParty) },
            { 105, ("Sacrifice", 0, null, 0, Id.SacrificeGainResources) },
            { 106, ("Return to Owner's Hand", 0, null, 0, Id.ReturnToOwnersHand) },
        };

        /// <summary>
        /// A new copy of the card class, or null for a class not in the table.
        /// </summary>
        public static Card GetCopyOfCard(int cardClass)
        {
            if (!cards.TryGetValue(cardClass, out var entry))
                return null;

            // A null strength, as in class 101, makes a Spell, and that entry's stamina is
            // ignored.
            Card card = entry.strength == null ? new Spell() : new Creature(entry.strength.Value, entry.stamina);
            card.CardClass = cardClass;
            card.Name = entry.name;
            card.ResourceCost = entry.cost;
            // Assigning through the property makes this new copy the ability's card.
            card.Ability = HardcodedAbilities.GetAbilityWithID(entry.ability);
            return card;
        }
    }
}
