/*
 * Runs the championship flow of the menus: it reads the mode, vehicle class and round counter from
 * the OverallGameController singleton, shows the matching round panel, buttons and track list, and
 * sorts the players by points into the result rows. Each method copies championshipRound from the
 * singleton before using it, and StartGameRace writes the incremented value back. That write-back
 * is why a returning main menu sees the next round and labels the one before it as finished. Most
 * branches switch on the same four vehicle class names, which pick a track order array, a panel
 * index or the class unlocked by a championship win.
 */
using UnityEngine;
using System;
using System.Linq;

public class FFChampionship : MonoBehaviour {

	/// <summary>
	/// Index 0 is shown only for round 1 and index 1 for every later round; index 1 also holds the
	/// "PointsChampionship" results rows that OrderAndDisplayChampionshipPoints fills.
	/// </summary>
	public GameObject[] championshipRndPanels;
	/// <summary>
	/// Parallel to championshipRndNames; SetDisplayTrackOrder indexes both up to 9, so each needs
	/// at least ten entries.
	/// </summary>
	public UILabel[] championshipRndNumbers;
	public UILabel[] championshipRndNames;
	public GameObject anchorChampionship;
	public GameObject mainHub;
    public GameObject[] anchors;
    /// <summary>
    /// Level names in race order for one class; the index is the round minus one, and the length is
    /// the class's round count returned by MaxRounds.
    /// </summary>
    public string[] chanpionshipOrderClass1;
	public string[] chanpionshipOrderClass2;
	public string[] chanpionshipOrderClass3;
	public string[] chanpionshipOrderClass4;
    /// <summary>
    /// Default scene name, replaced by StartChampionshipRound before each round's race is loaded.
    /// </summary>
    private string levelName = "Korea_Stripped";
	/// <summary>
	/// Latch so StartGameRace loads a scene and advances the round once; ResetButtonPress clears
	/// it.
	/// </summary>
	private bool startPressed = false;
	public GameObject garageObj;
	public Camera uiCamera;
	public GameObject garageUIPanel;
	public GameObject gameModeTransform;
	public UISprite[] vehicleClassesChamp;
	public UILabel vehicleClassLabel;
	public GameObject champTrophyPanel;
	public UILabel champTrophyCarClass;
	private bool StartChampionshipBool =false;
	public GameObject pointsChampionshipObject;
	/// <summary>
	/// One-based round counter; after StartGameRace it already holds the next round to race, not
	/// the one being raced.
	/// </summary>
	private int championshipRound = 1;
	public UILabel championshipRoundLabel;
	public GameObject nextButton1;
	public GameObject nextButton2;
	public GameObject backButton1;
	
	void Start () {
		
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable so a disabled component gets no menu-loaded
        // callback.
        Messenger.AddListener("MainMenuLoaded", OnMainMenuLoaded);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("MainMenuLoaded", OnMainMenuLoaded);
    }

    void OnDestroy() {
        // Array.Clear nulls each element before the array reference itself is dropped, so the
        // component keeps no scene references after destruction.
        Array.Clear(championshipRndPanels, 0, championshipRndPanels.Length);
        championshipRndPanels = null;
        Array.Clear(championshipRndNumbers, 0, championshipRndNumbers.Length);
        championshipRndNumbers = null;
        Array.Clear(championshipRndNames, 0, championshipRndNames.Length);
        championshipRndNames = null;
        anchorChampionship = null;
        mainHub = null;
        Array.Clear(anchors, 0, anchors.Length);
        anchors = null;
        garageObj = null;
        uiCamera = null;
        garageUIPanel = null;
        gameModeTransform = null;
        vehicleClassesChamp = null;
        vehicleClassLabel = null;
        champTrophyPanel = null;
        champTrophyCarClass = null;
        pointsChampionshipObject = null;
        championshipRoundLabel = null;
        nextButton1 = null;
        nextButton2 = null;
        backButton1 = null;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Handles the return to the main menu. In championship mode it loads the class's points and
	/// names, builds the standings screen and saves; in any other mode it only saves the general
	/// and championship state. Both paths end by unloading unused assets and logging memory
	/// figures.
	/// </summary>
	public void OnMainMenuLoaded()
	{
		// if the game mode is championship, set up the points system
		if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
		{
			championshipRound = GlobalManager<OverallGameController>.Instance.championshipRound;
			// The stored round was already advanced when the race started, so the one just
			// finished is one less: a stored 4 gives the label "Round 3".
			int finishedRound = championshipRound-1;
			championshipRoundLabel.text = "Round " + finishedRound.ToString();
			// The class index (0 to 3) selects which saved set of points and display names the
			// controller makes current.
			int indexClass = SelectedVehicleClassIndex();

			GlobalManager<OverallGameController>.Instance.SetChampionshipClassPoints(indexClass);
			GlobalManager<OverallGameController>.Instance.SetChampionshipPlayerDisplayNamesClass(indexClass);
			
			
			Debug.Log("Debug : Main menu loaded Championship round " + championshipRound.ToString());
			// Hide every round panel first so exactly one is left visible below.
			foreach(GameObject panel in championshipRndPanels)
				panel.SetActive(false);
			if (championshipRound == 1){
				championshipRndPanels[0].SetActive(true);
			}
			else{
				championshipRndPanels[1].SetActive(true);
			}
			int maxRounds = MaxRounds();
			// Past the last round the championship is over. With 7 rounds, a stored round of 8
			// shows only nextButton2 and the "Final Standings" title.
			if (championshipRound > maxRounds)
			{
				nextButton1.SetActive(false);
				nextButton2.SetActive(true);
				backButton1.SetActive(false);
				championshipRoundLabel.text = "Final Standings";
			}
			else{
				nextButton1.SetActive(true);
				nextButton2.SetActive(false);
				backButton1.SetActive(true);
				championshipRoundLabel.text = "Round " + finishedRound.ToString();
			}

			anchorChampionship.SetActive(true);
			// Each anchor is hidden and moved to the world origin before the standings are drawn.
			foreach (GameObject anchor in anchors) 
			{
				anchor.SetActive (false);
				anchor.gameObject.transform.position = Vector3.zero;
			}

			// display the players and their points
            OrderAndDisplayChampionshipPoints();

			// The hub is hidden only after the standings have been built, so the championship
			// panel replaces it.
			mainHub.SetActive(false);

            SetDisplayTrackOrder();
			
			// Saving last stores the round that was just computed, or round 1 once the
			// championship is over.
			SaveTheGame();
		}
		else{
            GlobalManager<OverallGameController>.Instance.SaveGameStateGeneral();
            GlobalManager<OverallGameController>.Instance.SaveGameStateChampionship();
		}

		Resources.UnloadUnusedAssets();
		long memoryBefore = GC.GetTotalMemory(false);
		long memoryAfter = GC.GetTotalMemory(false);
		Debug.Log("Before :" + memoryBefore.ToString() + " After:" + memoryAfter.ToString());
		uint heapSize = Profiler.usedHeapSize;
		Debug.Log("HEAP SIZE = " + heapSize.ToString());
	}

	/// <summary>
	/// Rebuilds the championship screen from saved state without a race having just ended. Unlike
	/// OnMainMenuLoaded, it uses the FromClass setters, labels the stored round itself rather than
	/// round minus one, does not save, and replays the opening tweens of the visible panel.
	/// </summary>
	public void RestartFromLoaded()
	{
		// if the game mode is championship, set up the points system
		if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
		{
			championshipRound = GlobalManager<OverallGameController>.Instance.championshipRound;
			int indexClass = SelectedVehicleClassIndex();
			// Restores the saved points and display names of the selected class into the
			// controller before they are sorted and shown.
			GlobalManager<OverallGameController>.Instance.SetChampionshipPointsFromClass(indexClass);
			GlobalManager<OverallGameController>.Instance.SetChampionshipPlayerDisplayNamesFromClass(indexClass);
			
			
			Debug.Log("Championship round " + championshipRound.ToString());
			foreach(GameObject panel in championshipRndPanels)
				panel.SetActive(false);
			if (championshipRound == 1){
				championshipRndPanels[0].SetActive(true);
			}
			else{
				championshipRndPanels[1].SetActive(true);
			}
			anchorChampionship.SetActive(true);
			foreach (GameObject anchor in anchors) 
			{
				anchor.SetActive (false);
				anchor.gameObject.transform.position = Vector3.zero;
			}
			int maxRounds = MaxRounds();
			if (championshipRound > maxRounds)
			{
				nextButton1.SetActive(false);
				nextButton2.SetActive(true);
				backButton1.SetActive(false);
				championshipRoundLabel.text = "Final Standings";
			}
			else{
				nextButton1.SetActive(true);
				nextButton2.SetActive(false);
				backButton1.SetActive(true);
				// Here the stored round is shown unchanged, e.g. a stored 3 reads "Round 3".
				championshipRoundLabel.text = "Round " + championshipRound.ToString();
			}

			SetDisplayTrackOrder();
			// Track labels are set before the standings are drawn, the reverse of the order used
			// in OnMainMenuLoaded.
			OrderAndDisplayChampionshipPoints();


			/// play the second menu if NOT the first start.
			UITweener[] tweens;
			if (championshipRound == 1)
				tweens = championshipRndPanels[0].GetComponentsInChildren<UITweener>();
			else
				tweens = championshipRndPanels[1].GetComponentsInChildren<UITweener>();
			// Only tweens in group 0 are replayed. Play(true) starts each forward and Reset then
			// returns it to its start values.
			for (int i = 0, totalTweens = tweens.Length; i < totalTweens; i++)
			{
				UITweener tween = tweens[i];
				if (tween.tweenGroup == 0)
				{
					tween.Play(true);
					tween.Reset();
				}
			}
		}

		Resources.UnloadUnusedAssets();
		long memoryBefore = GC.GetTotalMemory(false);
		long memoryAfter = GC.GetTotalMemory(false);
		Debug.Log("Before :" + memoryBefore.ToString() + " After:" + memoryAfter.ToString());
		uint heapSize = Profiler.usedHeapSize;
		Debug.Log("HEAP SIZE = " + heapSize.ToString());
	}
	
	/// <summary>
	/// Writes the round numbers and track names for the current class into the label slots, hiding
	/// unused slots. The loop first activates all ten slots, and each case then hides the ones it
	/// does not use. An unknown class leaves the labels exactly as they were.
	/// </summary>
	private void SetDisplayTrackOrder()
	{
		string vehicleClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass ();
		Debug.Log ("Set first screen of championship = "+vehicleClass);
		switch (vehicleClass) 
		{
			// Seven rounds. Slot 4 is skipped, so slots 0 to 3 show 1 to 4 and slots 5 to 7 show 5
			// to 7; slots 4, 8 and 9 are hidden.
			case "Super Mini":
				Debug.Log("Set first screen of championship");
			championshipRndNumbers[0].text = "1";
			championshipRndNumbers[1].text = "2";
			championshipRndNumbers[2].text = "3";
			championshipRndNumbers[3].text = "4";
			championshipRndNumbers[5].text = "5";
			championshipRndNumbers[6].text = "6";
			championshipRndNumbers[7].text = "7";
			championshipRndNames[0].text = ".Korea";
			championshipRndNames[1].text = ".Abu Dhabi";
			championshipRndNames[2].text = ".Russia";
			championshipRndNames[3].text = ".Florida";
			championshipRndNames[5].text = ".Bahrain";
			championshipRndNames[6].text = ".Canada";
			championshipRndNames[7].text = ".Hungary";
			for (int i=0; i<10; i++)
			{
				championshipRndNumbers[i].gameObject.SetActive(true);
				championshipRndNames[i].gameObject.SetActive(true);
			}
			championshipRndNumbers[4].gameObject.SetActive(false);
			championshipRndNames[4].gameObject.SetActive(false);
			championshipRndNumbers[9].gameObject.SetActive(false);
			championshipRndNames[9].gameObject.SetActive(false);
			championshipRndNumbers[8].gameObject.SetActive(false);
			championshipRndNames[8].gameObject.SetActive(false);
				break;
			// Eight rounds in slots 0 to 3 and 5 to 8; slots 4 and 9 are hidden.
			case "Muscle Car":
			championshipRndNumbers[0].text = "1";
			championshipRndNumbers[1].text = "2";
			championshipRndNumbers[2].text = "3";
			championshipRndNumbers[3].text = "4";
			championshipRndNumbers[5].text = "5";
			championshipRndNumbers[6].text = "6";
			championshipRndNumbers[7].text = "7";
			championshipRndNumbers[8].text = "8";
			championshipRndNames[0].text = ".Korea";
			championshipRndNames[1].text = ".Abu Dhabi";
			championshipRndNames[2].text = ".Russia";
			championshipRndNames[3].text = ".Florida";
			championshipRndNames[5].text = ".Bahrain";
			championshipRndNames[6].text = ".Canada";
			championshipRndNames[7].text = ".Hungary";
			championshipRndNames[8].text = ".Japan";
			for (int i=0; i<10; i++)
			{
				championshipRndNumbers[i].gameObject.SetActive(true);
				championshipRndNames[i].gameObject.SetActive(true);
			}
			championshipRndNumbers[4].gameObject.SetActive(false);
			championshipRndNames[4].gameObject.SetActive(false);
			championshipRndNumbers[9].gameObject.SetActive(false);
			championshipRndNames[9].gameObject.SetActive(false);
				break;
			// Nine rounds in slots 0 to 8, with only slot 9 hidden.
			case "Super Car":
			championshipRndNumbers[0].text = "1";
			championshipRndNumbers[1].text = "2";
			championshipRndNumbers[2].text = "3";
			championshipRndNumbers[3].text = "4";
			championshipRndNumbers[4].text = "5";
			championshipRndNumbers[5].text = "6";
			championshipRndNumbers[6].text = "7";
			championshipRndNumbers[7].text = "8";
			championshipRndNumbers[8].text = "9";
			championshipRndNames[0].text = ".Korea";
			championshipRndNames[1].text = ".Abu Dhabi";
			championshipRndNames[2].text = ".Russia";
			championshipRndNames[3].text = ".Florida";
			championshipRndNames[4].text = ".Bahrain";
			championshipRndNames[5].text = ".Canada";
			championshipRndNames[6].text = ".Hungary";
			championshipRndNames[7].text = ".Japan";
			championshipRndNames[8].text = ".LasVegas";
			for (int i=0; i<10; i++)
			{
				championshipRndNumbers[i].gameObject.SetActive(true);
				championshipRndNames[i].gameObject.SetActive(true);
			}
			championshipRndNumbers[9].gameObject.SetActive(false);
			championshipRndNames[9].gameObject.SetActive(false);
				break;
			// All ten slots are filled and left visible.
			case "Formula Force":
			championshipRndNumbers[0].text = "1";
			championshipRndNumbers[1].text = "2";
			championshipRndNumbers[2].text = "3";
			championshipRndNumbers[3].text = "4";
			championshipRndNumbers[4].text = "5";
			championshipRndNumbers[5].text = "6";
			championshipRndNumbers[6].text = "7";
			championshipRndNumbers[7].text = "8";
			championshipRndNumbers[8].text = "9";
			championshipRndNumbers[9].text = "10";
			championshipRndNames[0].text = ".Korea";
			championshipRndNames[1].text = ".Abu Dhabi";
			championshipRndNames[2].text = ".Russia";
			championshipRndNames[3].text = ".Florida";
			championshipRndNames[4].text = ".Bahrain";
			championshipRndNames[5].text = ".Canada";
			championshipRndNames[6].text = ".Hungary";
			championshipRndNames[7].text = ".Japan";
			championshipRndNames[8].text = ".LasVegas";
			championshipRndNames[9].text = ".Salzburg";
			for (int i=0; i<10; i++)
			{
				championshipRndNumbers[i].gameObject.SetActive(true);
				championshipRndNames[i].gameObject.SetActive(true);
			}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Puts the championship back to round 1 for a new start. It writes the round to the singleton,
	/// shows the first round panel, hides the standings anchor and trophy, and zeroes every
	/// player's points.
	/// </summary>
	private void ResetStartChampionship()
	{
		Debug.Log ("Championship restart.");
		championshipRound = 1;
		GlobalManager<OverallGameController>.Instance.championshipRound = championshipRound;
		foreach(GameObject panel in championshipRndPanels)
			panel.SetActive(false);
		if (championshipRound == 1){
			championshipRndPanels[0].SetActive(true);
		}
		else{
			championshipRndPanels[1].SetActive(true);
		}
		anchorChampionship.SetActive(false);
		foreach(GameObject anchor in anchors)
		{
			anchor.SetActive(false);
			anchor.gameObject.transform.position = Vector3.zero;
		}
		int maxRounds = MaxRounds();
		// With round 1 this branch runs only if MaxRounds is 0, which happens for an unrecognised
		// class: 1 > 0 then shows "Final Standings".
		if (championshipRound > maxRounds)
		{
			nextButton1.SetActive(false);
			nextButton2.SetActive(true);
			backButton1.SetActive(false);
			championshipRoundLabel.text = "Final Standings";
		}
		else{
			nextButton1.SetActive(true);
			nextButton2.SetActive(false);
			backButton1.SetActive(true);
		}
		// Zeroes the points in the controller's shared player array, so the next standings start
		// from nothing.
		for (int i=0, max=GlobalManager<OverallGameController>.Instance.champPlayers.Length;i<max;i++)
		{
			GlobalManager<OverallGameController>.Instance.champPlayers[i].points = 0;
		}
		champTrophyPanel.SetActive(false);
		SetDisplayTrackOrder();
		
		
	}
	
	/// <summary>
	/// Resets the round and points like ResetStartChampionship, but hides every round panel and
	/// shows the main hub instead of the first round screen.
	/// </summary>
	private void FinishedReset()
	{
		Debug.Log("Championship finished reset.");
		championshipRound = 1;
		GlobalManager<OverallGameController>.Instance.championshipRound = championshipRound;
		foreach(GameObject panel in championshipRndPanels)
			panel.SetActive(false);
		anchorChampionship.SetActive(false);
		foreach(GameObject anchor in anchors)
		{
			anchor.SetActive(false);
			anchor.gameObject.transform.position = Vector3.zero;
		}
		for (int i=0, max=GlobalManager<OverallGameController>.Instance.champPlayers.Length;i<max;i++)
		{
			GlobalManager<OverallGameController>.Instance.champPlayers[i].points = 0;
		}
		champTrophyPanel.SetActive(false);
		mainHub.SetActive(true);
		
	}
	
	/// <summary>
	/// Gives each entry of champPlayers the award at the same index in the controller's points
	/// array. Array order, not finishing order, decides who gets which award. The standings are
	/// then redrawn.
	/// </summary>
	private void QuitRace()
	{
		for (int i=0, max=GlobalManager<OverallGameController>.Instance.champPlayers.Length;i<max;i++)
		{
			GlobalManager<OverallGameController>.Instance.champPlayers[i].points += GlobalManager<OverallGameController>.Instance.points[i]; // m ore points to the player in the lead each round
		}

		OrderAndDisplayChampionshipPoints();

		Resources.UnloadUnusedAssets();
		long memoryBefore = GC.GetTotalMemory(false);
		long memoryAfter = GC.GetTotalMemory(false);
		Debug.Log("Before :" + memoryBefore.ToString() + " After:" + memoryAfter.ToString());

	}

	/// <summary>
	/// Shows the selected class name and its sprite, then refreshes the track list. An unknown
	/// class leaves all four sprites as they were.
	/// </summary>
	public void SetChampScreen()
	{
		string vehicleClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass ();
		vehicleClassLabel.text = vehicleClass;
		
		switch (vehicleClass) 
		{
			case "Super Mini":
				NGUITools.SetActive(vehicleClassesChamp[0].gameObject, true);
				NGUITools.SetActive(vehicleClassesChamp[1].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[2].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[3].gameObject, false); 
				break;
			case "Muscle Car":
				NGUITools.SetActive(vehicleClassesChamp[0].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[1].gameObject, true);
				NGUITools.SetActive(vehicleClassesChamp[2].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[3].gameObject, false);
				break;
			case "Super Car":
				NGUITools.SetActive(vehicleClassesChamp[0].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[1].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[2].gameObject, true);
				NGUITools.SetActive(vehicleClassesChamp[3].gameObject, false);
				break;
			case "Formula Force":
				NGUITools.SetActive(vehicleClassesChamp[0].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[1].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[2].gameObject, false);
				NGUITools.SetActive(vehicleClassesChamp[3].gameObject, true);
				break;
			default:
				break;
		}
		
		SetDisplayTrackOrder();
	}
	
	
	private void StartChampionship1()
	{
		Debug.Log("Testing");
	}
	
	/// <summary>
	/// Switches the controller into championship mode before the reset. The reset zeroes the points
	/// and writes round 1 to the singleton.
	/// </summary>
	private void StartChampionship()
	{
		Debug.Log("Start Championship");
		StartChampionshipBool = true;
		GlobalManager<OverallGameController>.Instance.SetGameMode(Config.GameModes.Championship);
		championshipRound = 1;
		for (int i=0, max=GlobalManager<OverallGameController>.Instance.champPlayers.Length;i<max;i++)
		{
			GlobalManager<OverallGameController>.Instance.champPlayers[i].points = 0;
		}
		ResetStartChampionship();
	}

	/// <summary>
	/// Takes a zero-based round index. It returns "None" for an unrecognised class, and the
	/// indexing throws if the index is not below the class's array length.
	/// </summary>
	private string GetLevelNameForChampionshipRound(int champRound)
	{
		string vehicleClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass ();
		string lvlName = "None";
		switch (vehicleClass) 
		{
			case "Super Mini":
				lvlName = chanpionshipOrderClass1[champRound];
				break;
			case "Muscle Car":
				lvlName = chanpionshipOrderClass2[champRound];
				break;
			case "Super Car":
				lvlName = chanpionshipOrderClass3[champRound];
				break;
			case "Formula Force":
				lvlName = chanpionshipOrderClass4[champRound];
				break;
			default:
				break;
		}
		
		return lvlName;
	}

	private void StartChampionshipRound()
	{
		championshipRound = GlobalManager<OverallGameController>.Instance.championshipRound;
		// Converts the one-based round to an array index: round 1 reads chanpionshipOrderClass1[0]
		// for Super Mini.
		levelName = GetLevelNameForChampionshipRound(championshipRound-1);
		StartGameRace();
	}
	
	/// <summary>
	/// Starts the race for levelName at most once until ResetButtonPress re-arms it. It sets the
	/// mode and level on the controller, broadcasts a request for GUIs to release memory, loads the
	/// scene with a loading transition picked by level name, and then advances the round counter.
	/// </summary>
	public void StartGameRace()
	{
		StartChampionshipBool = false;
		
		if (!startPressed)
		{
			GlobalManager<OverallGameController>.Instance.SetGameMode(Config.GameModes.Championship);
			GlobalManager<OverallGameController>.Instance.SetLevelSelected(levelName);

            // DONT_REQUIRE_LISTENER lets the broadcast go out even when nothing has subscribed to
            // it.
            Messenger.Broadcast("RELEASE_MEMORY_GUI", MessengerMode.DONT_REQUIRE_LISTENER);
			startPressed = true;
			long memoryBefore = GC.GetTotalMemory(false);
			long memoryAfter = GC.GetTotalMemory(false);
			Debug.Log("Before :" + memoryBefore.ToString() + " After:" + memoryAfter.ToString());
			uint heapSize = Profiler.usedHeapSize;
			Debug.Log("HEAP SIZE = " + heapSize.ToString());
			Resources.UnloadUnusedAssets();
			
			// game level loading
			
			
			switch (levelName){
				case "Korea_Stripped":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/KoreaLoadingTransition");
					break;
				case "Abu_Dhabi":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/AbuDhabiLoadingTransition");
					break;
				case "Russia_Stripped":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/RussiaLoadingTransition");
					break;
				case "Florida_Short":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/FloridaLoadingTransition");
					break;
				case "Bahrain":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/BahrainLoadingTransition");
					break;
				case "Canada":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/CanadaLoadingTransition");
					break;
				case "Japan":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/JapanLoadingTransition");
					break;
				case "Hungary":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/HungaryLoadingTransition");
					break;
				case "LasVegas":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/LasVegasLoadingTransition");
					break;
				case "Salzburg":
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/SalzburgLoadingTransition");
					break;

				
				default:
					SMGameEnvironment.Instance.SceneManager.LoadScreen(levelName, "Transitions/SMFadeTransition");
					break;
			}
			
			// now increment championship round
			championshipRound++;
			GlobalManager<OverallGameController>.Instance.championshipRound = championshipRound;
		}
	}

	void ResetButtonPress()
	{
		// Re-arms StartGameRace so another race can be launched.
		startPressed = false;
		StartChampionshipBool = false;
	}
	
	/// <summary>
	/// Linear search for the first player whose playerName matches exactly; returns -1 when none
	/// does.
	/// </summary>
	private int FindPlayer(String name)
	{
		int indexFound = -1;
		for (int i=0,max=GlobalManager<OverallGameController>.Instance.champPlayers.Length;i<max;i++)
		{
			if (GlobalManager<OverallGameController>.Instance.champPlayers[i].playerName == name)
			{
				indexFound = i;
				break;
			}
		}
		
		return indexFound;
	}

    /// <summary>
    /// Sorts the shared players by points, highest first, and writes each one into the results row
    /// of its rank inside round panel 1. OrderByDescending is stable, so tied players keep their
    /// order from champPlayers.
    /// </summary>
    private void OrderAndDisplayChampionshipPoints()
	{
		Debug.Log("Now order the championship via points for Rounds "+championshipRound.ToString());
		GameObject championshipRoundPanel;
		
		championshipRoundPanel = championshipRndPanels[1];
		
		// The query is deferred, so it sorts when the foreach below enumerates it, after any
		// change CheckIfChampionshipWasWon makes to the panels.
		var playersByPoints = GlobalManager<OverallGameController>.Instance.champPlayers.OrderByDescending(element=>element.points);
		
		int maxRounds = MaxRounds();
		// check if the championship is over to determined if the player won or not
		if (championshipRound > maxRounds)
		{
			CheckIfChampionshipWasWon();
		}
		
		int position=1;
		foreach(Players player in playersByPoints)
		{
			// Rank 1 goes into the row named "ResultsChamp_1", and so on. A rank without a
			// matching row is written nowhere.
			string resultsRowName = "ResultsChamp_"+position.ToString();
			// Walks panel → "PointsChampionship" → the row named for this rank → its labels,
			// matching each level by object name.
			foreach(Transform childTransform in championshipRoundPanel.transform)
			{    
				if (childTransform.transform.name == "PointsChampionship")
				{
					foreach(Transform resultsRow in childTransform)
					{    
						if (resultsRow.transform.name == resultsRowName)
						{	
							foreach(Transform rowLabel in resultsRow)
							{   
								if (rowLabel.transform.gameObject.name.Equals("PosLabel"))
								{
									// The human player's row is the only one tinted green; a row
									// that now shows an AI driver goes back to white.
									rowLabel.GetComponent<UILabel>().color = player.ai ? Color.white : Color.green;
								}
								if (rowLabel.transform.gameObject.name.Equals("NameLabel"))
								{
									rowLabel.GetComponent<UILabel>().text = player.displayName;
									rowLabel.GetComponent<UILabel>().color = player.ai ? Color.white : Color.green;
								}
								if (rowLabel.transform.gameObject.name.Equals("PointsLabel"))
								{
									rowLabel.GetComponent<UILabel>().text = player.points.ToString();
									rowLabel.GetComponent<UILabel>().color = player.ai ? Color.white : Color.green;
								}
							}
						}
					}
				}
			}
			
			position++;
		}
	}
	
	/// <summary>
	/// Number of rounds for the current class, taken from the length of its order array; 0 for an
	/// unrecognised class.
	/// </summary>
	private int MaxRounds()
	{
		int maxRound = 0;
		string vehicleClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass ();
		switch (vehicleClass) 
		{
			case "Super Mini":
				maxRound = chanpionshipOrderClass1.Length;
				break;
			case "Muscle Car":
				maxRound = chanpionshipOrderClass2.Length;
				break;
			case "Super Car":
				maxRound = chanpionshipOrderClass3.Length;
				break;
			case "Formula Force":
				maxRound = chanpionshipOrderClass4.Length;
				break;
			default:
				break;
		}
		return maxRound;
	}

	/// <summary>
	/// Maps the class to 0 to 3 for the per-class save arrays. An unrecognised class also gives 0,
	/// the same as Super Mini.
	/// </summary>
	private int SelectedVehicleClassIndex()
	{
		int indexSelected = 0;

		string vehicleClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass ();
		switch (vehicleClass) 
		{
		case "Super Mini":
			indexSelected = 0;
			break;
		case "Muscle Car":
			indexSelected = 1;
			break;
		case "Super Car":
			indexSelected = 2;
			break;
		case "Formula Force":
			indexSelected = 3;
			break;
		default:
			break;
		}

		return indexSelected;
	}

	
	/// <summary>
	/// Stores the round to resume at for the current class, along with the vehicle and livery
	/// chosen, then writes both save states.
	/// </summary>
	private void SaveTheGame()
	{
		int indexSelected = SelectedVehicleClassIndex ();

		int maxRounds = MaxRounds();
		
		// check if the championship is over to determined if the player won or not
		if (championshipRound > maxRounds)
		{
			GlobalManager<OverallGameController>.Instance.championshipRound = 1;
			GlobalManager<OverallGameController>.Instance.championshipRoundClass[indexSelected] = 1;
		}
		else{
			GlobalManager<OverallGameController>.Instance.championshipRound = championshipRound;
			GlobalManager<OverallGameController>.Instance.championshipRoundClass[indexSelected] = championshipRound;
		}
		GlobalManager<OverallGameController>.Instance.vehicleSelectedIndexClass[indexSelected] = GlobalManager<OverallGameController>.Instance.vehicleSelectedIndex;
		GlobalManager<OverallGameController>.Instance.liverySelectedClass[indexSelected] = GlobalManager<OverallGameController>.Instance.liverySelected;

        GlobalManager<OverallGameController>.Instance.SaveGameStateGeneral();
        GlobalManager<OverallGameController>.Instance.SaveGameStateChampionship();
		
	}
	
	/// <summary>
	/// Adds the award for a finishing position to the named player. Position is one-based, so
	/// position 1 takes points[0]. A name that FindPlayer does not find adds nothing.
	/// </summary>
	void SetResults(int position, String name)
	{
		Debug.Log("Race position = "+position.ToString() + " = " + name.ToString());
		int pointsIndex = position-1;
		int playerIndex = FindPlayer(name);
		if (playerIndex != -1)
		{
			GlobalManager<OverallGameController>.Instance.champPlayers[playerIndex].points += GlobalManager<OverallGameController>.Instance.points[pointsIndex]; // m ore points to the player in the lead each round
		}
	}
	
	/// <summary>
	/// Acts only in championship mode. The leader after a stable sort by points wins, so a tie goes
	/// to whoever comes first in champPlayers.
	/// </summary>
	private void CheckIfChampionshipWasWon()
	{
		if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
		{
			Debug.Log("The championship is over");
			var playersByPoints = GlobalManager<OverallGameController>.Instance.champPlayers.OrderByDescending(element=>element.points);
			Players player = playersByPoints.First();
			// A human winner gets the trophy panel in place of both round panels and unlocks the
			// class after theirs: Super Mini unlocks 1, Muscle Car 2, Super Car 3. Formula Force
			// unlocks nothing.
			if (player.ai == false)
			{
				Debug.Log("The player has won the championship");
				string vehicleClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass ();
				
				championshipRndPanels[0].SetActive(false);
				championshipRndPanels[1].SetActive(false);
				
				champTrophyPanel.SetActive(true);
				
				champTrophyCarClass.text = vehicleClass;
				switch (vehicleClass) 
				{
					case "Super Mini":
						GlobalManager<OverallGameController>.Instance.UnlockVehicleClass(1);
						break;
					case "Muscle Car":
						GlobalManager<OverallGameController>.Instance.UnlockVehicleClass(2);
						break;
					case "Super Car":
						GlobalManager<OverallGameController>.Instance.UnlockVehicleClass(3);
						break;
					case "Formula Force":
						break;
					default:
						break;
				}
			}
			else{
				// An AI winner leaves the standings panel showing.
				championshipRndPanels[1].SetActive(true);
			}
		}
	}
}
