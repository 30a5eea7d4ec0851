/*
 * Runs the login screen and the remote play controller against an in-process GameServer and checks
 * what reaches the server and what comes back. Server starts that server once on a loopback port
 * and points ConnectionManager at it, so every test shares one server and keeps accounts apart by
 * the names from NewName. Tests log in through the login screen, then drive RemotePlayController
 * or ConnectionManager and run Host frames or seconds so requests and polls finish before
 * asserting on the server's account records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;
using static EngineExample;

/// <summary>The server stand-in, in this process on a free port, and a login through the login screen.</summary>
public static class Server
{
    /// <summary>
    /// Static readonly, so the server starts at most once per process, before Server is first used.
    /// </summary>
    public static readonly GameServer Instance = Start();
    static int accounts = 0;

    static GameServer Start()
    {
        // Binding port 0 lets the OS pick a free loopback port; the listener is stopped right away
        // so the server can bind that port itself.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        GameServer server = new GameServer();
        server.Start(port);
        // Every client request goes to this address, so it is set before any login can run.
        ConnectionManager.ServerAddress = "http://localhost:" + port + "/";
        return server;
    }

    /// <summary>
    /// Pre-increment yields user1, user2 and so on, a name no account in this process has used yet.
    /// </summary>
    public static string NewName() { return "user" + ++accounts; }

    /// <summary>Runs the steps with the server out of reach.</summary>
    public static void Unreachable(Action steps)
    {
        string address = ConnectionManager.ServerAddress;
        // Port 1 on localhost is not the server's port; the finally block restores the address
        // even if the steps throw.
        ConnectionManager.ServerAddress = "http://localhost:1/";
        try
        {
            steps();
        }
        finally
        {
            ConnectionManager.ServerAddress = address;
        }
    }

    public static GameServer.Account LogIn(string account, string password = "pw", bool remember = false)
    {
        // Start shows the splash, and three seconds later the login screen is up for typing.
        Scenes.Start();
        Host.Run(3);
        Assert.NotNull(Instance);
        Scenes.Type("TextFieldAccountName", account);
        Scenes.Type("TextFieldPassword", password);
        if (remember) Scenes.Press("ToggleRememberMe");
        Scenes.Press("ButtonLogin");
        // One frame lets the login request finish; GetValueOrDefault gives null when the server
        // holds no account of that name.
        Host.Frame();
        return Instance.Accounts.GetValueOrDefault(account);
    }
}

public class ServerTests
{
    const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

    /// <summary>
    /// Reads the login feedback text, or null when the scene has no LoaderText object.
    /// </summary>
    static string Feedback() { return GameObject.Find("LoaderText")?.GetComponent<SpriteText>().Text; }

    [Fact]
    public void LoginMakesAccountThenChecksPassword()
    {
        // The first login with a new name creates its account at rating 1500 with no decks, and
        // the deck-choosing button is shown.
        string name = Server.NewName();
        Server.LogIn(name);
        Assert.Equal(name, MainSupport.playerNick);
        Assert.Equal(1500, MainSupport.playerRating);
        Assert.Empty(CardStorage.Instance.GetDeckList());
        Assert.NotNull(GameObject.Find("ChooseDeckButton"));
        // A deck stored on the server account is loaded on the next login, which then lands on the
        // main menu.
        Server.Instance.Accounts[name].Decks.Add(JsonNode.Parse("{\"deckId\":1,\"saveSlot\":0,\"heroId\":13,\"cards\":[]}"));
        Server.LogIn(name);
        Assert.Equal(13, CardStorage.Instance.GetDeck(0).heroId);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // A wrong password or an empty name keeps the login screen up with feedback text.
        Server.LogIn(name, "wrong");
        Assert.Equal("LoginScreen", Application.loadedLevelName);
        Assert.Equal("Wrong password", Feedback());
        Server.LogIn("");
        Assert.Equal("LoginScreen", Application.loadedLevelName);
        Assert.NotNull(Feedback());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CredentialsAreKeptOnlyWithRememberMe(bool remember)
    {
        // SaveManager keeps the account name and password only with remember-me on; otherwise both
        // read back empty.
        string name = Server.NewName();
        Server.LogIn(name, "pw", remember);
        Assert.Equal(remember, SaveManager.GetLoginRememberMe());
        Assert.Equal(remember ? name : "", SaveManager.GetLoginAccountName());
        Assert.Equal(remember ? "pw" : "", SaveManager.GetLoginPassword());
    }

    [Fact]
    public void RemotePlaySendsOnlyAcceptedActions()
    {
        GameServer.Account account = Server.LogIn(Server.NewName());
        Game game = NewGame(new[] { 2, 101, 102, 103 }, new[] { 1 });
        RemotePlayController rpc = new RemotePlayController(game);
        Creature swordsman = (Creature)InHand(game, P1, 2);

        // Refused actions are never sent: deploying on (1,1), moving to (1,1), P2 using P1's card
        // and P2 ending P1's turn all return false, and only the seven accepted actions appear in
        // Actions, in order.
        Assert.False(rpc.DeployCreature(P1, swordsman, game.Grid[1, 1]));
        Assert.True(rpc.PlayCard(P1, swordsman, game.Grid[0, 0]));
        Assert.False(rpc.MoveCreature(P1, swordsman, game.Grid[1, 1]));
        Assert.True(rpc.MoveCreature(P1, swordsman, game.Grid[0, 1]));
        Assert.True(rpc.ActivateAbility(P1, InHand(game, P1, 103)));
        Assert.False(rpc.ActivateAbilityWithTargetCreature(P2, InHand(game, P1, 101), swordsman));
        Assert.True(rpc.ActivateAbilityWithTargetCreature(P1, InHand(game, P1, 101), swordsman));
        Assert.True(rpc.ActivateAbilityWithTargetNode(P1, InHand(game, P1, 102), game.Grid[0, 1]));
        Assert.False(rpc.EndTurn(P2));
        Assert.True(rpc.EndTurn(P1));
        rpc.Forfeit(P2);
        Host.Frame();

        // PlayCard onto an empty node is sent as DeployCreature; the first record carries card id
        // 1, class 2 and node (0,0).
        Assert.Equal(new[] { "DeployCreature", "MoveCreature", "ActivateAbility", "ActivateAbilityTargetCreature",
            "ActivateAbilityTargetNode", "EndTurn", "Forfeit" }, account.Actions.Select(a => (string)a["type"]));
        JsonObject deploy = account.Actions[0];
        Assert.Equal((1, 2, 0, 0), ((int)deploy["cardId"], (int)deploy["cardClass"], (int)deploy["x"], (int)deploy["y"]));
        // A queued inbox message is taken by the controller's poll within one poll interval plus a
        // second.
        account.Inbox.Add("Your turn");
        Host.Run(ConnectionManager.PollSeconds + 1);
        Assert.Empty(account.Inbox);
    }

    [Fact]
    public void UpdateCardsReconcilesHandWithServer()
    {
        GameServer.Account account = Server.LogIn(Server.NewName());
        // The server's hand holds card 5 of class 1 and card 8 of class 2, while the local hand is
        // cut down to cards 3 and 5.
        account.Hand = JsonNode.Parse("[{\"id\":5,\"cardClass\":1},{\"id\":8,\"cardClass\":2}]").AsArray();
        Game game = NewGame(new[] { 1, 1, 1, 1, 1 }, new[] { 1 });
        Player me = game.LocalPlayer;
        foreach (Card c in me.HandCards.cards.Cast<Card>().Where(c => c.CardID != 3 && c.CardID != 5).ToList())
            me.RemoveCardFromHand(c);
        RemotePlayController rpc = new RemotePlayController(game);
        // Drawing through the remote controller adds nothing to the local hand, which stays at
        // two.
        rpc.DrawCards(P1, 1);
        Assert.Equal(2, me.HandCards.cards.Count);
        // UpdateCards makes the local hand match the server's: card 5 stays, card 8 of class 2 is
        // added, and card 3, which the server does not hold, goes to the graveyard.
        rpc.UpdateCards();
        Host.Frame();
        Assert.Equal(new[] { (5, 1), (8, 2) }, me.HandCards.cards.Cast<Card>().Select(c => (c.CardID, c.CardClass)));
        Assert.Equal(3, ((Card)me.graveyard.cards[0]).CardID);
    }

    [Fact]
    public void ServerRefusalThrowsDesync()
    {
        // No login happens here, so the server refuses the turn end; the call still returns true
        // locally, and the refusal shows up after a frame as one InvalidOperationException in
        // Host.Errors.
        Scenes.Start();
        Game game = NewGame(new[] { 1 }, new[] { 1 });
        Assert.True(new RemotePlayController(game).EndTurn(P1));
        Host.Frame();
        Assert.IsType<InvalidOperationException>(Host.Errors.Single());
    }

    [Fact]
    public void PollMessagesReachHandlerUntilStopped()
    {
        GameServer.Account account = Server.LogIn(Server.NewName());
        List<string> got = new List<string>();
        // Each polled message reaches the handler; after _StopPoll nothing more is fetched, so a
        // later message stays in the account's inbox.
        ConnectionManager._StartPoll(got.Add);
        account.Inbox.Add("hello");
        Host.Run(ConnectionManager.PollSeconds + 1);
        Assert.Equal(new[] { "hello" }, got);
        ConnectionManager._StopPoll();
        account.Inbox.Add("later");
        Host.Run(ConnectionManager.PollSeconds + 1);
        Assert.Equal(new[] { "hello" }, got);
        Assert.Equal(new[] { "later" }, account.Inbox);
    }
}
