using UnityEngine;
using GarbeRio.GameEngine;

/// <summary>
/// Makes the objects that show cards.
/// </summary>
public static class CardToPrefab
{
	/// <summary>
	/// A small card for the menus: an object named after the card, with a button.
	/// </summary>
	public static GameObject GetMiniCardInstanceForMenus(Card card, bool showName, bool interactive)
	{
		GameObject go = new GameObject(card.Name);
		UIButton button = go.AddComponent<UIButton>();
		button.Text = showName ? card.Name : "";
		button.controlIsEnabled = interactive;
		return go;
	}
}
