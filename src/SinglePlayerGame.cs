/// <summary>
/// The single-player game's flags.
/// </summary>
public static class SinglePlayerGame
{
	/// <summary>
	/// Set by the single-player lobby; a deck picked while it is set plays the single-player game.
	/// </summary>
	public static bool gameStarted = false;
}
