/*
 * Asks the server for the leaderboard as soon as it wakes and shows a cancellable loader. When the
 * reply arrives it fills the scroll list with player rows.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using MiniJSON;
using GarbeRio.GameEngine;

public class LeaderboardScrollList : MonoBehaviour {

	public GameObject listItemPrefab;
	public GameObject ListEndLinePrefab;
	
	private GameObject listEndLine;
	public UIScrollList scrollList;
	private DelegateSelectDeck delSelectDeck;
	private LoaderIcon loader;
	private bool cancelled = false;
	
	void Awake()
	{
		listEndLine = (GameObject)GameObject.Instantiate(ListEndLinePrefab);
		// Created hidden now and added to the end of the list only after a reply that succeeded.
		listEndLine.SetActiveRecursively(false);
		GetLeaderboardItems();
		
		GameObject go =(GameObject) GameObject.Instantiate(Resources.Load("Support/Loader"));		
		go.transform.position = Camera.mainCamera.transform.position + new Vector3(0, 0, 5);
		loader = go.GetComponent<LoaderIcon>();
		loader.SetFeedbackText("Retrieving leaderboards...");
		loader.EnableCancelButton(CancelDownloadingLeaderboard);
	}
	
	public void GetLeaderboardItems()
	{
		MessageCreator._GetLeaderboards(ReceiveLeaderboard, false, 0);
	}
	
	/// <summary>
	/// The flag makes ReceiveLeaderboard drop a reply that arrives after the player has left.
	/// </summary>
	void CancelDownloadingLeaderboard()
	{
		cancelled = true;
		StateMachine.Trigger(SM_EVENTS.Back);
	}
	
	private void ReceiveLeaderboard (string error, List<LeaderboardPlayerData> leaderboards)
	{
		if ( cancelled == true )
			return;

		SpriteText subTitleText = GameObject.Find("LabelSubTitle").GetComponent<SpriteText>();
		if (error == null)
		{
			if (scrollList == null)
			{
				Debug.Log("ScrollList null");
			}
			
			scrollList.ClearList(true);
			
			if (leaderboards == null)
			{
				Debug.Log("leaderboards null");
			}
			
			// The last entry is the current player. Its rating, rounded down, is added to the
			// subtitle and it gets no row. With 11 entries, 10 rows are built.
			LeaderboardPlayerData me = leaderboards[leaderboards.Count - 1];
			subTitleText.Text = subTitleText.Text + " " + Mathf.FloorToInt((float)me.rating).ToString();
			
			for(int i = 0; i < leaderboards.Count - 1; i++)
			{	
				LeaderboardPlayerData player = leaderboards[i];
				AddPlayerToList( player.rank , player.name , Mathf.FloorToInt((float)player.rating) );
			}
			
			scrollList.AddItem(listEndLine);
			
			Destroy(loader.gameObject);
		}
		else
		{
			loader.SetFeedbackText("Failed");
			// On failure the "Failed" text stays visible for 3 seconds before the loader is
			// destroyed.
			Destroy(loader.gameObject, 3);
			Debug.LogError(error);
		}
	}
	
	public void AddPlayerToList ( int playerRank, string playerName, int playerPoints )
	{
		GameObject go = (GameObject)GameObject.Instantiate(listItemPrefab, new Vector3(0, 0, -0.1f), Quaternion.identity);
        LeaderboardListItem lbli = go.GetComponent<LeaderboardListItem> ();
		lbli.Initialize( playerRank, playerName, playerPoints);
		scrollList.AddItem (go);
	}
}
