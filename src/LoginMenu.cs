/*
 * Reads the login form's account name, password and remember-me toggle. If remember-me was saved,
 * it fills them in from saved values.
 */
using UnityEngine;

public class LoginMenu : MonoBehaviour {
	private UITextField textFieldAccountName;
	private UITextField textFieldPassword;
	private UIStateToggleBtn toggleRememberMe;

	// Use this for initialization
	void Awake () {
		textFieldAccountName = transform.FindChild("TextFieldAccountName").GetComponent<UITextField>();
		textFieldPassword = transform.FindChild("TextFieldPassword").GetComponent<UITextField>();
		toggleRememberMe = transform.FindChild("ToggleRememberMe").GetComponent<UIStateToggleBtn>();
		if(SaveManager.GetLoginRememberMe()) {
			textFieldAccountName.Text = SaveManager.GetLoginAccountName();
			textFieldPassword.Text = SaveManager.GetLoginPassword();
			// Toggles once from the prefab's starting state. RememberMe treats state 1 as checked.
			toggleRememberMe.ToggleState();
		}
	}
	
	public string AccountName() {
		return textFieldAccountName.Text;
	}
	
	public string Password() {
		return textFieldPassword.Text;
	}
	
	/// <summary>
	/// Only state 1 counts as checked. Every other state returns false.
	/// </summary>
	public bool RememberMe() {
		int state = toggleRememberMe.StateNum; 
		if(state == 1)
			return true;
		
		return false;
	}
	
}
