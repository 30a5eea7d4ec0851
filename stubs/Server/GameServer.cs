// Stand-in for the game's server: a small HTTP program on a loopback port. Each request is a JSON object
// with a "type" and, after login, a "session"; each answer is a JSON object with an "error" (null when
// accepted) and the reply's fields. Everything is held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
    public class Account
    {
        public string Password, Nick;
        public double Rating = 1500;
        public JsonArray Decks = new JsonArray(), CardPool = new JsonArray(), Hand = new JsonArray();
        public List<string> Inbox = new List<string>(), Vouchers = new List<string>();
        public List<JsonObject> Actions = new List<JsonObject>();
    }

    public const int DefaultPort = 8642;
    public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>
    {
        { "ada", new Account { Nick = "Ada", Rating = 1720 } },
        { "bo", new Account { Nick = "Bo", Rating = 1610.5 } },
        { "cy", new Account { Nick = "Cy", Rating = 1480 } },
    };
    /// <summary>Codes: the text sent back, and the card class and count added to the card pool.</summary>
    public readonly Dictionary<string, (string text, int cardClass, int count)> Vouchers = new Dictionary<string, (string, int, int)>
    {
        { "GIANTS", ("Three Giants were added to your card pool.", 3, 3) },
        { "WELCOME", ("Welcome to the game! A Trephination card was added to your card pool. Play it on one of your units to make it stronger.", 102, 1) },
    };
    readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
    public readonly List<string> Queue = new List<string>();
    int nextId = 1000;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        new GameServer().Start(port);
        Console.WriteLine("Game server stand-in on http://localhost:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                JsonObject reply;
                try
                {
                    lock (this)
                        reply = Answer(JsonNode.Parse(context.Request.InputStream).AsObject());
                }
                catch (Exception e)
                {
                    reply = Error(e.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
    }

    static JsonObject Error(string error) { return new JsonObject { ["error"] = error }; }

    static JsonObject Ok(params (string key, JsonNode value)[] fields)
    {
        JsonObject reply = new JsonObject { ["error"] = null };
        foreach (var (key, value) in fields)
            reply[key] = value;
        return reply;
    }

    public JsonObject Answer(JsonObject m)
    {
        string type = (string)m["type"];
        if (type == "Login")
            return Login(((string)m["account"] ?? "").Trim(), (string)m["password"]);
        if (!sessions.TryGetValue((string)m["session"] ?? "", out string name))
            return Error("Not logged in");
        Account a = Accounts[name];
        switch (type)
        {
            case "Poll":
                JsonArray messages = new JsonArray(a.Inbox.Select(s => (JsonNode)s).ToArray());
                a.Inbox.Clear();
                return Ok(("messages", messages));
            case "CurrentHand":
                return Ok(("cards", a.Hand.DeepClone()));
            case "DeployCreature": case "MoveCreature": case "EndTurn": case "Forfeit":
            case "ActivateAbility": case "ActivateAbilityTargetNode": case "ActivateAbilityTargetCreature":
                a.Actions.Add(m);
                return Ok();
            case "ChangeUserName":
                string nick = (string)m["name"] ?? "";
                if (nick.Length < 3) return Error("Username too short");
                if (nick.Length > 16) return Error("Username too long");
                if (Accounts.Values.Any(o => o != a && o.Nick == nick)) return Error("Username already in use");
                a.Nick = nick;
                return Ok();
            case "RedeemVoucher":
                string code = ((string)m["voucher"] ?? "").Trim().ToUpper();
                if (!Vouchers.TryGetValue(code, out var voucher)) return Error("Please check your voucher code and try again");
                if (a.Vouchers.Contains(code)) return Error("This voucher has already been redeemed");
                a.Vouchers.Add(code);
                AddToPool(a, voucher.cardClass, voucher.count);
                return Ok(("description", voucher.text));
            case "GetLeaderboards":
                var ranked = Accounts.Values.OrderByDescending(o => o.Rating).ToList();
                JsonArray rows = new JsonArray(ranked.Skip((int)m["offset"]).Take(10).Append(a)
                    .Select(o => (JsonNode)new JsonObject { ["rank"] = ranked.IndexOf(o) + 1, ["name"] = o.Nick, ["rating"] = o.Rating }).ToArray());
                return Ok(("leaderboard", rows));
            case "SynchroniseDeck":
                JsonObject deck = m["deck"].AsObject();
                if ((bool)m["modified"] || (int)deck["deckId"] == 0)
                    deck["deckId"] = nextId++;
                JsonNode old = a.Decks.FirstOrDefault(d => (int)d["saveSlot"] == (int)deck["saveSlot"]);
                if (old != null) a.Decks.Remove(old);
                a.Decks.Add(deck.DeepClone());
                return Ok(("deck", deck.DeepClone()));
            case "QuickMatch":
                if (Queue.Contains(name))
                {
                    a.Inbox.Add("Same account joined quickmatch queue");
                    return Ok();
                }
                string opponent = Queue.FirstOrDefault();
                if (opponent == null)
                {
                    Queue.Add(name);
                    return Ok();
                }
                Queue.Remove(opponent);
                foreach (string player in new[] { name, opponent })
                {
                    Deal(Accounts[player]);
                    Accounts[player].Inbox.Add("Opponent found");
                }
                return Ok();
            case "CancelQuickMatch":
                Queue.Remove(name);
                return Ok();
            case "StartedAIMatch":
                Deal(a);
                return Ok(("nick", a.Nick), ("rating", (int)a.Rating));
            case "ChooseDefaultDeck":
                int hero = (int)m["heroId"];
                if (!new[] { 13, 47, 62, 65 }.Contains(hero)) return Error("Unknown hero");
                int[] classes = new[] { hero, 1, 1, 1, 2, 2, 2, 3, 3, 101, 102, 103, 104, 105, 106 };
                JsonObject first = new JsonObject { ["deckId"] = nextId++, ["saveSlot"] = 0, ["heroId"] = hero,
                    ["cards"] = new JsonArray(classes.Select(c => (JsonNode)new JsonObject { ["id"] = nextId++, ["cardClass"] = c }).ToArray()) };
                a.Decks = new JsonArray(first);
                a.CardPool = new JsonArray();
                foreach (int c in classes)
                    AddToPool(a, c, 1);
                return Ok(("deck", first.DeepClone()), ("cardPool", a.CardPool.DeepClone()));
        }
        return Error("Unknown message " + type);
    }

    JsonObject Login(string name, string password)
    {
        if (name.Length == 0)
            return Error("Please enter an account name");
        if (!Accounts.TryGetValue(name, out Account a))
            Accounts[name] = a = new Account { Password = password, Nick = name };
        else if (a.Password == null || a.Password != password)
            return Error("Wrong password");
        string session = Guid.NewGuid().ToString();
        sessions[session] = name;
        return Ok(("session", session), ("nick", a.Nick), ("rating", (int)a.Rating),
            ("decks", a.Decks.DeepClone()), ("cardPool", a.CardPool.DeepClone()));
    }

    static void AddToPool(Account a, int cardClass, int count)
    {
        JsonNode entry = a.CardPool.FirstOrDefault(e => (int)e["cardClass"] == cardClass);
        if (entry == null)
            a.CardPool.Add(new JsonObject { ["cardClass"] = cardClass, ["count"] = count });
        else
            entry["count"] = (int)entry["count"] + count;
    }

    /// <summary>A match starts: the hand is the first five cards of the account's first deck.</summary>
    static void Deal(Account a)
    {
        JsonNode deck = a.Decks.FirstOrDefault();
        a.Hand = new JsonArray(deck == null ? new JsonNode[0] : deck["cards"].AsArray().Take(5).Select(c => c.DeepClone()).ToArray());
    }
}
