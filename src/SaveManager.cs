using UnityEngine;
using System.Linq;

/// <summary>
/// What the game keeps on the device, in PlayerPrefs.
/// </summary>
public static class SaveManager
{
	public static bool GetLoginRememberMe()
	{
		return PlayerPrefs.GetInt("LoginRememberMe") == 1;
	}

	public static string GetLoginAccountName()
	{
		return PlayerPrefs.GetString("LoginAccountName");
	}

	public static string GetLoginPassword()
	{
		return PlayerPrefs.GetString("LoginPassword");
	}

	/// <summary>
	/// Keeps the account and password when remember-me is on, and forgets them when it is off.
	/// </summary>
	public static void SetLoginCredentials(bool rememberMe, string accountName, string password)
	{
		PlayerPrefs.SetInt("LoginRememberMe", rememberMe ? 1 : 0);
		PlayerPrefs.SetString("LoginAccountName", rememberMe ? accountName : "");
		PlayerPrefs.SetString("LoginPassword", rememberMe ? password : "");
	}

	public static void SetChosenDeck(int saveSlot)
	{
		PlayerPrefs.SetInt("ChosenDeck", saveSlot);
	}

	/// <summary>
	/// Keeps the deck in its save slot: the hero, then each card's id and class.
	/// </summary>
	public static void SaveDeck(DeckData deck)
	{
		PlayerPrefs.SetString("Deck" + deck.saveSlot, deck.heroId + ";" + string.Join(",", deck.cards.Select(c => c.id + ":" + c.cardClass).ToArray()));
	}
}
