/*
 * Starts an analytics session when the splash state is built. The Default event moves on to the
 * login screen.
 */
using UnityEngine;

public class Splash : State {

    
    public Splash()
    {
        state = STATES.Splash;
		FlurryCrossplatform.Instance.onStartSession("YOUR_FLURRY_API_KEY");
    }

    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Default:
				StateMachine.ChangeState(STATES.LoginScreen);
                break;
            default:
                // Any other event is only logged, and the state stays the same.
                Debug.Log("no such action defined");
                break;
        }
    }

}
