/*
 * Holds the board as a 2D array of nodes addressed as (x, y). Each node keeps a reference to its
 * grid and holds at most one creature. The grid counts a player's creatures and passes triggers on
 * to every creature on the board.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// The game board: nodes by (x, y), all plain and unowned until set.
    /// </summary>
    public class Grid
    {
        public Node[,] nodes;

        public Grid(int width, int height)
        {
            // The first index x runs over the width and the second, y, over the height, so
            // GetLength(0) is the width.
            nodes = new Node[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    nodes[x, y] = new Node(this);
        }

        public Node this[int x, int y]
        {
            get { return nodes[x, y]; }
        }

        /// <summary>
        /// Compares references, scanning x first and then y, and throws ArgumentException for a
        /// node from another grid.
        /// </summary>
        public KeyValuePair<int, int> GetIndexFromReference(Node node)
        {
            for (int x = 0; x < nodes.GetLength(0); x++)
                for (int y = 0; y < nodes.GetLength(1); y++)
                    if (nodes[x, y] == node)
                        return new KeyValuePair<int, int>(x, y);
            throw new System.ArgumentException("Node is not on this grid.");
        }

        /// <summary>
        /// Counts only creatures that stand on nodes; cards in hand, deck or graveyard are not
        /// counted.
        /// </summary>
        public int NumberOfCardsForPlayer(Player.PLAYER_ID id)
        {
            int count = 0;
            foreach (Node node in nodes)
                if (node.Card != null && node.Card.Owner == id)
                    count++;
            return count;
        }

        /// <summary>
        /// Nodes without a creature are skipped. The order is the array's, with y changing fastest
        /// within each x.
        /// </summary>
        public void RelayTriggerToAllCards(GameConstants.Trigger trigger)
        {
            foreach (Node node in nodes)
                if (node.Card != null)
                    node.Card.Trigger(trigger);
        }
    }

    public class Node
    {
        /// <summary>
        /// P1 and P2 have the numbers of Player.PLAYER_ID's members.
        /// </summary>
        public enum NodeOwner { P1, P2, NONE }
        public enum NodeKind { PLAIN, MOUNTAIN, STRONGHOLD, DEPLOYMENT_LOCATION, RESOURCE_LOCATION }

        /// <summary>
        /// The creature on this node, or null when the node is empty.
        /// </summary>
        public Creature Card;
        public Grid Grid;
        public NodeOwner owner = NodeOwner.NONE;
        public NodeKind kind = NodeKind.PLAIN;

        public Node(Grid grid)
        {
            Grid = grid;
        }
    }
}
