/// <summary>
/// The single-player game's flags.
/// </summary>
public static class SinglePlayerGame
{
	/// <summary>
	/// Set by the single-player lobby; a deck picked while it is set plays the single-player game.
	/// </summary>
	public static bool gameStarted = false;

	/// <summary>
	/// Set when playing without the server; the screens then turn off what needs the network.
	/// </summary>
	public static bool offlineGame = false;

	/// <summary>
	/// The picked deck is saved as the chosen one and the game goes on.
	/// </summary>
	public static void PlayDeckSelected(int saveSlot)
	{
		SaveManager.SetChosenDeck(saveSlot);
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
