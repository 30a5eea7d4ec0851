using UnityEngine;

/// <summary>
/// A busy sign with a line of feedback and, when enabled, a cancel button. Prefab "Support/Loader".
/// </summary>
public class LoaderIcon : MonoBehaviour
{
	public SpriteText feedbackText;
	public UIButton cancelButton;

	/// <summary>
	/// A new loader in front of the camera.
	/// </summary>
	public static LoaderIcon Instantiate()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Support/Loader"));
		go.transform.position = Camera.mainCamera.transform.position + new Vector3(0, 0, 5);
		return go.GetComponent<LoaderIcon>();
	}

	public void SetFeedbackText(string text)
	{
		feedbackText.Text = text;
	}

	public void EnableCancelButton(System.Action onCancel)
	{
		cancelButton.gameObject.SetActiveRecursively(true);
		cancelButton.SetValueChangedDelegate(button => onCancel());
	}
}
