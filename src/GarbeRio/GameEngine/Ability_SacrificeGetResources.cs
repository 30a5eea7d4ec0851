namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Sacrifice a creature. The player gets a resource change of twice the sacrificed card's resource cost.
    /// </summary>
    public class Ability_SacrificeGetResources : Ability
    {

        public Ability_SacrificeGetResources(Card owner) : base(owner)
        {
        }

        public Ability_SacrificeGetResources(Ability_SacrificeGetResources c) : base(c)
        {
        }

        public override bool ActivatePlayerAbility()
        {
            // Sets the effect before calling the base, so the base activation applies it. A card
            // costing 3 gives a change of 6; a cost of 0 gives nothing.
            pEffect = Customization.CreateResourceChange(chosenSacrifice.ResourceCost * 2);
            return base.ActivatePlayerAbility();
        }

        public override object Clone()
        {
            return new Ability_SacrificeGetResources(this);
        }
    }
}
