/*
 * Maps an id from a fixed list to a new ability instance, each one built with a freshly created
 * Spell as its owner card.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
    public static class HardcodedAbilities
    {
        /// <summary>
        /// The members take the implicit values 0 through 6, so inserting or reordering members
        /// changes the number behind every later id.
        /// </summary>
        public enum idHardcodedAbility
        {
            None,
            ResourcesToPower,
            Trephination,
            StealResources,
            RaidingParty,
            SacrificeGainResources,
            ReturnToOwnersHand
        }
            

        public static Ability GetAbilityWithID(idHardcodedAbility id)
        {
            switch (id)
            {

                case idHardcodedAbility.ResourcesToPower:
                    return new Ability_ResourcesToPower(new Spell());
                case idHardcodedAbility.Trephination:
                    return new Ability_Trephination(new Spell());
                case idHardcodedAbility.StealResources:
                    return new Ability_StealResources(new Spell());
                case idHardcodedAbility.RaidingParty:
                    return new Ability_RaidingParty(new Spell());
                case idHardcodedAbility.SacrificeGainResources:
                    return new Ability_SacrificeGetResources(new Spell());
                case idHardcodedAbility.ReturnToOwnersHand:
                    return new Ability_ReturnToOwnersHand(new Spell());
            }
            // None and any value outside the listed cases fall through to null, so callers must
            // handle a null ability.
            return null;
        }
    }
}
