/*
 * Shows a scrollable list of help topics and opens a large popup with the text and image for the
 * chosen topic. The same index is used for the list button, tutorialTopics, GetTutorialText and
 * tutorialImages, so all of them must stay in the same order and have the same length. curIndex is
 * the topic shown in the popup, or -1 when no popup is open. oldIndex keeps the previous value so
 * that UpdatePopupItems only changes the page controls when that is needed.
 */
using UnityEngine;

public class HelpScrollList : MonoBehaviour {

	public   GameObject[]   tutorialImages;
	public GameObject listItemPrefab;
    public GameObject ListEndLinePrefab;
	public GameObject popupItems;
	public UIButton prevButton;
	public UIButton nextButton;
	public SpriteText pageNumber;
	
	private GameObject listEndLine;
    public UIScrollList scrollList;
	
	private int curIndex = -1;
	private int oldIndex = -1;
	private SimplePopup popup;
		
	// Use this for initialization
	void Start () {
		InitList();
		UpdatePopupItems();
		// Hides the parent of the first tutorial image, which is assumed to hold every image. Each
		// image is then switched on by itself while its topic is shown.
		tutorialImages[0].transform.parent.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Eleven topics. Their order must match the cases in GetTutorialText and the tutorialImages
	/// array.
	/// </summary>
	public static readonly string[] tutorialTopics = new string[]{
		"* GAME GOAL *",
		"* DECKS *",
		"* HEROES *",
		"* CARD COST *",
		"* GAME BOARD *",
		"* TURN FLOW *",
		"* UNITS *",
		"* POWER *",
		"* COMBAT *",
		"* ACTIVATED ABILITIES *",
		"* ACTION CARDS *"		
	};
	
	/// <summary>
	/// index goes up inside AddItemToList, so the first item gets topic 0, the next gets topic 1,
	/// and so on. The end line is always added last.
	/// </summary>
	public void InitList() {
		int index = 0;
		for (int i=0; i<tutorialTopics.Length; i++)
			AddItemToList(ref index);
		
		listEndLine = (GameObject)GameObject.Instantiate(ListEndLinePrefab);
        scrollList.AddItem(listEndLine);
	}
	
	public void AddItemToList (ref int index)
    {
        GameObject go = (GameObject)GameObject.Instantiate(listItemPrefab, new Vector3(0, 0, -0.1f), Quaternion.identity);
        DeckListItem deckListItem = go.GetComponent<DeckListItem>();
        deckListItem.SetDeckName(tutorialTopics[index]);

        UIButton button = go.GetComponentInChildren<UIButton>();
        // The button stores its topic index, which ListButtonPressed later reads back.
        button.data = index;
        button.AddValueChangedDelegate(ListButtonPressed);
        scrollList.AddItem(go);

        index++;
    }
	
	private void ListButtonPressed(IUIObject uiObject)
    {
		// While a popup is open, presses on list items are ignored, so only one popup exists at a
		// time.
		if(popup != null)
			return;
		
        UIButton btnObj = uiObject as UIButton;
        curIndex = (int)btnObj.data;
		OpenHelpPopup(tutorialTopics[curIndex], GetTutorialText(curIndex));
		UpdatePopupItems();		
    }
	
	void OpenHelpPopup(string title, string text) {
		// Turns on the image for the topic before the popup opens. popupResponse and the page
		// handlers turn it off again.
		tutorialImages[curIndex].SetActiveRecursively(true);
		popup = SimplePopup._PopupLarge();
		popup.Message.maxWidth = 22;
		popup.Initialize(popupResponse, title, text, true, new Vector3(0,0,-5), false, false, true, true);
		popup.Message.SetLineSpacing(0.8f);
	}
	
	void popupResponse(bool response) {
		// The response value is ignored. Closing the popup always hides the image, resets curIndex
		// to -1 and clears popup, so list items work again.
		tutorialImages[curIndex].SetActiveRecursively(false);
		curIndex = -1;
		popup = null;
		UpdatePopupItems();
		// Frees assets that are no longer in use, such as the image that was just hidden.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Hides the current image before moving on. It relies on UpdatePopupItems having disabled next
	/// on the last topic, so curIndex never passes the end.
	/// </summary>
	void nextTutorialPressed() {
		tutorialImages[curIndex].SetActiveRecursively(false);
		curIndex++;
		UpdateTutorialPopup();
	}
	
	void prevTutorialPressed() {
		tutorialImages[curIndex].SetActiveRecursively(false);
		curIndex--;
		UpdateTutorialPopup();
	}

	/// <summary>
	/// Fills the open popup again in place. The popup must still exist.
	/// </summary>
	void UpdateTutorialPopup() {
		popup.Message.Text = GetTutorialText(curIndex);
		popup.Title.Text = tutorialTopics[curIndex];
		tutorialImages[curIndex].SetActiveRecursively(true);
		UpdatePopupItems();
		FlurryCrossplatform.logEvent("Tutorial: Read Tutorial " + (curIndex + 1));
	}
	
	void UpdatePopupItems() {
		// The popup controls are hidden when no topic is shown. They are shown again only when a
		// topic opens from the closed state (oldIndex -1).
		if(curIndex == -1) {
			popupItems.SetActiveRecursively(false);
		} else if(oldIndex == -1) {
			popupItems.SetActiveRecursively(true);
		}
		
		// At an end of the range only the matching arrow is disabled. Both arrows are set back to
		// normal only when leaving an end. For example, going from 0 to 1 runs the third branch
		// and turns prev on again.
		if(curIndex == 0) {
			prevButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		} else if(curIndex == tutorialTopics.Length - 1) {
			nextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		} else if(oldIndex == 0 || oldIndex == tutorialTopics.Length - 1) {
			prevButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			nextButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		
		// Shows a 1-based page, for example "3/11" for curIndex 2.
		pageNumber.Text ="" + (curIndex + 1) + "/" + tutorialTopics.Length;
		oldIndex = curIndex;
	}
	
	/// <summary>
	/// Indexes 0 to 10 match tutorialTopics. Any other index returns null.
	/// </summary>
	public static string GetTutorialText(int index) {
		switch(index) {
		case 0: // GAME GOAL 
			return
				"Conquer your opponent's stronghold\n"
				+ "or\n"
				+ "gain 60 domination points";
		case 1: // DECKS 
			return
				"Decks consist of at least 30 cards and no more than 3 copies "
				+ "of any single card.\n\n"
				+ "Each deck is built around a hero, which decides the cabals that "
				+ "you can use.";
		case 2: // HEROES 
			return
				"All heroes have a special ability that can be activated "
				+ "once per game.\n\n"
				+ "Heroes also reduce the cost of cards from their own cabal.";
		case 3: // CARD COST 
			return
				"To play a card, you have to pay resources equal to its base cost "
				+ "plus loyalty cost.\n\n"
				+ "Loyalty costs are reduced for "
				+ "each unit you already control of the same cabal.";
		
		case 4: // GAME BOARD 
			return
				"Tiles are conquered with units. In addition to generating domination "
				+ "points, special locations either generate resources or allow the "
				+ "deployment of units.";
		case 5: // TURN FLOW 
			return
				"Each turn you get resources, domination points and a card.\n\n"
				+ "You can play cards, move units and use abilities in any order.";
		case 6: // UNITS 
			return
				"Moving, attacking and some special abilities exhaust the unit, "
				+ "making it unavailable until your next turn. Units are played on "
				+ "your stronghold or on a conquered deployment location.";
		case 7: // POWER 
			return
				"Units have a power rating that indicates both how much damage they "
				+ "deal and can survive. A red number indicates damage and a green "
				+ "number indicates Stamina, which is additional damage resistance.";
		case 8: // COMBAT 
			return
				"Units in combat attack each other simultaneously, unless Fast Attack "
				+ "or Slow Attack abilities are involved. Toughness ability blocks "
				+ "off one point of damage each time the unit is hit.";
		case 9: // ACTIVATED ABILITIES 
			return
				"Activating hero and unit abilities usually has a resource cost to "
				+ "play. They may also exhaust the unit.";
		case 10: // ACTION CARDS 
			return
				"Action cards are played once and then discarded. They may have "
				+ "effects on units, players or the game board.";
		
		default:
			return null;
		}
	}
}
