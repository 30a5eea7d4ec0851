/*
 * Exercises the game rules through PlayController against a fresh Game for every test, covering
 * deploys, attacks, moves, turn ends, forfeits, spell abilities, draws and the controller's static
 * instance. Each test lays out its board with Place, which seats creatures straight from hand
 * without going through the controller, then calls the controller and asserts on grid nodes,
 * hands, graveyards and player stats. Theories pick a case by a string or a card class and branch
 * the setup on it, so each row's setup and expected outcome sit together. With test
 * parallelization off for the assembly, tests touching static state such as
 * PlayController.Instance run one at a time.
 */
using System;
using System.Collections;
using System.Linq;
using GarbeRio.GameEngine;
using Xunit;
using static EngineExample;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;
    /// <summary>
    /// xUnit creates a new RulesTests for every test, so each test starts from its own game and
    /// controller; the first array holds every class the tests take from P1's hand.
    /// </summary>
    readonly Game game = NewGame(new[] { 1, 2, 3, 101, 102, 103, 104, 105, 106 }, new[] { 1, 2, 3 });
    readonly PlayController pc;

    public RulesTests() { pc = new PlayController(game); }

    /// <summary>
    /// Seats a creature taken from the player's hand on node (x, y) without calling the controller;
    /// assigning HostNode is what later asserts on Node.Card rely on to find it there.
    /// </summary>
    Creature Place(Player.PLAYER_ID id, int cardClass, int x, int y)
    {
        Creature c = (Creature)InHand(game, id, cardClass);
        game.PlayerWithID(id).RemoveCardFromHand(c);
        c.HostNode = game.Grid[x, y];
        return c;
    }

    /// <summary>
    /// Deploying a class-2 creature through PlayCard seats it, removes it from hand and leaves P1
    /// with 3 resources; the row at (0,0) expects it ready, the row at (1,0) expects it exhausted.
    /// </summary>
    [Theory]
    [InlineData(0, 0, false)]
    [InlineData(1, 0, true)]
    public void DeployTakesCardFromHandAndPays(int x, int y, bool exhausted)
    {
        Creature c = (Creature)InHand(game, P1, 2);
        Assert.True(pc.PlayCard(P1, c, game.Grid[x, y]));
        Assert.Same(c, game.Grid[x, y].Card);
        Assert.Equal(exhausted, c.exhausted);
        Assert.DoesNotContain(c, game.PlayerWithID(P1).HandCards.cards.Cast<Card>());
        Assert.Equal(3, game.PlayerWithID(P1).GetPlayerStats().resources);
    }

    [Theory]
    [InlineData("turn")]
    [InlineData("card")]
    [InlineData("taken")]
    [InlineData("cost")]
    [InlineData("node")]
    public void DeployIsRefused(string why)
    {
        // Each row breaks one precondition: "turn" has P2 act with P2's card, "card" has P1 deploy
        // P2's card, "taken" fills (0,0) first, "cost" removes 4 resources, and "node" aims at
        // (1,1); every other row deploys P1's own card at (0,0).
        Player.PLAYER_ID who = why == "turn" ? P2 : P1;
        Creature c = (Creature)InHand(game, why == "card" || why == "turn" ? P2 : P1, 2);
        if (why == "taken") Place(P1, 3, 0, 0);
        if (why == "cost") game.PlayerWithID(P1).ApplyPlayerEffect(Customization.CreateResourceChange(-4), null);
        Node node = game.Grid[why == "node" ? 1 : 0, why == "node" ? 1 : 0];
        // A refused deploy leaves no trace: the card gets no host node and stays in its owner's
        // hand.
        Assert.False(pc.DeployCreature(who, c, node));
        Assert.Null(c.HostNode);
        Assert.Contains(c, game.PlayerWithID(c.Owner).HandCards.cards.Cast<Card>());
    }

    /// <summary>
    /// Rows give attacker class, defender class and the outcome: 2 on 1 kills the defender and the
    /// attacker moves in, 1 on 2 kills only the attacker, 3 on 3 leaves both alive with the
    /// attacker staying put, 1 on 1 kills both.
    /// </summary>
    [Theory]
    [InlineData(2, 1, true, false, true)]
    [InlineData(1, 2, false, true, false)]
    [InlineData(3, 3, true, true, false)]
    [InlineData(1, 1, false, false, false)]
    public void AttackEndsByFightResult(int attackerClass, int defenderClass, bool attackerLives, bool defenderLives, bool moved)
    {
        Creature attacker = Place(P1, attackerClass, 0, 1);
        Creature defender = Place(P2, defenderClass, 1, 1);
        // The attacker already sits on (0,1), so PlayCard onto the enemy-held node (1,1) is
        // handled as an attack, not a deploy.
        Assert.True(pc.PlayCard(P1, attacker, game.Grid[1, 1]));
        Assert.Equal(attackerLives, !attacker.IsDestroyed);
        Assert.Equal(defenderLives, !defender.IsDestroyed);
        Assert.Equal(defenderLives, game.Grid[1, 1].Card == defender);
        Assert.Equal(moved, game.Grid[1, 1].Card == attacker);
        // A destroyed attacker ends in P1's graveyard; a surviving one is exhausted whether or not
        // it moved.
        Assert.Equal(!attackerLives, game.PlayerWithID(P1).graveyard.cards.Contains(attacker));
        if (attackerLives) Assert.True(attacker.exhausted);
    }

    [Fact]
    public void MoveTakesEmptyNeighbourAndEnteringStrongholdWins()
    {
        // Moving from (1,2) into the empty node (2,2) hands that node to P1 and ends the game with
        // a stronghold victory for P1.
        Creature c = Place(P1, 2, 1, 2);
        Assert.True(pc.MoveCreature(P1, c, game.Grid[2, 2]));
        Assert.Equal(Node.NodeOwner.P1, game.Grid[2, 2].owner);
        Assert.Null(game.Grid[1, 2].Card);
        Assert.Equal(P1, game.Winner);
        Assert.Equal(Game.VictoryType.STRONGHOLD_CONQUERED, game.Victory);
    }

    [Theory]
    [InlineData("own", 1, 1)]
    [InlineData("mountain", 2, 1)]
    [InlineData("exhausted", 0, 2)]
    [InlineData("far", 1, 2)]
    public void MoveIsRefused(string why, int x, int y)
    {
        // The creature is placed at (0,0) and then rehosted to its start node, (2,0) for
        // "mountain" and (0,1) otherwise; targets per row are (1,1) held by P1's own class-3
        // creature, (2,1) from (2,0), (0,2) while exhausted, and (1,2) for "far".
        Node start = game.Grid[why == "mountain" ? 2 : 0, why == "mountain" ? 0 : 1];
        Creature c = Place(P1, 2, 0, 0);
        c.HostNode = start;
        if (why == "own") Place(P1, 3, 1, 1);
        c.exhausted = why == "exhausted";
        // A refused move leaves the creature on its start node and its exhausted flag unchanged.
        Assert.False(pc.PlayCard(P1, c, game.Grid[x, y]));
        Assert.Same(c, start.Card);
        Assert.Equal(why == "exhausted", c.exhausted);
    }

    [Fact]
    public void EndTurnReadiesPaysDrawsAndDominationWins()
    {
        // P2 holds (1,1) with an exhausted creature and gets the extra resource change, which sets
        // up both the start-of-turn checks and the later domination win.
        Creature c = Place(P2, 1, 1, 1);
        c.exhausted = true;
        game.PlayerWithID(P2).ApplyPlayerEffect(Customization.CreateResourceChange(0, 56), null);
        // Only the player on turn may end it; P1 starts on turn, so P2's call is refused.
        Assert.False(pc.EndTurn(P2));
        Assert.True(pc.EndTurn(P1));
        Assert.Equal(P2, game.PlayerIDWithTurn);
        // Passing the turn to P2 readies P2's creature and leaves P2 with 6 resources and a 3-card
        // hand, with no winner yet; two more turn ends then give P2 a domination win.
        Assert.False(c.exhausted);
        Assert.Equal(6, game.PlayerWithID(P2).GetPlayerStats().resources);
        Assert.Equal(3, game.PlayerWithID(P2).HandCards.cards.Count);
        Assert.Null(game.Winner);
        Assert.True(pc.EndTurn(P2));
        Assert.True(pc.EndTurn(P1));
        Assert.Equal(P2, game.Winner);
        Assert.Equal(Game.VictoryType.DOMINATION, game.Victory);
    }

    [Fact]
    public void ForfeitGivesOpponentTheWin()
    {
        // The handler records which player forfeited, while the win goes to the other player.
        Player.PLAYER_ID? forfeited = null;
        pc.PlayerForfeitEvent += id => forfeited = id;
        pc.Forfeit(P2);
        Assert.Equal(P2, forfeited);
        Assert.Equal(P1, game.Winner);
        Assert.Equal(Game.VictoryType.FORFEIT, game.Victory);
    }

    [Theory]
    [InlineData(101)]
    [InlineData(102)]
    [InlineData(103)]
    [InlineData(104)]
    [InlineData(105)]
    [InlineData(106)]
    public void AbilitySpellTakesEffect(int cardClass)
    {
        // Each row casts one spell from P1's hand against P1's creature at (1,1) and P2's creature
        // at (0,2).
        Player me = game.PlayerWithID(P1), enemy = game.PlayerWithID(P2);
        Creature mine = Place(P1, 2, 1, 1), foe = Place(P2, 1, 0, 2);
        Card spell = InHand(game, P1, cardClass);
        // Class 105 needs its sacrifice chosen on the ability before it is activated.
        if (cardClass == 105) spell.Ability.chosenSacrifice = mine;
        // The entry point follows the class: 102 aims at node (1,1), 103 and 105 take no target,
        // 106 targets P2's creature, and the rest target P1's own creature.
        bool ok = cardClass switch
        {
            102 => pc.ActivateAbilityWithTargetNode(P1, spell, game.Grid[1, 1]),
            103 or 105 => pc.ActivateAbility(P1, spell),
            106 => pc.ActivateAbilityWithTargetCreature(P1, spell, foe),
            _ => pc.ActivateAbilityWithTargetCreature(P1, spell, mine),
        };
        Assert.True(ok);
        // A used spell moves from hand to graveyard, so playing it again is refused.
        Assert.False(pc.PlayCard(P1, spell, null));
        Assert.Contains(spell, me.graveyard.cards.Cast<Card>());
        Assert.DoesNotContain(spell, me.HandCards.cards.Cast<Card>());
        // An untouched board reads strength 2, no damage and 5 resources each; 101 gives strength
        // 7 and leaves P1 at 0, 102 gives strength 4 and 1 damage, 103 leaves P1 at 10 and P2 at
        // 0, 105 leaves P1 at 9, while 104 and 106 change none of these.
        var (strength, damage, resources, enemyResources) = cardClass switch
        {
            101 => (7, 0, 0, 5),
            102 => (4, 1, 5, 5),
            103 => (2, 0, 10, 0),
            104 => (2, 0, 5, 5),
            105 => (2, 0, 9, 5),
            _ => (2, 0, 5, 5),
        };
        Assert.Equal(strength, mine.stats.strength);
        Assert.Equal(damage, mine.stats.damageTaken);
        Assert.Equal(resources, me.GetPlayerStats().resources);
        Assert.Equal(enemyResources, enemy.GetPlayerStats().resources);
        // Class 105 takes the sacrificed creature off the board; 106 sends P2's creature back to
        // P2's hand, matched by CardID rather than by reference.
        Assert.Equal(cardClass != 105, mine.HostNode != null);
        Assert.Equal(cardClass != 106, foe.HostNode != null);
        if (cardClass == 106)
            Assert.Contains(enemy.HandCards.cards.Cast<Card>(), c => c.CardID == foe.CardID);
    }

    [Fact]
    public void RaidingPartyCountsOwnCardsAndTwoTargetsThrow()
    {
        // With a second own creature on the board, raiding party (class 104) raises strength from
        // 2 to 3, unlike the lone-creature row in AbilitySpellTakesEffect.
        Creature mine = Place(P1, 2, 1, 1);
        Place(P1, 3, 1, 0);
        Card raid = InHand(game, P1, 104);
        Assert.True(pc.ActivateAbilityWithTargetCreature(P1, raid, mine));
        Assert.Equal(3, mine.stats.strength);
        // After activation, ValidateAbilityTarget still accepts another of P1's creatures as the
        // raid's target.
        Assert.True(Customization.ValidateAbilityTarget(game, P1, raid, Place(P1, 1, 0, 0)));
        Ability trephination = InHand(game, P1, 102).Ability;
        // Assert.Throws requires exactly Exception, which ActivateCreatureAbility raises when
        // given an ArrayList holding two targets.
        Assert.Throws<Exception>(() => trephination.ActivateCreatureAbility(new ArrayList { mine, mine }));
    }

    [Fact]
    public void DrawStopsAtEmptyDeckAndDiscardGoesToGraveyard()
    {
        // Drawing 5 for P2 still succeeds while leaving 6 cards in hand and an empty deck;
        // discarding 2 moves them from hand to graveyard.
        Player p2 = game.PlayerWithID(P2);
        Assert.True(pc.DrawCards(P2, 5));
        Assert.Equal(6, p2.HandCards.cards.Count);
        Assert.Equal(0, p2.DeckSize);
        Assert.True(pc.DiscardCards(P2, 2));
        Assert.Equal(4, p2.HandCards.cards.Count);
        Assert.Equal(2, p2.graveyard.cards.Count);
    }

    [Fact]
    public void LocalInstanceCopiesUntilRelease()
    {
        // LocalInstance hands back a separate controller over the same game; after Release,
        // Instance is null and LocalInstance throws InvalidOperationException.
        PlayController copy = PlayController.LocalInstance;
        Assert.NotSame(pc, copy);
        Assert.Same(game, copy.game);
        PlayController.Release();
        Assert.Null(PlayController.Instance);
        Assert.Throws<InvalidOperationException>(() => PlayController.LocalInstance);
    }
}
