/*
 * Drives an account options screen: Start finds its text fields and buttons by scene object name,
 * and the screen lets the player change their username, redeem a voucher through server requests
 * and switch sound and music. In offline play the username field is grayed out, save is switched
 * off through MainMenuManager, and no edit delegates are attached. Each server request opens a
 * LoaderIcon that its reply callback later closes. previousName keeps the last confirmed name so
 * that a rejected change can restore the field. Buttons are switched on or off with a white or
 * gray label by EnableButton and DisableButton.
 */
using GarbeRio.GameEngine;
using System;
using Messages;
using UnityEngine;


public class AccountMenu : MonoBehaviour
{
  private UITextField	tfUsername;
  private UIButton		saveButton;
  
  private UITextField	tfVoucher;
  private UIButton		redeemButton;
  
    private UIButton musicToggleButton;
    private UIButton soundToggleButton;

  private LoaderIcon	loader;
  /// <summary>
  /// Last username loaded at start or confirmed by the server; it is written back into the field
  /// when a change fails.
  /// </summary>
  private string	previousName;
	
	
  /// <summary>
  /// Reads and writes the text field directly, so the reply callback records whatever the field
  /// holds when the reply arrives.
  /// </summary>
  public 	string Username {
		get {return tfUsername.Text;}
		set {tfUsername.Text = value;}
	}
  
  private void Awake()
  {
  }
  
  private void Start()
  {
	  tfUsername	= GameObject.Find("TextFieldUserName").GetComponent<UITextField>();
	  saveButton	= GameObject.Find("ButtonSaveUserName").GetComponent<UIButton>();
	  
	  tfVoucher		= GameObject.Find("TextFieldVoucher").GetComponent<UITextField>();
	  redeemButton	= GameObject.Find("ButtonRedeemVoucher").GetComponent<UIButton>();

      musicToggleButton = GameObject.Find("MusicToggle").GetComponent<UIButton>();
      soundToggleButton = GameObject.Find("SoundToggle").GetComponent<UIButton>();

      // disable network required stuff in offline mode
      if ( !SinglePlayerGame.offlineGame ) {
	      tfUsername.AddValueChangedDelegate(UserNameTextFieldEdited);
        tfVoucher.AddValueChangedDelegate(VoucherTextFieldEdited);
        
	      // Called directly with a null error so the field is filled from the cached nick, which
	      // also records it as previousName and grays out save until the text is edited.
	      UserNameReceiver(null, MainSupport.playerNick);
      }
      else {
        Username  = "Unavailable(offline)";
        MainMenuManager.SetMenuItemState(saveButton, false);
        tfUsername.controlIsEnabled = false;
        tfUsername.gameObject.GetComponentInChildren<SpriteText>().SetColor(Color.gray);
      }
      
      // Redeem always starts disabled; in offline mode nothing re-enables it, because the voucher
      // delegate is not attached.
      DisableButton(redeemButton);
	  UpdateMenuToggles();
	  
  }
  
  private void Exit()
  {
      StateMachine.Trigger(SM_EVENTS.Back);
  }
  
  private void UserNameReceiver(string error, string username)
  {
    if (error == null)
    {
		  tfUsername.Text = username;
		  previousName = username;

		  DisableButton(saveButton);
    }
    else {
      loader.SetFeedbackText("Failed");
      // Exit is invoked by name after 2 seconds and fires the state machine's Back event.
      Invoke("Exit", 2f);
      
      Debug.LogError(error);
    }
  }
  
  private void UserNameTextFieldEdited(IUIObject obj)
  {
    // Any non-empty text enables save, including the unchanged current name; clearing the field
    // disables it.
    if ((obj as UITextField).Text.Length == 0) DisableButton(saveButton);
    else EnableButton(saveButton);
  }
  
  private void VoucherTextFieldEdited(IUIObject obj)
  {
    if ((obj as UITextField).Text.Length == 0) DisableButton(redeemButton);
    else EnableButton(redeemButton);
  }
  
  private void SaveUserName()
  {
	Debug.Log("Saving Username...");
	  
    // The loader prefab is loaded from Resources and placed 5 units along z from the main camera.
    GameObject loaderObj = (GameObject)Instantiate(Resources.Load("Support/Loader"));
    loaderObj.transform.position = Camera.mainCamera.transform.position + (new Vector3(0, 0, 5));
    loader = loaderObj.GetComponent<LoaderIcon>();
    loader.SetFeedbackText("Saving username...");
    
    AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
    
	// The reply comes back later in changeUserNameReply, which closes or times out this loader.
	MessageCreator._ChangeUserName(changeUserNameReply, Username);

	FlurryCrossplatform.logEvent("Options: Save Username");
  }
	
  void changeUserNameReply	(string error)
  {
    if ( error==null ) 
	{
	  Debug.Log("Username saved");
	  
	  // The field's text at reply time is cached both as previousName and as the global nick.
	  previousName = Username;
	  MainSupport.playerNick = Username;

	  DisableButton(saveButton);
	  
	  Destroy(loader.gameObject);
	}
    else
    {
      // Three known error prefixes get a short message, any other error "Failed", and the loader
      // closes after 3 seconds.
      if (error.StartsWith("Username already in use"))
      {
        loader.SetFeedbackText("Name already in use");
        Destroy(loader.gameObject, 3.0f);
      }
      else if (error.StartsWith("Username too short"))
      {
        loader.SetFeedbackText("Name too short");
        Destroy(loader.gameObject, 3.0f);
      }
      else if (error.StartsWith("Username too long"))
      {
        loader.SetFeedbackText("Name too long");
        Destroy(loader.gameObject, 3.0f);
      }
      else
      {
        loader.SetFeedbackText("Failed");
        Destroy(loader.gameObject, 3.0f);
      }
      
      // On every failure the last confirmed name goes back into the field.
      Username = previousName;
      Debug.LogError(error);
    }
  }
  
  private void DisableButton(UIButton button)
  {
    button.enabled = false;
    button.spriteText.SetColor(Color.gray);
  }
  
  private void EnableButton(UIButton button)
  {
    button.enabled = true;
    button.spriteText.SetColor(Color.white);
  }
  
  private void RedeemVoucher()
  {
    string voucher = tfVoucher.Text;
    
    // An empty voucher sends nothing and opens no loader.
    if (voucher.Length > 0)
    {
      //Send voucher to server
      MessageCreator._RedeemVoucher( new DelegateRedeemVoucher(RedeemVoucherReply), voucher);

      loader = LoaderIcon.Instantiate();
      loader.SetFeedbackText("Sending voucher...");
    }
  }
  
  private void RedeemVoucherReply(string error, string description)
  {
    SimplePopup popup;
    
    // Only a successful reply whose description is longer than 100 characters gets the large
    // popup: 120 characters gives large, while 80 characters or any error gives small.
    if (error == null && description != null && description.Length > 100)
    {
      popup = SimplePopup._PopupLarge();
    }
    else
    {
      popup = SimplePopup._PopupSmall();
    }
    
    string title, message;
    
    if (error == null)
    {
      title = "*thank you*";
      message = description;
    }
    else
    {
      // Any error that does not start with the voucher-check text is titled as already redeemed.
      if (error.StartsWith("Please check your voucher")) title = "*invalid voucher*";
      else title = "*already redeemed*";
      
      message = error;
    }

    // On success and on failure alike, the field is cleared and redeem is disabled.
    DisableButton(redeemButton);
    tfVoucher.Text = string.Empty;

    Destroy(loader.gameObject);
    
    popup.Initialize(title, message, true, -49f);
  }

	private void UpdateMenuToggles()
	{
		if(AudioManager.Instance.IsSoundEnabled())
			soundToggleButton.Text = "SOUND ON";
		else
			soundToggleButton.Text = "SOUND OFF";
		
		if(AudioManager.Instance.IsMusicEnabled())
			musicToggleButton.Text = "MUSIC ON";
		else
			musicToggleButton.Text = "MUSIC OFF";
	}

	/// <summary>
	/// The labels are refreshed from AudioManager after each toggle, so they show its current
	/// state.
	/// </summary>
	public void SoundToggleClick()
	{	
		AudioManager.Instance.ToggleSfx();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}
	
	public void MusicToggleClick()
	{
		AudioManager.Instance.ToggleMusic();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}

}
