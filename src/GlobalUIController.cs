using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scenes' button handlers. Its object is tagged "GlobalUIController".
/// </summary>
public class GlobalUIController : MonoBehaviour
{
	/// <summary>
	/// The panel where an account without decks chooses its first deck (DefaultDeckSelection).
	/// </summary>
	public GameObject defaultDeckPanel;
	private LoginMenu loginMenu;
	private LoaderIcon loader;

	/// <summary>
	/// Sends the login form's account and password to the server.
	/// </summary>
	public void buttonLogin()
	{
		loginMenu = (LoginMenu)FindObjectOfType(typeof(LoginMenu));
		loader = LoaderIcon.Instantiate();
		loader.SetFeedbackText("Logging in...");
		MessageCreator._Login(LoginReply, loginMenu.AccountName(), loginMenu.Password());
	}

	/// <summary>
	/// On success the credentials are saved or forgotten by remember-me, and the account's nick,
	/// rating, decks and cards are kept; an account without decks is shown the default-deck panel.
	/// A refusal stays on the loader for 3 s.
	/// </summary>
	private void LoginReply(string error, string nick, int rating, List<DeckData> decks, List<CardCountData> cardPool)
	{
		if (error != null)
		{
			loader.SetFeedbackText(error);
			Destroy(loader.gameObject, 3f);
			return;
		}

		SaveManager.SetLoginCredentials(loginMenu.RememberMe(), loginMenu.AccountName(), loginMenu.Password());
		MainSupport.playerNick = nick;
		MainSupport.playerRating = rating;
		CardStorage.Instance.InitializeCards(cardPool, decks);
		Destroy(loader.gameObject);
		if (decks.Count == 0)
			defaultDeckPanel.SetActiveRecursively(true);
		else
			StateMachine.Trigger(SM_EVENTS.Default);
	}

	/// <summary>
	/// Opens the deck editor on the deck in its selected save slot.
	/// </summary>
	public void buttonDeckManagerEditDeck()
	{
		DeckEditor deckEditor = (DeckEditor)FindObjectOfType(typeof(DeckEditor));
		DeckData deck = CardStorage.Instance.GetDeck(deckEditor.SelectedSymbol);
		deckEditor.GetComponentInChildren<SpriteText>().Text = "Deck " + deck.saveSlot + ": " + deck.cards.Count + " cards";
	}
}
