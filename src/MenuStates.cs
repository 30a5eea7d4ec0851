using UnityEngine;

/// <summary>
/// The states of the screens that States.cs creates beside Splash, Options, HelpMenu and Leaderboard.
/// Each state reacts to the events listed in its switch; any other event is only logged.
/// </summary>
public class LoginScreen : State
{
	public LoginScreen()
	{
		state = STATES.LoginScreen;
	}

	public override void Trigger(SM_EVENTS eventType)
	{
		switch (eventType)
		{
			case SM_EVENTS.Default:
			StateMachine.ChangeState(STATES.MainMenu);
			break;
			default:
			UnityEngine.Debug.Log("no action defined");
			break;
		}
	}
}

public class LoadingScreen : LoginScreen
{
	public LoadingScreen()
	{
		state = STATES.LoadingScreen;
	}
}

/// <summary>
/// Its buttons open the screens with StateMachine.ChangeState. Returning here ends a single-player game.
/// </summary>
public class MainMenu : State
{
	public MainMenu()
	{
		state = STATES.MainMenu;
		SinglePlayerGame.gameStarted = false;
	}

	public override void Trigger(SM_EVENTS eventType)
	{
		UnityEngine.Debug.Log("no action defined");
	}
}

/// <summary>
/// Like the options screen, Back returns to the main menu.
/// </summary>
public class AccountManagement : Options
{
	public AccountManagement()
	{
		state = STATES.AccountManagement;
	}
}

public class ShopScreen : AccountManagement
{
	public ShopScreen()
	{
		state = STATES.ShopScreen;
	}
}

public class DeckManagement : AccountManagement
{
	public DeckManagement()
	{
		state = STATES.DeckManagement;
	}
}

/// <summary>
/// Default goes to the deck choice with a single-player game started.
/// </summary>
public class SinglePlayerLobby : AccountManagement
{
	public SinglePlayerLobby()
	{
		state = STATES.SinglePlayerLobby;
	}

	public override void Trigger(SM_EVENTS eventType)
	{
		if (eventType != SM_EVENTS.Default)
		{
			base.Trigger(eventType);
			return;
		}
		SinglePlayerGame.gameStarted = true;
		StateMachine.ChangeState(STATES.DeckSelection);
	}
}

/// <summary>
/// A picked deck (Default) or a match against the computer (OnlineAIGame) starts the game.
/// </summary>
public class DeckSelection : AccountManagement
{
	public DeckSelection()
	{
		state = STATES.DeckSelection;
	}

	public override void Trigger(SM_EVENTS eventType)
	{
		if (eventType == SM_EVENTS.Back)
			base.Trigger(eventType);
		else
			StateMachine.ChangeState(STATES.MainGame);
	}
}

public class MainGame : AccountManagement
{
	public MainGame()
	{
		state = STATES.MainGame;
		asyncLoadingRequired = true;
	}
}
