/*
 * Runs the title menu, the pause menu and the end-of-game comment screens with immediate-mode GUI,
 * taking mouse, keyboard and gamepad input. Update routes keys to HandleKeyboardInput and opens
 * the pause menu; OnGUI draws one mode, checking inGameMenu, inMenu, inputField, then continueBtn.
 * Both menus share GuiAlpha, which FadeInMenu raises and FadeOutMenu lowers, and the menu flags
 * clear only once a fade-out reaches zero. A typed comment is posted by SendComment, then
 * LoadComments turns stored comments into named star objects shown as tooltips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : Singleton<MenuManager>
{
	// State stuff
	public bool inMenu;
	public bool inGameMenu;
	/// <summary>
	/// Start clears this until START is chosen, so Escape cannot open the pause menu from the title
	/// screen.
	/// </summary>
	public bool allowIngameMenu = true;
	public bool gameOver = true;
	
	/// <summary>
	/// With no menu open, OnGUI shows the comment text field.
	/// </summary>
	public bool inputField;
	/// <summary>
	/// With no menu or text field active, OnGUI shows the stars with tooltips and a Return button
	/// that restarts the level.
	/// </summary>
	public bool continueBtn;
	
	// Arrays to hold our options
	private string [] mainMenuOptions = {"START", "QUIT", "CREDITS"};
	/// <summary>
	/// The option strings double as GUI control names, so they must match the SetNextControlName
	/// calls for FocusControl to find them.
	/// </summary>
	private string [] inGameMenuOptions = {"CONTINUE", "QUIT"};
	
	// The currently selected option
	private int inGameMenuSelectedIndex;
	private int mainMenuSelectedIndex;
	
	/// <summary>
	/// Hover flags play the hover sound once on entering a button, not every repaint; both menus
	/// share hoverQuit.
	/// </summary>
	private bool hoverContinue;
	private bool hoverStart;
	private bool hoverQuit;
	
	/// <summary>
	/// Opacity from 0 to 1, starting at 0 so the title menu fades in.
	/// </summary>
	private float GuiAlpha;
	/// <summary>
	/// Set while FadeOutMenu runs; FadeInMenu stops raising the alpha once it is set.
	/// </summary>
	private bool fadingOut;
	
	// Other
	private Camera cam;
	
	/// <summary>
	/// Alpha gained per second; at 1.5 a full rise from 0 to 1 takes about 0.67 seconds.
	/// </summary>
	[SerializeField]
	float fadeInSpeedIncrease = 1.5f;
	
	[SerializeField]
	float fadeOutSpeedIncrease = 1.5f;
	
	[SerializeField]
	Vector3 cameraStartPosition = new Vector3(0, 0, -5);
	
	[SerializeField]
	FlyController flyController;
	
	[SerializeField]
	GUISkin guiSkin;
	
	[SerializeField]
	AudioLowPassFilter lowPass;
	
	[SerializeField]
	PlayerAudioSource audioButton;
	
	[SerializeField]
	PlayerAudioSource audioHover;
	
	[SerializeField]
	Texture2D logo;
	
	/// <summary>
	/// Base address the comment script names are appended to.
	/// </summary>
	public string db_url = "http://games.example/g/";
	
	[SerializeField]
	GameObject starPrefab;
	
	[SerializeField]
	GameObject endingNebula;

	string endComment = string.Empty;
	
	/// <summary>
	/// Cleared after each stick move and set again only when the vertical axis reads zero, so one
	/// push moves one item.
	/// </summary>
	bool readyToCheckAxis = false;
	
	#region Methods
	
	void Start()
	{	
		endingNebula.SetActive(false);
		AssetManager.Camera.transform.localPosition = cameraStartPosition;
		inMenu = true;
		allowIngameMenu = false;
		
		cam = AssetManager.Camera;
		
		StartCoroutine(FadeInMenu());
	}	
	
	void Update()
	{
		// Keyboard menu controls
		if (inMenu || inGameMenu || continueBtn)
		{
			HandleKeyboardInput();	
		}
		
		// Once the pause menu is open, Escape and Start go to HandleKeyboardInput, which closes it
		// instead.
		if(allowIngameMenu && !inGameMenu) {
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Start"))
			{    
				Debug.Log("Going to ingame menu");
				
				inGameMenuSelectedIndex = 0; // reset
				inGameMenu = true; // go to menu
				StartCoroutine ( FadeInMenu() ); // fade in menu
				
				// blur effect
				AssetManager.Camera.GetComponent<BlurEffect>().enabled = true;
				cam.animation.Stop();
				cam.animation.Play("MenuBlurFadeIn");
			}
		}
	}
	
    void OnGUI()
    {
        // set the current GUI skin
        GUI.skin = guiSkin;
		
		// Only the menus and the star screen free the cursor and use the faded alpha.
		if(inGameMenu || inMenu || continueBtn) {
			
			Screen.lockCursor = false;
			Screen.showCursor = true;

			// add an alpha to the GUI
			GUI.color =  new Color(GUI.color.r, GUI.color.g, GUI.color.b, GuiAlpha);
		}
		
		// The branches are exclusive in this order, so an open menu hides the comment field and
		// star screen.
		if(inGameMenu)
		{
			if(endingNebula.activeSelf)
				endingNebula.SetActive(false);
			
			DrawInGameMenu();
		}
		
		else if(inMenu)
		{
			if(endingNebula.activeSelf)
				endingNebula.SetActive(false);
			
			DrawMainMenu();
		}
		
		else if(inputField)
		{
			// Focusing the field by name each frame sends typed keys to it; the name is registered
			// just below.
			GUI.FocusControl("CommentField");
			GUI.SetNextControlName("CommentField");
			endComment = GUI.TextField(new Rect(Screen.width*0.5f-300, Screen.height*0.5f-25, 600, 50), endComment, 39);
			
			// Entry closes on Return's key-up before the upload starts, so the field disappears at
			// once.
			if(Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return) {
				inputField = false;
				StartCoroutine(SendComment());
			}
		}
		
		else if(continueBtn) {
			
			// tool tip
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{ 
				if(hit.collider.CompareTag("Star")) {
					// Get the relative position
					Vector3 labelPos = Camera.main.WorldToScreenPoint(hit.collider.transform.position);							
					// adjust for screen coords
				    labelPos.y = Screen.height - labelPos.y; 
					
					GUI.Label(new Rect(labelPos.x-300, labelPos.y+25, 600, 50), hit.collider.name);
				}		
			}

			if(GUI.Button(new Rect(Screen.width*0.5f-50, Screen.height*0.5f-25, 100, 50), "▸ Return ◂", "Return") || Input.GetKeyDown(KeyCode.Return)) {
				StartCoroutine(ClickedContinue());
			}
		}
    }
	
	/// <summary>
	/// Moves the highlight with the vertical axis and acts on Return or Fire1 in whichever menu is
	/// open.
	/// </summary>
	void HandleKeyboardInput()
	{		
		if(inMenu)
		{
			// Move down
			if (readyToCheckAxis &&  Input.GetAxisRaw("Vertical") < 0)
			{
				mainMenuSelectedIndex = MenuSelection(mainMenuOptions, mainMenuSelectedIndex, "down");

				// CREDITS (index 2) is skipped by moving again while HasFinished is unset or 0;
				// with three items, down from QUIT lands on START and up from START on QUIT.
				if(PlayerPrefs.GetInt("HasFinished") == 0) {
					if(mainMenuSelectedIndex == 2) 
						mainMenuSelectedIndex = MenuSelection(mainMenuOptions, mainMenuSelectedIndex, "down");
				}
				
				readyToCheckAxis = false;
			}			
	
			// Move up
			if (readyToCheckAxis &&  Input.GetAxisRaw("Vertical") > 0)
			{	
				mainMenuSelectedIndex = MenuSelection(mainMenuOptions, mainMenuSelectedIndex, "up");
				
				if(PlayerPrefs.GetInt("HasFinished") == 0) {
					if(mainMenuSelectedIndex == 2) 
						mainMenuSelectedIndex = MenuSelection(mainMenuOptions, mainMenuSelectedIndex, "up");
				}
				
				readyToCheckAxis = false;
			}
			
			// Handle selection
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Fire1"))
			{
				HandleMainMenuSelection();
			}
			
			if (Input.GetKeyDown(KeyCode.Escape))
			{   
				audioButton.PlayAll();
				Application.Quit();
			}
		}
		else if(inGameMenu)
		{
			// Move down
			if (readyToCheckAxis && Input.GetAxisRaw("Vertical") < 0)
			{
				inGameMenuSelectedIndex = MenuSelection(inGameMenuOptions, inGameMenuSelectedIndex, "down");
				readyToCheckAxis = false;
			}			
	
			// Move up
			if (readyToCheckAxis && Input.GetAxisRaw("Vertical") > 0)
			{	
				inGameMenuSelectedIndex = MenuSelection(inGameMenuOptions, inGameMenuSelectedIndex, "up");
				readyToCheckAxis = false;
			}
			
			// Handle selection
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Fire1"))
			{
				HandleInGameMenuSelection();
			}
			
			// These close the pause menu like CONTINUE, except the blur fades by animation instead
			// of being switched off.
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2") || Input.GetButtonDown("Start"))
			{   
				audioButton.PlayAll();
				StartCoroutine(FadeOutMenu());
				
				// blur effect
				cam.animation.Stop();
				cam.animation.Play("MenuBlurFadeOut");
			}

	   }
		
		// Runs after both branches, so the axis re-arms on any frame where it reads exactly zero.
		if(!readyToCheckAxis && Input.GetAxisRaw("Vertical") == 0) {
			readyToCheckAxis = true;
		}
	}
	
	/// <summary>
	/// Centres the logo and the START and QUIT buttons in the middle half of the screen; a clicked
	/// button sets the index and runs the keyboard's handler.
	/// </summary>
	void DrawMainMenu()
	{
        GUILayout.BeginArea (new Rect(Screen.width*0.25f,  10.0f, Screen.width*0.5f, Screen.height-20));

		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUILayout.Box(logo);
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUI.SetNextControlName("START");
		
		string text = "START";
		if(mainMenuSelectedIndex == 0)
			text = "▸ " + text + " ◂";
		
		if(GUILayout.Button(text)) {
			mainMenuSelectedIndex = 0;
			HandleMainMenuSelection();
		}
		
		// Hover is tested only on Repaint, when GetLastRect returns the button's real layout rect.
		if (Event.current.type == EventType.Repaint)
		{ 
			if(GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition)) {
				if(!hoverStart) {
					audioHover.PlayAll();
					hoverStart = true;
				}
			} else {
				hoverStart = false;
			}
		}
	
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUI.SetNextControlName("QUIT");
		
		text = "QUIT";
		if(mainMenuSelectedIndex == 1)
			text = "▸ " + text + " ◂";
		
		if(GUILayout.Button (text)) {
			mainMenuSelectedIndex = 1;
			HandleMainMenuSelection();
		}
		
		if (Event.current.type == EventType.Repaint)
		{ 
			if(GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition)) {
				if(!hoverQuit) {
					audioHover.PlayAll();
					hoverQuit = true;
				}
			} else {
				hoverQuit = false;
			}
		}
	
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
        GUILayout.EndArea ();
		
		// The credits text is itself the CREDITS button, drawn only once HasFinished is 1.
		if(PlayerPrefs.GetInt("HasFinished") == 1) {
			GUILayout.BeginArea (new Rect(Screen.width*0.25f,  Screen.height-150, Screen.width*0.5f, 150));
			GUILayout.BeginHorizontal( );
			GUILayout.FlexibleSpace();
			GUI.SetNextControlName("CREDITS");
			if(GUILayout.Button("Created by Obvaria Studio \n\n\"The Death of Aase\" \nWritten by Edvard Grieg \nPerformed by Oslo Camerata \nUnder license from Naxos International \n\nOriginal fly by model_maker_3d", "Credits"))
			{
				mainMenuSelectedIndex = 2;
				HandleMainMenuSelection();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
	        GUILayout.EndArea ();
		}
		
		// Focusing the selected item's control name keeps keyboard focus in step with the
		// highlight.
		GUI.FocusControl (mainMenuOptions[mainMenuSelectedIndex]);
	}
	
	/// <summary>
	/// Mirrors DrawMainMenu with CONTINUE and QUIT, plus a version label in a 30-pixel strip at the
	/// bottom.
	/// </summary>
	void DrawInGameMenu()
	{
        GUILayout.BeginArea (new Rect(Screen.width*0.25f,  10.0f, Screen.width*0.5f, Screen.height-20));

		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUILayout.Box(logo);
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUI.SetNextControlName("CONTINUE");
		
		string text = "CONTINUE";
		if(inGameMenuSelectedIndex == 0)
			text = "▸ " + text + " ◂";
		
		if(GUILayout.Button(text)) {
			inGameMenuSelectedIndex = 0;
			HandleInGameMenuSelection();
		}
		
		if (Event.current.type == EventType.Repaint)
		{ 
			if(GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition)) {
				if(!hoverContinue) {
					audioHover.PlayAll();
					hoverContinue = true;
				}
			} else {
				hoverContinue = false;
			}
		}
	
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUI.SetNextControlName("QUIT");
		
		text = "QUIT";
		if(inGameMenuSelectedIndex == 1)
			text = "▸ " + text + " ◂";
		
		if(GUILayout.Button(text)) {
			inGameMenuSelectedIndex = 1;
			HandleInGameMenuSelection();
		}
		
		if (Event.current.type == EventType.Repaint)
		{ 
			if(GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition)) {
				if(!hoverQuit) {
					audioHover.PlayAll();
					hoverQuit = true;
				}
			} else {
				hoverQuit = false;
			}
		}
	
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea ();
		
		GUILayout.BeginArea (new Rect(Screen.width*0.25f,  Screen.height-30, Screen.width*0.5f, 30));
		GUILayout.BeginHorizontal( );
		
		GUILayout.FlexibleSpace();
		
		GUILayout.Label("v.1.3", "Credits");
		
		GUILayout.FlexibleSpace();

		GUILayout.EndHorizontal();
		
        GUILayout.EndArea ();
		
		GUI.FocusControl (inGameMenuOptions[inGameMenuSelectedIndex]);
	}
	
	/// <summary>
	/// Updates the indexed string of the given menu.
	/// </summary>
	/// <param name="menuItems">
	/// A <see cref="System.String[]"/>
	/// </param>
	/// <param name="selectedItem">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="direction">
	/// A <see cref="System.String"/>
	/// </param>
	///<returns>
	/// Returns an updated index
	/// </returns>
	int MenuSelection(string[] menuItems, int selectedItem, string direction)
	{
		// Moves wrap: up from 0 gives the last index and down from the last gives 0, e.g. down
		// from 2 of three gives 0; any other direction keeps the index.
		if(direction == "up")
		{
			if(selectedItem == 0)
			{
				selectedItem = menuItems.Length - 1;
			}
			else
			{
				selectedItem--;
			}
		}
		
		if(direction == "down")
		{
			if(selectedItem == menuItems.Length - 1)
			{
				selectedItem = 0;
			}
			else
			{
				selectedItem++;
			}
		}
		
		audioHover.PlayAll();
		return selectedItem;
	}
	
	void HandleMainMenuSelection()
	{
		GUI.FocusControl (mainMenuOptions[mainMenuSelectedIndex]);
		switch(mainMenuSelectedIndex)
		{
		case 0:
			// Set before the fade so Escape can open the pause menu from then on.
			allowIngameMenu = true;
			audioButton.PlayAll();
			StartCoroutine(FadeOutMenu());
			break;
		case 1:
			audioButton.PlayAll();
			Application.Quit();
			break;
		case 2:
			flyController.ToggleNavi();
			break;
		default:
			Debug.Log("None of the above selected..");
			break;
		}
	}
	
	void HandleInGameMenuSelection()
	{
		GUI.FocusControl (inGameMenuOptions[inGameMenuSelectedIndex]);
		switch(inGameMenuSelectedIndex)
		{
		case 0:
			audioButton.PlayAll();
			StartCoroutine(FadeOutMenu());
			// The blur component is switched off at once rather than faded.
			AssetManager.Camera.GetComponent<BlurEffect>().enabled = false;
			break;
		case 1:
			audioButton.PlayAll();
			Application.Quit();
			break;
		default:
			Debug.Log("None of the above selected..");
			break;
		}
	}
	
	IEnumerator ClickedContinue()
	{
		StartCoroutine(FadeOutMenu());
		// Four seconds lets the fade finish before the current scene is loaded again.
		yield return new WaitForSeconds(4);
		Application.LoadLevel(Application.loadedLevel); // Restart
	}
	
	IEnumerator SendComment() {
		WWW webRequest = null;
		
		// A failure creating the request is logged, and comments still load; an empty comment
		// skips the upload too.
		try {
			if(!System.String.IsNullOrEmpty(endComment))
				webRequest = new WWW(db_url + "SendThePlanComment.php?comment=" + WWW.EscapeURL(endComment));
		} catch(System.Exception e) {
			Debug.LogError("Send comment error: " + e.Message);
		}
		
		if(webRequest != null)
			yield return webRequest;
		
		StartCoroutine(LoadComments());
	}
	
	IEnumerator LoadComments() {
		
		WWW webRequest = null;
		try {
			webRequest = new WWW(db_url + "GetThePlanComments.php");
		} catch(System.Exception e) {
			Debug.LogError("Load comment error: " + e.Message);
		}
		
		if(webRequest == null)
			yield break;
		
		yield return webRequest;
		
		GameObject stars = new GameObject("Stars");
		
		// One comment per line with tab-separated fields; lines with fewer than two fields, such
		// as a trailing empty one, are skipped.
		string [] commentsWithID = webRequest.text.Split ('\n');
		foreach(string s in commentsWithID) {
			string [] pair = s.Split('\t');
			if(pair.Length < 2)
				continue;
				
			// Positions span half a screen beyond each edge, e.g. x from -640 to 1920 at 1280
			// pixels wide.
			float randX = Random.Range(-Screen.width*0.5f, Screen.width*1.5f);
			float randY = Random.Range(-Screen.height*0.5f, Screen.height*1.5f);
			float randSize = Random.Range(0.5f, 1.25f);
			
			// A depth of minus the camera's z puts stars on the world z = 0 plane for a camera on
			// negative z facing +z.
			GameObject go = (GameObject)Instantiate(starPrefab, Camera.main.ScreenToWorldPoint(new Vector3(randX, randY, -Camera.main.transform.position.z)), starPrefab.transform.rotation);
			// This second field is the name OnGUI later shows as the star's tooltip.
			go.name = pair[1];
			go.transform.localScale = Vector3.one * randSize;
			go.transform.Rotate(0, 0, Random.Range(0, 360));
			go.transform.parent = stars.transform;
		}
		
		endingNebula.SetActive(true);
	}
	
	public IEnumerator FadeOutMenu()
	{	
		Camera mainCamera = Camera.main;
		CameraController kameraScript = mainCamera.GetComponent<CameraController>();
		
		// From the title menu the camera distance rises by 1 over three seconds, undoing
		// FadeInMenu's step; from the pause menu the low-pass cutoff rises to 22000, unmuffling
		// audio.
		if(!inGameMenu)
		{
			iTween.ValueTo (mainCamera.gameObject, iTween.Hash("from", kameraScript.distance, "to", kameraScript.distance+1, "time", 3f, "onupdate", "LerpDistance", "onupdatetarget", gameObject, "easetype", iTween.EaseType.easeInOutSine));
		}
		else
		{
			// Any running tween on the filter is destroyed first so two tweens never drive the
			// cutoff at once.
			if(lowPass.gameObject.GetComponent<iTween>())
				GameObject.Destroy(lowPass.gameObject.GetComponent<iTween>());
			
			iTween.ValueTo (lowPass.gameObject, iTween.Hash("from", lowPass.cutoffFrequency, "to", 22000f, "time", 0.1f, "onupdate", "LerpLowPass", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
		}
		
		// Setting fadingOut halts a running FadeInMenu loop, so the alpha only falls.
		fadingOut = true;
		while(GuiAlpha > 0)
		{
			GuiAlpha -= Time.deltaTime * fadeOutSpeedIncrease;
			yield return null; 
		}
		fadingOut = false;

		// The flags clear only after the fade, so menu input stays live while it fades.
		inMenu = false;
		inGameMenu = false;
	}
	
	public IEnumerator FadeInMenu()
	{			
		if(!inGameMenu) {
			// The camera distance drops by 1 at once, and the alpha waits three seconds before
			// rising.
			Camera.main.GetComponent<CameraController>().distance -= 1;
			yield return new WaitForSeconds(3);
		} else {

			if(lowPass.gameObject.GetComponent<iTween>())
				GameObject.Destroy(lowPass.gameObject.GetComponent<iTween>());
			
			iTween.ValueTo (lowPass.gameObject, iTween.Hash("from", lowPass.cutoffFrequency, "to", 1000f, "time", 0.1f, "onupdate", "LerpLowPass", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
			
		}
		
		// A fade-out that has begun ends this fade-in, so the two never hold the alpha still.
		while(GuiAlpha < 1 && !fadingOut)
		{
			GuiAlpha += Time.deltaTime * fadeInSpeedIncrease;
			yield return null; 
		}
	}
	
	/// <summary>
	/// iTween calls LerpLowPass and LerpDistance by name as onupdate callbacks, so renaming either
	/// breaks the tweens.
	/// </summary>
	void LerpLowPass(float val) {
		lowPass.cutoffFrequency = val;
	}
	
	void LerpDistance(float val) {
		Camera.main.GetComponent<CameraController>().distance = val;
	}

	#endregion
}
