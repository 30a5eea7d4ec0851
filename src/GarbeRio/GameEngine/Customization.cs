namespace GarbeRio.GameEngine
{
    /// <summary>
    /// The game's rules, asked by PlayController before and after each play.
    /// </summary>
    public static class Customization
    {
        public enum FIGHT_RESULT { ATTACKER_WINS, DEFENDER_WINS, NOT_OVER, BOTH_DESTROYED }

        static bool Owns(Player.PLAYER_ID playerID, Node node)
        {
            return (int)node.owner == (int)playerID;
        }

        /// <summary>
        /// An empty node that is the player's stronghold or a deployment location the player owns.
        /// </summary>
        public static bool CanDeployToNode(Player.PLAYER_ID playerID, Node node)
        {
            return node.Card == null && Owns(playerID, node)
                && (node.kind == Node.NodeKind.STRONGHOLD || node.kind == Node.NodeKind.DEPLOYMENT_LOCATION);
        }

        /// <summary>
        /// Can the player pay the creature's cost; pays it unless only checking.
        /// </summary>
        public static bool PlayerDeploysCreature(Game game, Player.PLAYER_ID playerID, Creature critter, bool checkOnly)
        {
            Player player = game.PlayerWithID(playerID);
            if (player.GetPlayerStats().resources < critter.ResourceCost)
                return false;
            if (!checkOnly)
                player.ApplyPlayerEffect(CreateResourceChange(-critter.ResourceCost), critter);
            return true;
        }

        public static Node.NodeOwner NodeOwner(Node node)
        {
            return node.owner;
        }

        public static void CreatureDeployedToNode(Creature critter, Node node)
        {
            node.owner = (Node.NodeOwner)critter.Owner;
        }

        public static bool IsPermanentDeploymentLocation(Node node)
        {
            return node.kind == Node.NodeKind.STRONGHOLD;
        }

        public static void ExhaustCreature(Creature critter)
        {
            critter.exhausted = true;
        }

        /// <summary>
        /// A ready creature on the board may enter a neighbouring node that is not a mountain.
        /// </summary>
        public static bool CanEnterNode(Creature critter, Node node)
        {
            if (critter.exhausted || critter.HostNode == null || node.kind == Node.NodeKind.MOUNTAIN)
                return false;
            var from = node.Grid.GetIndexFromReference(critter.HostNode);
            var to = node.Grid.GetIndexFromReference(node);
            return System.Math.Abs(from.Key - to.Key) + System.Math.Abs(from.Value - to.Value) == 1;
        }

        /// <summary>
        /// Both creatures deal their strength as damage at once.
        /// </summary>
        public static FIGHT_RESULT ResolveFight(Creature defender, Creature attacker)
        {
            int? attackerStrength = attacker.stats.strength;
            attacker.ApplyAbilityEffectAdditive(new CreatureStats { damageTaken = defender.stats.strength });
            defender.ApplyAbilityEffectAdditive(new CreatureStats { damageTaken = attackerStrength });

            if (attacker.HasFatalDamage && defender.HasFatalDamage)
                return FIGHT_RESULT.BOTH_DESTROYED;
            if (defender.HasFatalDamage)
                return FIGHT_RESULT.ATTACKER_WINS;
            if (attacker.HasFatalDamage)
                return FIGHT_RESULT.DEFENDER_WINS;
            return FIGHT_RESULT.NOT_OVER;
        }

        public static void CreatureFinishedAttack(Creature critter)
        {
            ExhaustCreature(critter);
        }

        /// <summary>
        /// The node becomes the mover's and the creature is exhausted. Entering the opponent's
        /// stronghold wins the game.
        /// </summary>
        public static void CreatureMovedToNode(Game game, Creature critter, Node node)
        {
            if (node.kind == Node.NodeKind.STRONGHOLD && Owns(Game.OpponentOfPlayerID(critter.Owner), node))
                game.GameOver(critter.Owner, Game.VictoryType.STRONGHOLD_CONQUERED);
            node.owner = (Node.NodeOwner)critter.Owner;
            ExhaustCreature(critter);
        }

        /// <summary>
        /// The card has an ability and is a spell in the player's hand or a ready creature on the board.
        /// </summary>
        public static bool CanActivateAbility(Game game, Player.PLAYER_ID playerID, Card card)
        {
            if (card.Ability == null)
                return false;
            if (card is Spell)
                return game.PlayerWithID(playerID).HandCards.cards.Contains(card);
            Creature critter = card as Creature;
            return critter != null && critter.HostNode != null && !critter.exhausted;
        }

        /// <summary>
        /// A creature on the board; one in a stronghold only when the effect allows it.
        /// </summary>
        public static bool ValidateAbilityTarget(Game game, Player.PLAYER_ID playerID, Card card, Creature target)
        {
            if (target.HostNode == null)
                return false;
            return target.HostNode.kind != Node.NodeKind.STRONGHOLD
                || (card.Ability.cEffect != null && card.Ability.cEffect.okIfInStronghold);
        }

        public static bool ValidateAbilityTarget(Game game, Player.PLAYER_ID playerID, Card card, Node target)
        {
            return target.Grid == game.Grid;
        }

        public static PlayerEffect CreateResourceChange(int resources, int domination = 0)
        {
            PlayerEffect change = new PlayerEffect();
            change.effect.resources = resources;
            change.effect.domination = domination;
            return change;
        }
    }
}
