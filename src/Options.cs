/*
 * Options state, tagged OptionsScreen in its constructor; Back returns to the main menu, other
 * events only log.
 */
using UnityEngine;

public class Options : State
{
	public Options()
	{
		state = STATES.OptionsScreen;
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
