using UnityEngine;

public static class MainMenuManager
{
	/// <summary>
	/// Turns a menu button on or off, greying its text when off.
	/// </summary>
	public static void SetMenuItemState(UIButton button, bool on)
	{
		button.SetControlState(on ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		button.spriteText.SetColor(on ? Color.white : Color.gray);
	}
}
