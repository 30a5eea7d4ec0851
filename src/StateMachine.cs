using UnityEngine;

public enum STATES
{
	Null, Splash, LoadingScreen, LoginScreen, MainMenu, OptionsScreen, HelpMenu, AccountManagement,
	SinglePlayerLobby, Leaderboard, ShopScreen, MainGame, DeckManagement, DeckSelection
}

public enum SM_EVENTS { Default, Back, OnlineAIGame }

/// <summary>
/// The screens' state machine: each state has a scene of the same name.
/// </summary>
public static class StateMachine
{
	static State current;

	public static void ChangeState(STATES state)
	{
		current = States.CreateState(state);
		if (current.asyncLoadingRequired)
			Application.LoadLevelAsync(state.ToString());
		else
			Application.LoadLevel(state.ToString());
	}

	public static void Trigger(SM_EVENTS eventType)
	{
		current.Trigger(eventType);
	}
}
