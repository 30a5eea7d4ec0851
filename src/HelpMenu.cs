/*
 * Help screen state that returns to the main menu on Back and only logs any other event.
 */
using UnityEngine;

public class HelpMenu : State
{
	public HelpMenu()
	{
		state = STATES.HelpMenu;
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
