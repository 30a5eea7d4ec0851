using UnityEngine;

/// <summary>
/// What the game keeps on the device, in PlayerPrefs.
/// </summary>
public static class SaveManager
{
	public static bool GetLoginRememberMe()
	{
		return PlayerPrefs.GetInt("LoginRememberMe") == 1;
	}

	public static string GetLoginAccountName()
	{
		return PlayerPrefs.GetString("LoginAccountName");
	}

	public static string GetLoginPassword()
	{
		return PlayerPrefs.GetString("LoginPassword");
	}
}
