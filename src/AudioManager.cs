using UnityEngine;

public enum SFX { ButtonPressed }

/// <summary>
/// Plays the sound effects; the sound and music switches are kept in PlayerPrefs, on by default.
/// </summary>
public class AudioManager
{
	public static readonly AudioManager Instance = new AudioManager();

	public bool IsSoundEnabled()
	{
		return PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
	}

	public bool IsMusicEnabled()
	{
		return PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
	}

	public void ToggleSfx()
	{
		PlayerPrefs.SetInt("SoundEnabled", IsSoundEnabled() ? 0 : 1);
	}

	public void ToggleMusic()
	{
		PlayerPrefs.SetInt("MusicEnabled", IsMusicEnabled() ? 0 : 1);
	}

	/// <summary>
	/// Plays the clip "Sounds/" + the effect's name, only while sound is on.
	/// </summary>
	public void PlaySfx(SFX sfx)
	{
		if (IsSoundEnabled())
			AudioSource.PlayClipAtPoint((AudioClip)Resources.Load("Sounds/" + sfx), Camera.mainCamera.transform.position);
	}
}
