/// <summary>
/// A row of a list: its button shows the name and its symbol the deck's symbol.
/// </summary>
public class DeckListItem : DeckSymbolBase
{
	public void SetDeckName(string name)
	{
		GetComponentInChildren<UIButton>().Text = name;
	}
}
