namespace GarbeRio.GameEngine
{
    /// <summary>
    /// One game between two players on a grid. P1 has the first turn.
    /// </summary>
    public class Game
    {
        public enum VictoryType { FORFEIT, STRONGHOLD_CONQUERED, DOMINATION }

        /// <summary>
        /// Domination points that win the game.
        /// </summary>
        public const int DominationToWin = 60;

        public Player[] players;
        public Grid Grid;
        public Player.PLAYER_ID PlayerIDWithTurn = Player.PLAYER_ID.P1;
        public Player.PLAYER_ID LocalPlayerID;
        public Creature PreviousUnitDeployed;
        public Player.PLAYER_ID? Winner;
        public VictoryType? Victory;

        public Game(Grid grid, Player p1, Player p2, Player.PLAYER_ID localPlayerID)
        {
            Grid = grid;
            players = new Player[] { p1, p2 };
            p1.game = this;
            p2.game = this;
            LocalPlayerID = localPlayerID;
        }

        public Player LocalPlayer
        {
            get { return PlayerWithID(LocalPlayerID); }
        }

        public PlayController PlayController
        {
            get { return PlayController.Instance; }
        }

        public Player PlayerWithID(Player.PLAYER_ID id)
        {
            return players[(int)id];
        }

        public static Player.PLAYER_ID OpponentOfPlayerID(Player.PLAYER_ID id)
        {
            return id == Player.PLAYER_ID.P1 ? Player.PLAYER_ID.P2 : Player.PLAYER_ID.P1;
        }

        /// <summary>
        /// The turn passes. The player whose turn starts readies its creatures, gains a domination
        /// point for each tile it owns and a resource for each resource location, and draws a card.
        /// </summary>
        public void ChangeTurn()
        {
            PlayerIDWithTurn = OpponentOfPlayerID(PlayerIDWithTurn);
            Player player = PlayerWithID(PlayerIDWithTurn);
            int tiles = 0, resources = 0;

            foreach (Node node in Grid.nodes)
            {
                if (node.Card != null && node.Card.Owner == PlayerIDWithTurn)
                    node.Card.exhausted = false;
                if ((int)node.owner != (int)PlayerIDWithTurn)
                    continue;
                tiles++;
                if (node.kind == Node.NodeKind.RESOURCE_LOCATION)
                    resources++;
            }

            player.ApplyPlayerEffect(Customization.CreateResourceChange(resources, tiles), null);
            if (player.GetPlayerStats().domination >= DominationToWin)
                GameOver(PlayerIDWithTurn, VictoryType.DOMINATION);
            PlayController.DrawCards(PlayerIDWithTurn, 1);
        }

        public void GameOver(Player.PLAYER_ID winner, VictoryType victoryType)
        {
            Winner = winner;
            Victory = victoryType;
        }
    }
}
