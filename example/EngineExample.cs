/*
 * Builds a small game from the Board rows and two lists of hand cards, then plays a fixed sequence
 * of moves through one PlayController and prints each step. NewGame turns each board character
 * into a node kind and owner, makes both players with their decks, draws their hands and grants
 * resources. InHand finds a card by its class in a hand, Run drives the plays, and Show prints
 * each outcome with the board and each player's counters. Every play shares one Game, so each one
 * is judged against the state the plays before it left.
 */
using System;
using System.Linq;
using GarbeRio.GameEngine;

/// <summary>
/// The rules engine as a library: a small board, two players and a few plays through PlayController.
/// </summary>
public static class EngineExample
{
    /// <summary>
    /// Rows from y = 0. Upper case is P1's, lower case P2's: S stronghold, D deployment location,
    /// R resource location; M mountain, '.' plain.
    /// </summary>
    public static readonly string[] Board = { "SDR", "..M", "drs" };

    /// <summary>
    /// Each player draws the given cards, has three Militia left in its deck and 5 resources.
    /// P1's cards have the ids 1, 2, ..., P2's 101, 102, ...
    /// </summary>
    public static Game NewGame(int[] p1Hand, int[] p2Hand, Player.PLAYER_ID localPlayer = Player.PLAYER_ID.P1)
    {
        // Width comes from the first row and height from the number of rows, so every row must be
        // as long as the first. For Board this gives a 3 by 3 grid, with Board[y][x] at node (x,
        // y).
        Grid grid = new Grid(Board[0].Length, Board.Length);
        for (int y = 0; y < Board.Length; y++)
            for (int x = 0; x < Board[y].Length; x++)
            {
                char c = Board[y][x];
                // Upper-casing first lets one lookup serve both players: 'd' becomes 'D', at index
                // 1, a deployment location. '.' is at index 4 and any character not in the string
                // gives -1; both fall to the default case, plain.
                grid[x, y].kind = "SDRM.".IndexOf(char.ToUpper(c)) switch
                {
                    0 => Node.NodeKind.STRONGHOLD,
                    1 => Node.NodeKind.DEPLOYMENT_LOCATION,
                    2 => Node.NodeKind.RESOURCE_LOCATION,
                    3 => Node.NodeKind.MOUNTAIN,
                    _ => Node.NodeKind.PLAIN,
                };
                // Case decides the owner, so "SDR" at y = 0 belongs to P1 and "drs" at y = 2 to
                // P2. 'M' and '.' are skipped, so they stay NONE.
                if (char.IsLetter(c) && c != 'M')
                    grid[x, y].owner = char.IsUpper(c) ? Node.NodeOwner.P1 : Node.NodeOwner.P2;
            }

        Player p1 = NewPlayer(Player.PLAYER_ID.P1, p1Hand, 1);
        // Card ids start at 1 for P1 and at 101 for P2, so the two decks share no id while P1 has
        // fewer than 100 cards.
        Player p2 = NewPlayer(Player.PLAYER_ID.P2, p2Hand, 101);
        Game game = new Game(grid, p1, p2, localPlayer);
        foreach (Player p in game.players)
        {
            // The hand array is picked by comparing with p1, so the order of game.players does not
            // matter. One card is drawn per entry, which means two draws for P1 in Run.
            for (int i = 0; i < (p == p1 ? p1Hand : p2Hand).Length; i++)
                p.MoveCardFromDeckToHand();
            // The resources are granted through ApplyPlayerEffect with a resource change and null
            // as its second argument, after the draws.
            p.ApplyPlayerEffect(Customization.CreateResourceChange(5), null);
        }
        return game;
    }

    static Player NewPlayer(Player.PLAYER_ID id, int[] hand, int firstId)
    {
        // Hand classes come first, then three cards of class 1, and ids count up from firstId in
        // that order. For P1 in Run, the classes {2, 102} give the pairs (2, 1), (102, 2), (1, 3),
        // (1, 4) and (1, 5).
        var cards = hand.Concat(new[] { 1, 1, 1 }).Select((cardClass, i) => new Deck.CardInfo(cardClass, firstId + i));
        return new Player(id, cards);
    }

    public static Card InHand(Game game, Player.PLAYER_ID id, int cardClass)
    {
        // First throws InvalidOperationException when no card of that class is in the hand, and
        // Cast throws if an entry is not a Card.
        return game.PlayerWithID(id).HandCards.cards.Cast<Card>().First(c => c.CardClass == cardClass);
    }

    public static void Run()
    {
        // P1 holds classes 2 and 102, the Swordsman and Trephination of the later messages. P2
        // holds one class 1 card, the Militia.
        Game game = NewGame(new[] { 2, 102 }, new[] { 1 });
        PlayController pc = new PlayController(game);
        var P1 = Player.PLAYER_ID.P1;
        var P2 = Player.PLAYER_ID.P2;
        // Both creatures are fetched once, before any play, and the same objects are passed to
        // every later play that uses them.
        Creature swordsman = (Creature)InHand(game, P1, 2);
        Creature militia = (Creature)InHand(game, P2, 1);

        // Each step prints whether PlayController accepted it. A refused step does not stop the
        // run, and the later steps run against whatever state is left.
        Show(game, "P1 deploys the Swordsman on its stronghold", pc.PlayCard(P1, swordsman, game.Grid[0, 0]));
        Show(game, "P1 moves the Swordsman to (0,1)", pc.PlayCard(P1, swordsman, game.Grid[0, 1]));
        Show(game, "P1 ends its turn", pc.EndTurn(P1));
        Show(game, "P2 deploys the Militia on its deployment location (0,2)", pc.PlayCard(P2, militia, game.Grid[0, 2]));
        Show(game, "P2 ends its turn", pc.EndTurn(P2));
        Show(game, "P1's Swordsman attacks the Militia", pc.PlayCard(P1, swordsman, game.Grid[0, 2]));
        // The Trephination card is looked up only at this point, while it is still in P1's hand.
        Show(game, "P1 casts Trephination on the Swordsman", pc.ActivateAbilityWithTargetCreature(P1, InHand(game, P1, 102), swordsman));
        Show(game, "P1 ends its turn", pc.EndTurn(P1));
    }

    static void Show(Game game, string what, bool accepted)
    {
        Console.WriteLine(what + (accepted ? "" : ": refused"));
        // y counts down, so the row y = 0, P1's side, is printed last, at the bottom.
        for (int y = game.Grid.nodes.GetLength(1) - 1; y >= 0; y--)
        {
            string row = "   ";
            for (int x = 0; x < game.Grid.nodes.GetLength(0); x++)
            {
                Node node = game.Grid[x, y];
                Creature c = node.Card;
                // The kind name is cut to five letters, for example STRONGHOLD to STRON and
                // DEPLOYMENT_LOCATION to DEPLO. Every kind name has at least five letters, so
                // Substring never throws. With an owner this gives "STRON P1", which exactly fills
                // the 8 columns of the first field.
                row += string.Format(" [{0,-8}{1,-24}]", node.kind.ToString().Substring(0, 5) + (node.owner == Node.NodeOwner.NONE ? "" : " " + node.owner),
                    c == null ? "" : string.Format(" {0} {1}/{2} dmg {3}{4}", c.Name, c.stats.strength, c.stats.stamina, c.stats.damageTaken, c.exhausted ? " exh" : ""));
            }
            Console.WriteLine(row);
        }
        // GetPlayerStats is called once for each value printed. Hand and graveyard are shown as
        // counts of their card lists.
        foreach (Player p in game.players)
            Console.WriteLine("    {0}: resources {1}, domination {2}, hand {3}, deck {4}, graveyard {5}", p.PlayerID,
                p.GetPlayerStats().resources, p.GetPlayerStats().domination, p.HandCards.cards.Count, p.DeckSize, p.graveyard.cards.Count);
    }
}
