/*
 * Lets a new player pick one of four preset faction decks and asks the server to grant it. Start
 * builds a mini hero card button for each faction and selects the first one. Selecting a faction
 * updates the name and description texts and moves one rotating highlight onto that card. The
 * choose button sends the selected hero id to the server. A successful reply stores the returned
 * deck and card pool locally and moves the state machine on to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using MiniJSON;
using GarbeRio.GameEngine;

public class DefaultDeckSelection : MonoBehaviour {
	
	/// <summary>
	/// Holds the four factions in display order. A list index is also the button data value and the
	/// value of selectedDeckIndex.
	/// </summary>
	private List<FactionData> factions = new List<FactionData>();
	public SpriteText factionName;
	public SpriteText factionDescription;
	public PackedSprite buttonEffectPrefab;
	/// <summary>
	/// Created on first selection and then reused. Update spins it every frame.
	/// </summary>
	private Transform buttonEffect;
	private LoaderIcon loader;
	public LoaderIcon loaderPrefab;
	private int selectedDeckIndex;
	private UIButton chooseDeckButton;
	
	// Use this for initialization
	void Start () {
		// The child must be named exactly "ChooseDeckButton". Without it, Start fails here before
		// any faction is built.
		Transform chooseDeckButtonTf = transform.FindChild("ChooseDeckButton");
		chooseDeckButton = chooseDeckButtonTf.GetComponent<UIButton>();
		chooseDeckButton.SetValueChangedDelegate(ChooseDeckButtonPressed);
		factions.Add (new FactionData(13,
		                              "Bearclaw Brotherhood",                  
		                              "Shamans of the north, unleashing the forces of arctic nature and the hatred of the dead. Command over human minds and the realms of the spirits will bring all opposition to its knees.",
		                              GameConstants.Faction.MYSTICS));
		factions.Add (new FactionData(62,
		                              "Danann Covenant",                  
		                              "Aristocratic witches about to release the vengeful faerie people of old into the 20th century. Under the ancient burial mounds an inhuman army is biding its time.",
		                              GameConstants.Faction.COVENANT));
		factions.Add (new FactionData(47,
		                              "Order of Zahir",                  
		                              "Men learned in esoteric lore and trained in scientific rigor in quest for eternal life. Will they succeed in the Great Work of Alchemy and attain total mastery over matter?",
		                              GameConstants.Faction.ALCHEMISTS));
		factions.Add (new FactionData(65,
		                              "The Vril Society",                  
		                              "Combining ancient Hyperborean energies of the underworld with brutal modern technology. Their ruthless will to power is fueled by total readiness for self-sacrifice.",
		                              GameConstants.Faction.UBERMEN));

		
		
		
		// Each faction i is placed at the child "FactionButtonPos" + (i+1), so the scene needs
		// FactionButtonPos1 to FactionButtonPos4.
		for(int i=0, l=factions.Count; i<l; i++) {
			FactionData deck = factions[i];
			Card card = CardManager.GetCopyOfCard(deck.HeroId);
			GameObject cardInstance = CardToPrefab.GetMiniCardInstanceForMenus(card, true, true);
			cardInstance.transform.parent = transform;
			Vector3 pos = transform.FindChild("FactionButtonPos" + (i+1)).position;
			cardInstance.transform.position = pos;
			// The highlight position is stored one unit further along z than the card itself.
			deck.Position = new Vector3(pos.x, pos.y, pos.z+1);
			// Stores the changed entry back in the list.
			factions[i] = deck;
			UIButton factionButton = cardInstance.GetComponent<UIButton>();
			factionButton.data = i;
			factionButton.SetValueChangedDelegate(ButtonPressed);
			
		}		
		// Runs before the first Update, so buttonEffect already exists when Update rotates it.
		SelectFaction(0);
	}
	
	// Update is called once per frame
	void Update () {
		// Turns the highlight at 200 degrees per second, whatever the frame rate.
		buttonEffect.Rotate(Vector3.back * Time.deltaTime * 200);
	}
	
	public void SelectFaction(int index) {
		selectedDeckIndex = index;
		FactionData deck = factions[index];
		
		factionName.Text = deck.Name;
		factionDescription.Text = deck.Description;
		ActivateButtonEffect(index);
	}
	
	public void ActivateButtonEffect(int index) {
		// Only one highlight object is ever created. Later selections just move it.
		if(buttonEffect == null) {
			PackedSprite sprite = (PackedSprite)Instantiate(buttonEffectPrefab);
			buttonEffect = sprite.transform;
			
		}
		buttonEffect.position = factions[index].Position;
	}
	
	private void ButtonPressed(IUIObject iuiObject) {
		UIButton btn = (UIButton)iuiObject;
        int index = (int)btn.data;
        
        SelectFaction(index);
	}
	
	private void ChooseDeckButtonPressed(IUIObject iuiObject) 
	{

		// Sends whichever faction was selected last, which is the first one if the player never
		// pressed a faction card.
		int heroId = factions[selectedDeckIndex].HeroId;

		MessageCreator._ChooseDefaultDeck(DefaultDeckDelegate, heroId);
		loader = (LoaderIcon)Instantiate(loaderPrefab, new Vector3(0,0,-10), Quaternion.identity);
		loader.SetFeedbackText("Contacting server");			
		FlurryCrossplatform.logEvent("New Account: Chose " + GameConstants.GetNameForFaction(factions[selectedDeckIndex].Faction, true) + " Deck");
	}
	
    /// <summary>
    /// On failure the loader shows an error and is removed after 2 seconds, and the player can
    /// choose again. On success the loader stays up during the 2 second wait before the state
    /// changes.
    /// </summary>
    public void DefaultDeckDelegate(string error, DeckData deck, List<CardCountData> cardPool)
    {
    	if(error != null)
    	{
    		Debug.Log(error);
			loader.SetFeedbackText("Failed to upload data");
    		RemoveLoader();
    		return;
    	}
    	
		SaveManager.SaveDeck (deck);
		List<DeckData> deckDataList = new List<DeckData>();
		deckDataList.Add(deck);
		// Seeds local storage with the server's card pool and a deck list that holds only the new
		// deck.
		CardStorage.Instance.InitializeCards (cardPool, deckDataList);
    	
    	ProceedToMainMenu();
    }
	
	private void RemoveLoader()
	{
		StartCoroutine(DelayRemoveLoader(loader));
	}
	
	private IEnumerator DelayRemoveLoader(LoaderIcon shownLoader)
	{
		yield return new WaitForSeconds(2);
		Destroy(shownLoader.gameObject);
		// The field is cleared only if it still points to the loader this coroutine removed, so a
		// loader created in the meantime is kept.
		if (loader == shownLoader)
			loader = null;				
	}

	private void ProceedToMainMenu()
	{
		StartCoroutine(DelayStateChange());
	}
	
	private IEnumerator DelayStateChange()
	{
		yield return new WaitForSeconds(2);
		// The state machine's Default event is sent once the 2 second delay is over.
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
