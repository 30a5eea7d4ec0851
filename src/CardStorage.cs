using System.Collections.Generic;
using GarbeRio.GameEngine;

/// <summary>
/// The player's card pool and decks, as the server last sent them.
/// </summary>
public class CardStorage
{
	public static readonly CardStorage Instance = new CardStorage();

	List<CardCountData> cardPool = new List<CardCountData>();
	List<DeckData> decks = new List<DeckData>();

	public void InitializeCards(List<CardCountData> pool, List<DeckData> deckList)
	{
		cardPool = pool;
		decks = deckList;
	}

	public List<DeckData> GetDeckList()
	{
		return decks;
	}

	/// <summary>
	/// The deck in that save slot, or null.
	/// </summary>
	public DeckData GetDeck(int saveSlot)
	{
		return decks.Find(d => d.saveSlot == saveSlot);
	}

	/// <summary>
	/// A copy of the card class when the player owns it, else null.
	/// </summary>
	public Card GetCard(int cardClass)
	{
		if (!cardPool.Exists(c => c.cardClass == cardClass && c.count > 0))
			return null;
		return CardManager.GetCopyOfCard(cardClass);
	}

	/// <summary>
	/// A deck that the server has not given an id yet.
	/// </summary>
	public bool IsDeckModified(int saveSlot)
	{
		return GetDeck(saveSlot).deckId == 0;
	}

	public void SaveSynchronisedDeck(DeckData deck)
	{
		decks.RemoveAll(d => d.saveSlot == deck.saveSlot);
		decks.Add(deck);
	}
}
