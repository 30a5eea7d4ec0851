using UnityEngine;

/// <summary>
/// A popup with a title, a message and OK or Cancel buttons, from the prefabs "Support/PopupSmall"
/// and "Support/PopupLarge". Either button answers the response and closes it.
/// </summary>
public class SimplePopup : MonoBehaviour
{
	public SpriteText Title;
	public SpriteText Message;
	public UIButton okButton;
	public UIButton cancelButton;
	private System.Action<bool> response;

	public static SimplePopup _PopupSmall()
	{
		return ((GameObject)Instantiate(Resources.Load("Support/PopupSmall"))).GetComponent<SimplePopup>();
	}

	public static SimplePopup _PopupLarge()
	{
		return ((GameObject)Instantiate(Resources.Load("Support/PopupLarge"))).GetComponent<SimplePopup>();
	}

	/// <summary>
	/// A popup without a response, at the given depth.
	/// </summary>
	public void Initialize(string title, string message, bool showOk, float depth)
	{
		Initialize(null, title, message, showOk, new Vector3(0, 0, depth), false, false, false, false);
	}

	/// <summary>
	/// The last two flags only choose how it looks, which nothing here draws.
	/// </summary>
	public void Initialize(System.Action<bool> response, string title, string text, bool showOk, Vector3 position,
		bool showCancel, bool closeOnBackgroundTap, bool dimBackground, bool animate)
	{
		this.response = response;
		Title.Text = title;
		Message.Text = text;
		transform.position = position;
		okButton.gameObject.SetActiveRecursively(showOk);
		cancelButton.gameObject.SetActiveRecursively(showCancel);
		okButton.SetValueChangedDelegate(button => Answer(true));
		cancelButton.SetValueChangedDelegate(button => Answer(false));
	}

	private void Answer(bool answer)
	{
		Destroy(gameObject);
		if (response != null)
			response(answer);
	}
}
