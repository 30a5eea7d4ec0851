/*
 * Leaderboard state: a Back event changes to the main menu, and every other event is only logged.
 */
using UnityEngine;

public class Leaderboard : State
{
	public Leaderboard()
	{
		state = STATES.Leaderboard;
	}

	public override void Trigger(SM_EVENTS eventType)
	{
		switch (eventType)
		{
			case SM_EVENTS.Back:
			StateMachine.ChangeState(STATES.MainMenu);
			break;
			default:
			UnityEngine.Debug.Log("no action defined");
			break;
		}
	}
}
