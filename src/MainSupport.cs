using UnityEngine;

/// <summary>
/// Lives in the first scene and is kept across scenes: starts the state machine in Splash and leaves
/// the splash after a short time. Holds the player's nick and rating.
/// </summary>
public class MainSupport : MonoBehaviour
{
	public static string playerNick;
	public static int playerRating;

	/// <summary>
	/// Seconds that the splash is shown.
	/// </summary>
	public float splashSeconds = 2f;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		StateMachine.ChangeState(STATES.Splash);
		Invoke("LeaveSplash", splashSeconds);
	}

	void LeaveSplash()
	{
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
