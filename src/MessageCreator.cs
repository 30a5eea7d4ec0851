/*
 * Builds each outgoing message as a dictionary with a "type" entry and named fields, hands it to
 * ConnectionManager with a callback, and turns the reply dictionary into typed values for the
 * caller's handler. Private helpers do the shared work: Message assembles the fields, the two Send
 * overloads pull out the error, and Int, List, Card, Deck and Pool parse parts of a reply. Every
 * reply must carry an "error" key. The public methods differ mostly in which parts of the reply
 * they read, and in whether they read them only on success.
 */
using System.Collections.Generic;
using System.Linq;

namespace Messages
{
	/// <summary>
	/// The handler for RedeemVoucher. Its description comes from the reply whenever the reply has
	/// one.
	/// </summary>
	public delegate void DelegateRedeemVoucher(string error, string description);
}

/// <summary>
/// One method for each message to the game's server. The reply reaches the handler on a later frame,
/// as typed arguments; a null error means that the server accepted the message.
/// </summary>
public static class MessageCreator
{
	/// <summary>
	/// fields alternate name and value: Message("MoveCreature", "cardId", 7, "x", 1, "y", 2) gives
	/// type MoveCreature, cardId 7, x 1 and y 2. An odd count makes fields[i + 1] throw, and a
	/// repeated name keeps its last value.
	/// </summary>
	static Dictionary<string, object> Message(string type, params object[] fields)
	{
		Dictionary<string, object> message = new Dictionary<string, object>();
		message["type"] = type;
		for (int i = 0; i < fields.Length; i += 2)
			message[(string)fields[i]] = fields[i + 1];
		return message;
	}

	static void Send(Dictionary<string, object> message, System.Action<string, Dictionary<string, object>> handler)
	{
		// The dictionary indexer throws KeyNotFoundException if the reply has no "error" key. A
		// null or non-string error value gives null, which is read as success.
		ConnectionManager.Send(message, reply => handler(reply["error"] as string, reply));
	}

	static void Send(Dictionary<string, object> message, System.Action<string> handler)
	{
		// Does the same for handlers that want only the error.
		ConnectionManager.Send(message, reply => handler(reply["error"] as string));
	}

	/// <summary>
	/// Convert.ToInt32 accepts whatever numeric type the reply parser produced. A double is rounded
	/// to the nearest integer, with halves going to even, so 2.5 gives 2.
	/// </summary>
	static int Int(object o) { return System.Convert.ToInt32(o); }

	static List<object> List(Dictionary<string, object> reply, string key)
	{
		// A missing key gives an empty list; a key that is present must hold a List<object>, or
		// the cast throws.
		return reply.ContainsKey(key) ? (List<object>)reply[key] : new List<object>();
	}

	static CardData Card(object o)
	{
		Dictionary<string, object> d = (Dictionary<string, object>)o;
		// Both id and cardClass are required; a missing one throws KeyNotFoundException.
		return new CardData { id = Int(d["id"]), cardClass = Int(d["cardClass"]) };
	}

	static DeckData Deck(object o)
	{
		Dictionary<string, object> d = (Dictionary<string, object>)o;
		DeckData deck = new DeckData { deckId = Int(d["deckId"]), saveSlot = Int(d["saveSlot"]), heroId = Int(d["heroId"]) };
		// A deck without "cards" gets an empty card list.
		deck.cards = List(d, "cards").Select(Card).ToList();
		return deck;
	}

	static List<CardCountData> Pool(Dictionary<string, object> reply)
	{
		return List(reply, "cardPool").Cast<Dictionary<string, object>>()
			.Select(d => new CardCountData { cardClass = Int(d["cardClass"]), count = Int(d["count"]) }).ToList();
	}

	public static void _Login(System.Action<string, string, int, List<DeckData>, List<CardCountData>> handler, string account, string password)
	{
		Send(Message("Login", "account", account, "password", password), (error, r) =>
		{
			// On error no other reply field is read, so a failed reply needs nothing but its
			// error.
			if (error != null) handler(error, null, 0, null, null);
			else handler(null, (string)r["nick"], Int(r["rating"]), List(r, "decks").Select(Deck).ToList(), Pool(r));
		});
	}

	public static void _ChangeUserName(System.Action<string> handler, string name)
	{
		Send(Message("ChangeUserName", "name", name), handler);
	}

	public static void _RedeemVoucher(Messages.DelegateRedeemVoucher handler, string voucher)
	{
		// The description is passed on even when an error is set.
		Send(Message("RedeemVoucher", "voucher", voucher), (error, r) => handler(error, r.ContainsKey("description") ? (string)r["description"] : null));
	}

	public static void _GetLeaderboards(System.Action<string, List<LeaderboardPlayerData>> handler, bool friendsOnly, int offset)
	{
		// The leaderboard is read whether or not there is an error; when the list is absent, the
		// handler gets an empty one.
		Send(Message("GetLeaderboards", "friendsOnly", friendsOnly, "offset", offset), (error, r) => handler(error,
			List(r, "leaderboard").Cast<Dictionary<string, object>>().Select(d => new LeaderboardPlayerData
				{ rank = Int(d["rank"]), name = (string)d["name"], rating = System.Convert.ToDouble(d["rating"]) }).ToList()));
	}

	public static void _SynchroniseDeck(System.Action<string, DeckData> handler, DeckData deck, bool modified)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		d["deckId"] = deck.deckId;
		d["saveSlot"] = deck.saveSlot;
		d["heroId"] = deck.heroId;
		// Each card becomes a dictionary with the same keys that Card reads, so the deck goes out
		// in the same shape it comes back in.
		d["cards"] = deck.cards.Select(c => (object)new Dictionary<string, object> { { "id", c.id }, { "cardClass", c.cardClass } }).ToList();
		// The returned deck is parsed only on success; otherwise the handler gets null.
		Send(Message("SynchroniseDeck", "deck", d, "modified", modified), (error, r) => handler(error, error == null ? Deck(r["deck"]) : null));
	}

	public static void _QuickMatch(System.Action<string> handler, int deckId)
	{
		Send(Message("QuickMatch", "deckId", deckId), handler);
	}

	public static void _StartPoll(System.Action<string> handler = null)
	{
		// Goes straight to ConnectionManager without building a message here; handler may be null.
		ConnectionManager._StartPoll(handler);
	}

	public static void _CancelQuickMatch(System.Action<string> handler)
	{
		Send(Message("CancelQuickMatch"), handler);
	}

	/// <summary>
	/// The reply gives the nick and rating to play the match with; a failed request gives a null nick.
	/// </summary>
	public static void _StartedAIMatchMessage(System.Action<string, int> handler)
	{
		// On failure the handler gets a null nick and a rating of 0.
		Send(Message("StartedAIMatch"), (error, r) => handler(error == null ? (string)r["nick"] : null, error == null ? Int(r["rating"]) : 0));
	}

	public static void _ChooseDefaultDeck(System.Action<string, DeckData, List<CardCountData>> handler, int heroId)
	{
		// The card pool is read even on failure, and it is empty when the reply has none.
		Send(Message("ChooseDefaultDeck", "heroId", heroId), (error, r) => handler(error, error == null ? Deck(r["deck"]) : null, Pool(r)));
	}

	public static void _DeployCreature(System.Action<string> handler, int cardId, int cardClass, int x, int y)
	{
		Send(Message("DeployCreature", "cardId", cardId, "cardClass", cardClass, "x", x, "y", y), handler);
	}

	public static void _MoveCreature(System.Action<string> handler, int cardId, int x, int y)
	{
		Send(Message("MoveCreature", "cardId", cardId, "x", x, "y", y), handler);
	}

	public static void _EndTurn(System.Action<string> handler)
	{
		Send(Message("EndTurn"), handler);
	}

	public static void _Forfeit(System.Action<string> handler)
	{
		Send(Message("Forfeit"), handler);
	}

	public static void _ActivateAbility(System.Action<string> handler, int cardId, int cardClass, int sacrificeId)
	{
		Send(Message("ActivateAbility", "cardId", cardId, "cardClass", cardClass, "sacrificeId", sacrificeId), handler);
	}

	public static void _ActivateAbilityTargetNode(System.Action<string> handler, int cardId, int cardClass, int x, int y, int sacrificeId)
	{
		Send(Message("ActivateAbilityTargetNode", "cardId", cardId, "cardClass", cardClass, "x", x, "y", y, "sacrificeId", sacrificeId), handler);
	}

	public static void _ActivateAbilityTargetCreature(System.Action<string> handler, int cardId, int cardClass, int targetId, int sacrificeId)
	{
		Send(Message("ActivateAbilityTargetCreature", "cardId", cardId, "cardClass", cardClass, "targetId", targetId, "sacrificeId", sacrificeId), handler);
	}

	public static void _CurrentHand(System.Action<string, CardData[]> handler)
	{
		// The cards are read regardless of the error; a reply without "cards" gives an empty
		// array.
		Send(Message("CurrentHand"), (error, r) => handler(error, List(r, "cards").Select(Card).ToArray()));
	}
}
