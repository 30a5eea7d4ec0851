/*
 * Maps each STATES value to a new State object, so every call returns a fresh instance.
 * OptionsScreen maps to the Options class.
 */
using System;

public class States
{
    public static State CreateState(STATES currentState)
    {
        switch (currentState)
        {
            case STATES.Splash: return new Splash();
            case STATES.LoadingScreen: return new LoadingScreen();
            case STATES.LoginScreen: return new LoginScreen();
            case STATES.MainMenu: return new MainMenu();
            case STATES.OptionsScreen: return new Options();
            case STATES.HelpMenu: return new HelpMenu();
            case STATES.AccountManagement: return new AccountManagement();
            case STATES.SinglePlayerLobby: return new SinglePlayerLobby();
            case STATES.Leaderboard: return new Leaderboard();
            case STATES.ShopScreen: return new ShopScreen();
			case STATES.MainGame: return new MainGame();
			case STATES.DeckManagement: return new DeckManagement();
			case STATES.DeckSelection: return new DeckSelection();
            // A value without a case throws, and the message has the value's name added to the
            // end.
            default: throw new Exception("error: no such scene" + currentState);

        }
    }
}
