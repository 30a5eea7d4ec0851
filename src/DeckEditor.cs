using UnityEngine;

/// <summary>
/// The deck editor of the deck management screen; SelectedSymbol is the save slot of the deck it edits.
/// </summary>
public class DeckEditor : MonoBehaviour
{
	public int SelectedSymbol;
}
