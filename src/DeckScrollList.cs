using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using MiniJSON;
using GarbeRio.GameEngine;

public delegate void DelegateSelectDeck(int saveSlot);

public class DeckScrollList : MonoBehaviour
{
    public GameObject listItemPrefab;
    public GameObject ListEndLinePrefab;

    private GameObject listEndLine;
    public UIScrollList scrollList;
    private DelegateSelectDeck delSelectDeck;
	private LoaderIcon loader;

	/// <summary>
	/// QUICKMATCH_STATE starts at 1. CANCEL_QUICKMATCH is checked by each reply handler, so a reply
	/// that arrives after the player cancels only removes the loader, after a dequeue request when
	/// the server accepted the quickmatch.
	/// </summary>
	private enum QUICKMATCH_STATE {NORMAL = 1, DECK_SYNC, QUICKMATCH, WAIT_FOR_OPPONENT, CANCEL_QUICKMATCH, ERROR};
	private QUICKMATCH_STATE currentState = QUICKMATCH_STATE.NORMAL;
	
	// Set this flag if the player has set up for a quickmatch (see the 30 second delay)
	private bool playerSetOnQuickmatchQueue = false;
	public bool PlayerSetOnQuickmatchQueue 
	{
		get{return playerSetOnQuickmatchQueue;}
	}
	
	void Start()
	{
		LoadDeckList();
	}
    
    public void DelegateEditDeck(int deckId)
    {
    	DeckEditor deckEditor = FindObjectOfType(typeof(DeckEditor)) as DeckEditor;
		deckEditor.SelectedSymbol = deckId;
		GlobalUIController uiController = GameObject.FindGameObjectWithTag("GlobalUIController").GetComponent<GlobalUIController>();
		uiController.buttonDeckManagerEditDeck();
    }
    
	public void AddDeckToList (int symbol, string name) 
	{
		GameObject go = (GameObject)GameObject.Instantiate (listItemPrefab, new Vector3 (0, 0, -0.1f), Quaternion.identity);
		DeckListItem deckListItem = go.GetComponent<DeckListItem> ();
		deckListItem.SetSymbol (symbol);
		deckListItem.SetDeckName (name);
		UIButton button = go.GetComponentInChildren<UIButton> ();
		// The save slot is boxed into button.data, and ListButtonPressed casts it back with (int),
		// so it must stay an int.
		button.data = symbol;
		button.AddValueChangedDelegate (ListButtonPressed);
		scrollList.AddItem (go);
	}
	
	/// <summary>
	/// Each row is labelled with its hero card's name, or left blank when that card is not in
	/// storage. The end line is added after all decks so it stays the last item.
	/// </summary>
	public void LoadDecksFromCardStorage(DelegateSelectDeck del)
	{
		List<DeckData> deckDataList = CardStorage.Instance.GetDeckList();
        
		foreach(DeckData deckData in deckDataList)
		{
			string name = string.Empty;
			Card card = CardStorage.Instance.GetCard(deckData.heroId);
			if(card != null)
			{
				name = card.Name;				
			}
			AddDeckToList(deckData.saveSlot, name);
		}
		
		SetDelegateSelectDeck(del);
		
		listEndLine = (GameObject)GameObject.Instantiate(ListEndLinePrefab);
		scrollList.AddItem(listEndLine);
	}
    
    /// <summary>
    /// The pick handler depends on the scene name, and any other scene loads nothing. In
    /// DeckSelection, a running single-player game takes the pick instead of ranked matchmaking.
    /// </summary>
    public void LoadDeckList()
    {
        string currentScene = Application.loadedLevelName;
        
        if(currentScene == "DeckManagement")
        {
            LoadDecksFromCardStorage(DelegateEditDeck);
        }
        else if(currentScene == "DeckSelection")
        {
            if(SinglePlayerGame.gameStarted)
            {
                LoadDecksFromCardStorage(SinglePlayerGame.PlayDeckSelected);
            }
            else
            {
                LoadDecksFromCardStorage(PlayDeckSelected);
            }
        }
    }
    
    public void ReloadDeckList()
    {
    	// The list is cleared first because LoadDeckList only appends rows and another end line.
    	scrollList.ClearList(true);
    	LoadDeckList();
    }

	public void SetDelegateSelectDeck (DelegateSelectDeck del)
	{
		this.delSelectDeck = del;
	}

	private void ListButtonPressed (IUIObject uiObject)
    {
		UIButton btnObj = uiObject as UIButton;
		int saveSlot = (int)btnObj.data;

        if (delSelectDeck != null)
        {           
            delSelectDeck(saveSlot);            
        }
        else
        {
			Debug.Log("DeckScrollList: Missing DelegateSelectDeck!");
        }
    }

	// Lets the user specify the deck to use for quickmatch
	private void PlayDeckSelected (int saveSlot)
	{
		Debug.Log ("Play deck selected: "+saveSlot);
		// The list is disabled so a second pick cannot start another request. ConnectionFailed and
		// QuickMatchCancelled enable it again.
		scrollList.controlIsEnabled = false;
		GameObject go =(GameObject) GameObject.Instantiate(Resources.Load("Support/Loader"));		
		go.transform.position = new Vector3(0,0,Camera.mainCamera.transform.position.z + 5.0f);
		loader = go.GetComponent<LoaderIcon>();
		loader.SetFeedbackText("Contacting server");
		loader.EnableCancelButton(QuickMatchCancelled);
		
		FlurryCrossplatform.logEvent("Ranked Match: Deck Selection: Chose Deck");
		
		CardStorage cardStorage = CardStorage.Instance;
		DeckData deckData = cardStorage.GetDeck(saveSlot);					
		
		if(deckData == null)
		{
			//This should never happen, but just in case
			throw new System.Exception("Selected deck is null");
		}
		
		//We need to make sure the deck is synchronised with database before quickmatch
		//db might not have the player's local deck because it has been modified
		bool modified = cardStorage.IsDeckModified(saveSlot);		
		
		MessageCreator._SynchroniseDeck(SynchroniseReply, deckData, modified);
		currentState = QUICKMATCH_STATE.DECK_SYNC;
	}	
	
	private void SynchroniseReply(string error, DeckData deck)
    {
		// A cancel pressed during the sync lands here. The loader is removed and no quickmatch is
		// requested.
		if (currentState == QUICKMATCH_STATE.CANCEL_QUICKMATCH)
		{
			ConnectionFailed();
			return;
		}
		
		//Assuming deck synchronisation was successful
        if(error == null)
        {
			loader.SetFeedbackText("Deck synchronised with database");
			CardStorage cardStorage = CardStorage.Instance;
			cardStorage.SaveSynchronisedDeck(deck);
			SaveManager.SetChosenDeck(deck.saveSlot);
			// The quickmatch uses the deckId of the synchronised deck returned by the server, not
			// the local save slot.
			MessageCreator._QuickMatch(QuickMatchReply, deck.deckId);
			currentState = QUICKMATCH_STATE.QUICKMATCH;
        }
        else
        {
			loader.SetFeedbackText("Unable to connect to server");
			ConnectionFailed();
			currentState = QUICKMATCH_STATE.NORMAL;
        }
    }
	
	private void QuickMatchReply(string error)
    {
		if (currentState == QUICKMATCH_STATE.CANCEL_QUICKMATCH)
		{
			loader.SetFeedbackText("Cancelling opponent search");
			// The server queued the player before the cancel reached it, so it is told to dequeue.
			if (error == null)
				MessageCreator._CancelQuickMatch(DelegateQuickMatchCancelled);
			else
				ConnectionFailed();
			return;
		}
		
		//Assuming quickmatch request was successful
        if(error == null)
        {
            //Start polling and wait until we get opponent or timeout
            //Timeout can happen if there are no other players
			MessageCreator._StartPoll(QuickMatchExceptions);
			currentState = QUICKMATCH_STATE.WAIT_FOR_OPPONENT;
			loader.SetFeedbackText("Waiting for opponent");
			
			playerSetOnQuickmatchQueue = true;
            // The 30 second fallback is cancelled by QuickMatchExceptions, QuickMatchCancelled and
            // DelayStateChange.
            Invoke("StartAIMatch",30);
        }
        else
        {
			currentState = QUICKMATCH_STATE.ERROR;
			if(error.Equals(ConnectionManager.ConnectionFailedError))
			{
				loader.SetFeedbackText(ConnectionManager.ConnectionFailedError);
				ConnectionFailed();
			}
			else
			{
				loader.SetFeedbackText(error);
				ConnectionFailed();
			}			
        }
    }	
	
	/// <summary>
	/// Any message from the poll cancels the computer-opponent timer. Only the duplicate-account
	/// message also removes the loader and stops polling.
	/// </summary>
	public void QuickMatchExceptions(string e)
	{
		Debug.Log("QuickMatchException: " + e);
		if(e.Equals("Same account joined quickmatch queue"))
		{					
			loader.SetFeedbackText(e);
			ConnectionFailed();
			ConnectionManager._StopPoll();					
		}
		else if(e.Equals("Opponent found"))
			OpponentFound();
        CancelInvoke("StartAIMatch");		
	}
	
	public void QuickMatchCancelled()
	{
		//The loader should no longer get any calls on its delegate functions
		if (currentState == QUICKMATCH_STATE.CANCEL_QUICKMATCH)
			return;
		
		loader.SetFeedbackText("Cancelling opponent search");
		scrollList.controlIsEnabled = true;
		StopAllCoroutines();
        CancelInvoke("StartAIMatch");
		ConnectionManager._StopPoll();
		FlurryCrossplatform.logEvent("Ranked Match: Pressed Back While Waiting for Opponent");
		
		// The server is told to dequeue here once the player was queued. In earlier states the
		// reply handlers see CANCEL_QUICKMATCH, and QuickMatchReply sends the dequeue itself.
		if (currentState == QUICKMATCH_STATE.WAIT_FOR_OPPONENT)
		{
			MessageCreator._CancelQuickMatch(DelegateQuickMatchCancelled);
		}
		
		// This is set last so the check above still sees the state from before the cancel.
		currentState = QUICKMATCH_STATE.CANCEL_QUICKMATCH;
	}
	
	public void DelegateQuickMatchCancelled(string error)
	{
		if (error != null)
			Debug.Log(error);
		
		ConnectionFailed();
	}

	/// <summary>
	/// The list comes back at once, but the loader stays for 1.5 s so its last message can be read.
	/// </summary>
	private void ConnectionFailed()
	{
		scrollList.controlIsEnabled = true;
		StartCoroutine(DelayRemoveLoader(loader));
	}

	private IEnumerator DelayRemoveLoader(LoaderIcon shownLoader)
	{
		yield return new WaitForSeconds(1.5f);
		Destroy(shownLoader.gameObject);
		if (loader == shownLoader)
			loader = null;
	}
	
	private void OpponentFound()
	{
		StartCoroutine(DelayStateChange(SM_EVENTS.Default));
	}
	
	private IEnumerator DelayStateChange(SM_EVENTS trigger)
	{
        // The timer is cancelled before the 2 s wait, so the computer match cannot start during
        // the delay.
        CancelInvoke("StartAIMatch");
		yield return new WaitForSeconds(2);
		StateMachine.Trigger(trigger);
	}

	/// <summary>
	/// Runs through Invoke 30 s after queueing. It leaves the queue, stops polling and asks the
	/// server for a computer match.
	/// </summary>
	private void StartAIMatch()
	{
		FlurryCrossplatform.logEvent("Ranked Match: Match Against Fake Opponent");
		MessageCreator._CancelQuickMatch(DelegateQuickMatchCancelled);
		ConnectionManager._StopPoll();
        MessageCreator._StartedAIMatchMessage(StartedAIMatchReply);
	}

    private void StartedAIMatchReply(string nick, int rating)
    {
		// A null nick keeps the previous nick, but the rating is always overwritten.
		if( nick != null)
		{
			MainSupport.playerNick = nick;
		}

		MainSupport.playerRating = rating;
		StartCoroutine(DelayStateChange(SM_EVENTS.OnlineAIGame));
    }
}
