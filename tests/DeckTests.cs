/*
 * Drives the deck screens by pressing scene objects and running frames or seconds, then checks
 * visible texts, the loaded level and the in-memory GameServer's queue and accounts. StoreDecks
 * gives card storage the same two decks before each test, so pressing "Shaman Chief" always picks
 * slot 1. PickRanked clears the shared queue and the single-player flag before logging in, because
 * GameServer state outlives a single test. Tests that log in take a name from Server.NewName, and
 * GameServer's Login creates an account for any name it doesn't hold.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Screens;

public class DeckTests
{
    /// <summary>
    /// The ?. makes this null when no object has that name, so Assert.Null on a loader text checks
    /// that the loader is gone.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name)?.GetComponent<SpriteText>().Text; }
    static string Level() { return Application.loadedLevelName; }

    /// <summary>Slot 0 holds a deck whose hero the player doesn't own, slot 1 one whose hero it owns.</summary>
    static void StoreDecks()
    {
        // The pool holds one card of class 13, the hero of slot 1. The tests expect slot 1
        // whenever "Shaman Chief" is pressed, and the slot 0 row shows an empty name.
        CardStorage.Instance.InitializeCards(new() { new() { cardClass = 13, count = 1 } },
            new() { new() { saveSlot = 0, heroId = 62 }, new() { saveSlot = 1, heroId = 13 } });
    }

    /// <summary>
    /// Callers check the queue and the synced deck right after this returns, so the two frames must
    /// be enough for the deck sync and QuickMatch to reach the server.
    /// </summary>
    static GameServer.Account PickRanked(string name)
    {
        Server.Instance.Queue.Clear();
        SinglePlayerGame.gameStarted = false;
        GameServer.Account account = Server.LogIn(name);
        StoreDecks();
        Go(STATES.DeckSelection);
        Scenes.Press("Shaman Chief");
        Host.Frame();
        Host.Frame();
        return account;
    }

    /// <summary>
    /// Calls Answer directly rather than over HTTP. For a name Server.LogIn already created, this
    /// works only if that account's password is "pw"; otherwise Login returns an error with no
    /// session and QuickMatch answers "Not logged in".
    /// </summary>
    static void QuickMatchElsewhere(string account)
    {
        JsonObject login = Server.Instance.Answer(new JsonObject { ["type"] = "Login", ["account"] = account, ["password"] = "pw" });
        Server.Instance.Answer(new JsonObject { ["type"] = "QuickMatch", ["session"] = (string)login["session"], ["deckId"] = 0 });
    }

    [Fact]
    public void DeckManagementNamesRowsByHeroAndOpensEditor()
    {
        Scenes.Start();
        StoreDecks();
        Go(STATES.DeckManagement);
        Assert.Equal(new[] { "", "Shaman Chief" }, Host.Active().Where(g => g.GetComponent<DeckListItem>() != null)
            .Select(g => g.GetComponentInChildren<UIButton>().Text));
        Scenes.Press("Shaman Chief");
        Assert.Equal("Deck 1: 0 cards", Text("DeckEditorTitle"));
    }

    [Fact]
    public void RankedPickSyncsQueuesAndFindsOpponent()
    {
        string name = Server.NewName();
        GameServer.Account account = PickRanked(name);
        Assert.Equal(new[] { name }, Server.Instance.Queue);
        // SynchroniseDeck gives a deck with deckId 0 a new id counted up from 1000, so the id
        // can't stay 0.
        Assert.NotEqual(0, CardStorage.Instance.GetDeck(1).deckId);
        // Single holds because the fresh account's only deck is the one just synced.
        Assert.Equal(CardStorage.Instance.GetDeck(1).deckId, (int)account.Decks.Single()["deckId"]);
        // With the test's account already queued, this second account is paired with it: both
        // leave the queue and get "Opponent found" in their inboxes.
        QuickMatchElsewhere(Server.NewName());
        // One poll interval lets Poll deliver "Opponent found"; the extra 2.5 seconds is margin
        // before the level is checked.
        Host.Run(ConnectionManager.PollSeconds + 2.5f);
        Assert.Equal("MainGame", Level());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithoutOpponentComputerMatchStartsAfter30Seconds()
    {
        string name = Server.NewName();
        GameServer.Account account = PickRanked(name);
        // Nick and rating are changed on the server after queueing, so the match screen can only
        // show them if StartedAIMatch sends them. (int)1612 is still 1612.
        account.Nick = "Quick" + name;
        account.Rating = 1612;
        Host.Run(29);
        // At 29 seconds the player is still waiting. By 33 seconds the computer match has loaded,
        // so it starts between those two points.
        Assert.Equal("DeckSelection", Level());
        Host.Run(4);
        Assert.Equal("MainGame", Level());
        Assert.Equal((account.Nick, 1612), (MainSupport.playerNick, MainSupport.playerRating));
        Assert.Empty(Server.Instance.Queue);
    }

    [Fact]
    public void CancelWhileWaitingLeavesQueue()
    {
        PickRanked(Server.NewName());
        // While waiting, the deck row can't be pressed again.
        Assert.True(GameObject.Find("RowButton").GetComponent<UIButton>().Disabled);
        Scenes.Press("LoaderCancel");
        Host.Frame();
        Assert.Empty(Server.Instance.Queue);
        Assert.False(GameObject.Find("RowButton").GetComponent<UIButton>().Disabled);
        // Running past the 30-second mark without leaving DeckSelection shows that cancelling also
        // stops the computer-match start.
        Host.Run(31);
        Assert.Equal("DeckSelection", Level());
    }

    [Fact]
    public void SameAccountQueuedTwiceShowsMessage()
    {
        string name = Server.NewName();
        PickRanked(name);
        // Queueing a name that is already queued doesn't pair it. The server only puts "Same
        // account joined quickmatch queue" in that account's inbox, and the next poll brings it to
        // the loader.
        QuickMatchElsewhere(name);
        Host.Run(ConnectionManager.PollSeconds + 1);
        Assert.Equal("Same account joined quickmatch queue", Text("LoaderText"));
    }

    [Fact]
    public void UnreachableServerShowsOnLoader()
    {
        Scenes.Start();
        StoreDecks();
        Go(STATES.DeckSelection);
        Server.Unreachable(() =>
        {
            Scenes.Press("Shaman Chief");
            Host.Frame();
        });
        Assert.Equal("Unable to connect to server", Text("LoaderText"));
        // After the failure the row is enabled again, which the second press below relies on.
        Assert.False(GameObject.Find("RowButton").GetComponent<UIButton>().Disabled);
        Server.Unreachable(() =>
        {
            Scenes.Press("Shaman Chief");
            Host.Frame();
        });
        // Two seconds later the loader is gone, and neither failed press has logged an error.
        Host.Run(2);
        Assert.Null(Text("LoaderText"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SinglePlayerPickSavesChosenDeckAndStarts()
    {
        Scenes.Start();
        StoreDecks();
        Go(STATES.SinglePlayerLobby);
        // Moves the lobby on to the deck list before the row is pressed.
        StateMachine.Trigger(SM_EVENTS.Default);
        Host.Frame();
        Scenes.Press("Shaman Chief");
        Host.Frame();
        Assert.Equal("MainGame", Level());
        // The default of -1 tells an unset key apart from a saved slot 0.
        Assert.Equal(1, PlayerPrefs.GetInt("ChosenDeck", -1));
    }

    [Fact]
    public void NewAccountChoosesFirstDeck()
    {
        // A new account holds no decks, so after one frame the first-deck choice is showing, with
        // Bearclaw Brotherhood selected.
        Server.LogIn(Server.NewName());
        Host.Frame();
        Assert.Equal("Bearclaw Brotherhood", Text("FactionName"));
        Scenes.Press("Alchemist Master");
        Assert.Equal("Order of Zahir", Text("FactionName"));
        Assert.StartsWith("Men learned", Text("FactionDescription"));
        Scenes.Press("ChooseDeckButton");
        Host.Frame();
        // ChooseDefaultDeck accepts only heroes 13, 47, 62 and 65 and replaces all decks with one.
        // A single deck with hero 47 shows that Alchemist Master sends 47.
        Assert.Equal(47, Assert.Single(CardStorage.Instance.GetDeckList()).heroId);
        Host.Run(2.5f);
        Assert.Equal("MainMenu", Level());
    }

    [Fact]
    public void FirstDeckErrorKeepsScreen()
    {
        Server.LogIn(Server.NewName());
        Host.Frame();
        Server.Unreachable(() =>
        {
            // The button is pressed twice without the server, and the screen must survive both.
            Scenes.Press("ChooseDeckButton");
            Host.Frame();
            Scenes.Press("ChooseDeckButton");
            Host.Frame();
        });
        Assert.Equal("Failed to upload data", Text("LoaderText"));
        Host.Run(3);
        // Three seconds after the failure the game is back on the login level with the loader
        // gone.
        Assert.Equal("LoginScreen", Level());
        Assert.Null(Text("LoaderText"));
        Assert.Empty(Host.Errors);
    }
}
