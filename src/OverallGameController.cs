/*
 * Holds the game-wide state that outlives scene changes: the selected game mode, vehicle, livery,
 * class and track, championship standings per vehicle class, coins, and which vehicle classes,
 * liveries and tracks are locked. Init runs MyInit, which looks up scene objects, loads the save
 * file once and then derives vehicle and track locks from the class locks, with a purchase check
 * that can open everything. Messenger events drive it: scene loads re-find the menu objects and
 * recompute locks, memory-release events drop those references, and race results add championship
 * points. Progress is written as tagged entries in one save file by two separate save methods and
 * read back by LoadGameState.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Game-wide controller reached through GlobalManager&lt;OverallGameController&gt;.Instance; most
/// per-class arrays here share one index order, the order of vehicleClasses.
/// </summary>
public class OverallGameController : GlobalManager<OverallGameController>
{
   
     /// <summary>
     /// Scene object looked up by name in MyInit and OnSceneLoaded; it supplies the FFGameMenu used
     /// for the unlock popup, and ReleaseMemory sets it back to null.
     /// </summary>
     public GameObject gameMenuStuff;
     public GameObject mainMenuGui;
     /// <summary>
     /// Found by the "TheGarage" tag when not assigned; cleared by the memory-release handlers and
     /// looked up again after the next scene load.
     /// </summary>
     public GameObject gargeObj;

     /// <summary>
     /// Read by StartRace and BackFromGarage to pick the championship, single race or time trial
     /// path.
     /// </summary>
     private Config.GameModes m_gameMode;

     /// <summary>
     /// Scene objects holding the FFGameController for single race and time trial; StartRace and
     /// BackFromGarage call GetComponent on them, so they must have been found before either call.
     /// </summary>
     public GameObject srObj;
     public GameObject ttObj;

	/// <summary>
	/// Championship entrants; their order is the order of every saved points and display-name list,
	/// so reordering this array shifts saved standings onto other players.
	/// </summary>
	[SerializeField]
	public Players[] champPlayers;
	
	/// <summary>
	/// Points awarded by finishing position, index 0 for first place; SetResults reads it with
	/// position minus one.
	/// </summary>
	[SerializeField]
	public int[] points;
	
	/// <summary>
	/// Coins awarded by finishing position, indexed like points.
	/// </summary>
	[SerializeField]
	public int[] coinsForEachRace;
	
	
	/// <summary>
	/// Vehicle entries whose className ties them to a vehicle class and whose liveriesLocked flags
	/// are saved in list order.
	/// </summary>
	public List<VehiclesDisplay> vehicles;
	
	
	/// <summary>
	/// Lock flag per vehicle class, indexed in vehicleClasses order; index 0 and 1 to 3 drive the
	/// track locks in SetupLockedVehicles.
	/// </summary>
	public bool[] vehicledclassLocked;
	
	
	/// <summary>
	/// When set, SetupLockedVehicles clears every class lock before applying them.
	/// </summary>
	public bool debugUnlockAllVehicleClasses;

     [HideInInspector]
     public int liverySelected = 0;

     [HideInInspector]
     public int vehicleSelectedIndex = 0;
	
     /// <summary>
     /// Plain getter and setter pair below; no other method here reads it.
     /// </summary>
     public string levelSelected = "NoLevelSelected";

     public string vehicleSelected = "FF_Vehicle_Basic_Silicon";	
	
	 /// <summary>
	 /// Index order shared by vehicledclassLocked, championshipRoundClass, liverySelectedClass,
	 /// vehicleSelectedIndexClass, each player's pointsClass and displayNamesClass, and the switch
	 /// in StartRace; these strings must also match VehiclesDisplay.className exactly.
	 /// </summary>
	 private string[] vehicleClasses=new string[]{"Super Mini","Muscle Car","Super Car","Formula Force"};
	 /// <summary>
	 /// Set by SetSelectedVehicle; until then it matches no class name, so StartRace treats it as
	 /// index 0.
	 /// </summary>
	 private string classSelection="none";
	
	 /// <summary>
	 /// Copied from championshipRoundClass for the selected class by StartRace; round 1 starts a
	 /// fresh championship screen, any other value resumes.
	 /// </summary>
	 public int championshipRound=1;
	 /// <summary>
	 /// Current championship round per class, starting at round 1 each; saved and loaded as four
	 /// separate tags.
	 /// </summary>
	 public int[] championshipRoundClass = new int[]{1,1,1,1};

     /// <summary>
     /// Folder name under Application.persistentDataPath that holds the save file.
     /// </summary>
     private string SaveGame="SaveGame";
	 /// <summary>
	 /// Guards LoadGameState so later MyInit calls, such as from ResetGame, do not reload from
	 /// disk.
	 /// </summary>
	 private bool loadedSaveGame;
	
	[SerializeField]
 	public bool tilt;

     [HideInInspector]
     public int[] liverySelectedClass = new int[4];

     [HideInInspector]
     public int[] vehicleSelectedIndexClass = new int[4];
     /// <summary>
     /// In-memory balance changed by AddCoins; it reaches disk only through SaveGameStateGeneral.
     /// </summary>
     public int coins=0;

     [HideInInspector]
     public bool displayPopupWindowForUnlockVehicle;
  
     /// <summary>
     /// Lock flag per track; SetupLockedVehicles and UnLockBasedOnIAP write indices 0 to 9, so the
     /// array needs at least ten entries.
     /// </summary>
     public bool[] trackLocked;

     private string unlockVehicleString = string.Empty;
  
    // Use this for initialization
    void Start () {
	
	}
    /// <summary>
    /// Called through the GlobalManager base; all setup is in MyInit so ResetGame can repeat it.
    /// </summary>
    protected override void Init()
    {
        MyInit();
    }
    /// <summary>
    /// Object references found here are only valid for the current scene, which is why
    /// OnSceneLoaded repeats the same lookups.
    /// </summary>
    private void MyInit()
    {
        if (gargeObj == null)
        {
            gargeObj = GameObject.FindGameObjectWithTag("TheGarage");
        }
        if (mainMenuGui == null) mainMenuGui = GameObject.FindGameObjectWithTag("MainMenu");
        
        srObj = GameObject.Find("GameControllerSingleRace");
        ttObj = GameObject.Find("GameControllerTimeTrial");

        gameMenuStuff = GameObject.Find("GameMenuStuff");

        // After the first load the flag stays true, so the in-memory state is the source of truth
        // from then on.
        if (loadedSaveGame == false)//load the game state just once
        {
            Debug.Log("LOADING IN THE GAME STATE.....");
            LoadGameState();
            loadedSaveGame = true;
        }
        // Runs after loading so the loaded class locks are pushed onto vehicles and tracks.
        SetupLockedVehicles();
    }
    /// <summary>
    /// Copies each class lock onto the matching VehiclesDisplay entries, then opens tracks
    /// according to the highest unlocked class, then applies the purchase override.
    /// </summary>
    public void SetupLockedVehicles()
    {
        if (vehicles != null)
        {
            // The loop uses this length to index vehicleClasses as well, so vehicledclassLocked
            // must not be longer than the four class names.
            int nbLockedClasses = vehicledclassLocked.Length;

            if (debugUnlockAllVehicleClasses == true)
            {
                for (int i = 0; i < nbLockedClasses; i++)
                {
                    vehicledclassLocked[i] = false;
                }
            }
            // Every vehicle whose className equals the class name gets that class's lock; vehicles
            // whose className matches no name keep their current lock.
            for (int i = 0; i < nbLockedClasses; i++)
            {
                string className = vehicleClasses[i];
                bool isLocked = vehicledclassLocked[i];

                foreach (VehiclesDisplay vd in vehicles)
                {
                    if (vd.className == className)
                    {
                        vd.locked = isLocked;
                    }
                }
            }
        }
        //******setup track selection locking
        if (vehicledclassLocked[0] == false)
        {
            trackLocked[0] = false;
            trackLocked[1] = false;
            trackLocked[2] = false;
            trackLocked[3] = false;
            trackLocked[4] = false;
            trackLocked[5] = false;
            trackLocked[6] = false;
            trackLocked[7] = false;
            trackLocked[8] = true;
            trackLocked[9] = true;
        }
        if (vehicledclassLocked[1] == false)
        {
            trackLocked[0] = false;
            trackLocked[1] = false;
            trackLocked[2] = false;
            trackLocked[3] = false;
            trackLocked[4] = false;
            trackLocked[5] = false;
            trackLocked[6] = false;
            trackLocked[7] = false;
            trackLocked[8] = true;
            trackLocked[9] = true;
        }
        if (vehicledclassLocked[2] == false)
        {
            trackLocked[0] = false;
            trackLocked[1] = false;
            trackLocked[2] = false;
            trackLocked[3] = false;
            trackLocked[4] = false;
            trackLocked[5] = false;
            trackLocked[6] = false;
            trackLocked[7] = false;
            trackLocked[8] = false;
            trackLocked[9] = true;
        }
        if (vehicledclassLocked[3] == false)
        {
            trackLocked[0] = false;
            trackLocked[1] = false;
            trackLocked[2] = false;
            trackLocked[3] = false;
            trackLocked[4] = false;
            trackLocked[5] = false;
            trackLocked[6] = false;
            trackLocked[7] = false;
            trackLocked[8] = false;
            trackLocked[9] = false;
        }
        // Runs last so a purchase can override the locks just computed.
        UnLockBasedOnIAP();
    }
    /// <summary>
    /// Looks for a GameObject named "UnibillFF" carrying an FFUnibill component; if either is
    /// missing nothing changes.
    /// </summary>
    public void UnLockBasedOnIAP()
    {
        GameObject unibill = GameObject.Find("UnibillFF");
        if (unibill)
        {
            FFUnibill fff = unibill.GetComponent<FFUnibill>();
            if (fff)
            {
                int milVehiclesPurchased = fff.GetPurchaseCount(0);
                // Only a count of exactly 1 opens everything; 0 or any other value leaves the
                // current locks untouched.
                if (milVehiclesPurchased == 1)//unlock all vehicles and vehilce skins
                {
                    int nbLockedClasses = vehicledclassLocked.Length;
                    for (int i = 0; i < nbLockedClasses; i++)
                    {
                        vehicledclassLocked[i] = false;
                    }
                    // Same class-to-vehicle propagation as SetupLockedVehicles, plus every livery
                    // of each matching vehicle is unlocked.
                    for (int i = 0; i < nbLockedClasses; i++)
                    {
                        string className = vehicleClasses[i];
                        bool isLocked = vehicledclassLocked[i];

                        foreach (VehiclesDisplay vd in vehicles)
                        {
                            if (vd.className == className)
                            {
                                vd.locked = isLocked;
                                for (int k = 0; k < vd.liveriesLocked.Length; k++)
                                {
                                    vd.liveriesLocked[k] = false;
                                }
                            }
                        }
                    }
                    // All ten tracks open, matching the state SetupLockedVehicles gives when class
                    // 3 is unlocked.
                    trackLocked[0] = false;
                    trackLocked[1] = false;
                    trackLocked[2] = false;
                    trackLocked[3] = false;
                    trackLocked[4] = false;
                    trackLocked[5] = false;
                    trackLocked[6] = false;
                    trackLocked[7] = false;
                    trackLocked[8] = false;
                    trackLocked[9] = false;
                }
            }
        }
    }
    /// <summary>
    /// Each listener added here is removed in OnDisable with the same name and delegate; the two
    /// lists must be kept in step so no handler stays registered after this object is disabled.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("SceneLoaded", OnSceneLoaded);
        // Race results arrive as finishing position, player name and team name.
        Messenger<int, string, string>.AddListener(Config.SET_CHAMPIONSHIP_POINTS, SetResults);
        Messenger.AddListener(Config.QUIT_CHAMPIONSHIP_RACE_MESSAGE, QuitRace);
        Messenger.AddListener("RELEASE_MEMORY", ReleaseMemory);
        Messenger.AddListener("RELEASE_MEMORY_GUI", ReleaseMemoryGUI);

    }

    void OnDisable()
    {
        Messenger.RemoveListener("SceneLoaded", OnSceneLoaded);
        Messenger<int, string, string>.RemoveListener(Config.SET_CHAMPIONSHIP_POINTS, SetResults);
        Messenger.RemoveListener(Config.QUIT_CHAMPIONSHIP_RACE_MESSAGE, QuitRace);
        Messenger.RemoveListener("RELEASE_MEMORY", ReleaseMemory);
        Messenger.RemoveListener("RELEASE_MEMORY_GUI", ReleaseMemoryGUI);
    }
    /// <summary>
    /// Freezes game time while the application is paused and restores normal speed on resume; any
    /// other time scale in use before the pause is not restored.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("On application pause stauts = " + pauseStatus.ToString());
        if (pauseStatus == true)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
    /// <summary>
    /// Handles a return to the main menu scene: frees unused assets, logs memory figures, looks up
    /// the scene objects again, recomputes locks, notifies listeners and shows a pending unlock
    /// popup.
    /// </summary>
    void OnSceneLoaded()
    {
               
        Debug.Log("back to main menu = "+GlobalManager<OverallGameController>.Instance.GetGameMode());
        
        
            Resources.UnloadUnusedAssets();
            long bytesBefore = System.GC.GetTotalMemory(false);
            long bytesAfter = System.GC.GetTotalMemory(false);
            Debug.Log("Before :" + bytesBefore.ToString() + " After:" + bytesAfter.ToString());


            uint heapSize = Profiler.usedHeapSize;
            Debug.Log("HEAP SIZE = " + heapSize.ToString());

            // References may have been cleared by the memory-release handlers or destroyed with
            // the previous scene, so they are looked up again here.
            if (gargeObj == null)
            {
                gargeObj = GameObject.FindGameObjectWithTag("TheGarage");
            }
            // Either way the main menu is made active after the scene load.
            if (mainMenuGui == null)
            {
                mainMenuGui = GameObject.FindGameObjectWithTag("MainMenu");
                mainMenuGui.SetActive(true);
            }
            else
            {
                mainMenuGui.SetActive(true);
            }

            srObj = GameObject.Find("GameControllerSingleRace");
            ttObj = GameObject.Find("GameControllerTimeTrial");

            gameMenuStuff = GameObject.Find("GameMenuStuff");

            // Recomputing locks here means a class unlocked during a race is reflected on the
            // menu.
            SetupLockedVehicles();

            // DONT_REQUIRE_LISTENER lets these broadcasts go out even when nothing has subscribed
            // to them.
            Messenger.Broadcast("MainMenuLoaded", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("AlterMusicVolume", MessengerMode.DONT_REQUIRE_LISTENER);

            // Depends on gameMenuStuff having just been found; the flag is cleared after one
            // display so the popup does not reappear on the next menu load.
            if (displayPopupWindowForUnlockVehicle == true)
            {
                gameMenuStuff.GetComponent<FFGameMenu>().DisplayUnlockWindow(unlockVehicleString);
                displayPopupWindowForUnlockVehicle = false;
            }
            Resources.UnloadUnusedAssets();
            bytesBefore = System.GC.GetTotalMemory(false);
            bytesAfter = System.GC.GetTotalMemory(false);
            Debug.Log("Before :" + bytesBefore.ToString() + " After:" + bytesAfter.ToString());


            heapSize = Profiler.usedHeapSize;
            Debug.Log("HEAP SIZE = " + heapSize.ToString());
    }
    /// <summary>
    /// Drops every scene object reference so the assets behind them can be unloaded; the next
    /// OnSceneLoaded or MyInit finds them again.
    /// </summary>
    void ReleaseMemory()
    {
        srObj = null;
        ttObj = null;
        gameMenuStuff = null;
        mainMenuGui = null;
        gargeObj = null;

        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Same clearing as ReleaseMemory, reached through a separate message name.
    /// </summary>
    void ReleaseMemoryGUI()
    {
        srObj = null;
        ttObj = null;
        gameMenuStuff = null;
        mainMenuGui = null;
        gargeObj = null;

        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Returns the class name stored by SetSelectedVehicle.
    /// </summary>
    public string GetVehicleClass()
    {
        return classSelection;
    }
    /// <summary>
    /// Dispatches on the current game mode; a mode outside these three does nothing.
    /// </summary>
    public void StartRace()
    {
        if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
        {
            GameObject championshipObject = GameObject.Find("GameControllerChampionship");
            FFChampionship championship = championshipObject.GetComponent<FFChampionship>();
            string championshipClass = GlobalManager<OverallGameController>.Instance.GetVehicleClass();
            int typeIndex = 0;
            // Maps the class name to its index in vehicleClasses. Any name not listed, including
            // the initial "none", falls through with index 0, so Super Mini progress is used.
            switch (championshipClass)
            {
                case "Super Mini":
                    typeIndex = 0;
                    break;
                case "Muscle Car":
                    typeIndex = 1;
                    break;
                case "Super Car":
                    typeIndex = 2;
                    break;
                case "Formula Force":
                    typeIndex = 3;
                    break;
            }
            // Example: with class "Super Car" and championshipRoundClass {1,3,2,1}, typeIndex is 2
            // and the round becomes 2, so the saved championship resumes instead of starting over.
            championshipRound = championshipRoundClass[typeIndex];

            for (int i = 0; i < 4; i++)
            {
                Debug.Log("champround = " + championshipRoundClass[i]);
            }
            Debug.Log("We are now loading the class " + championshipClass +" and round "+championshipRound);
            // Requires a scene object named "GameControllerChampionship" with an FFChampionship
            // component.
            if (championshipRound == 1)
            {
                championship.SetChampScreen();
            }
            else
            {
                championship.RestartFromLoaded();
            }
        }
        else if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.SingleRace)
        {
            Debug.Log("Start single race...");
            // Uses the reference found on the last scene load or MyInit; it is null after a
            // memory-release event until then.
            FFGameController gameController = srObj.GetComponent<FFGameController>();
            gameController.StartGameRace();
        }
        else if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.TimeTrial)
        {
            Debug.Log("Start time trialrace...");
            FFGameController gameController = ttObj.GetComponent<FFGameController>();
            gameController.StartGameRace();
        }

    }
    /// <summary>
    /// Hands the return from the garage to the mode's FFGameController; championship mode takes no
    /// action here.
    /// </summary>
    public void BackFromGarage()
    {

        if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
        {

        }
        else if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.SingleRace)
        {
            FFGameController gameController = srObj.GetComponent<FFGameController>();
            gameController.DisableGarage();
        }
        else if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.TimeTrial)
        {
            FFGameController gameController = ttObj.GetComponent<FFGameController>();
            gameController.DisableGarage();
        }
        
    }

    /// <summary>
    /// Stores the garage choice; classSelection feeds GetVehicleClass and therefore the class index
    /// StartRace picks.
    /// </summary>
    public void SetSelectedVehicle(string name, string vehicleClassName, int indexLivery, int vehicleIndex)
    {
        vehicleSelected = name;
        classSelection = vehicleClassName;
        liverySelected = indexLivery;
        vehicleSelectedIndex = vehicleIndex;
        
    }
    /// <summary>
    /// Private wrappers that fix one mode each and forward to SetGameMode.
    /// </summary>
    void SetGameModeSingleRace()
    {
         SetGameMode(Config.GameModes.SingleRace);

    }
    void SetGameModeTTRace()
    {
         SetGameMode(Config.GameModes.TimeTrial);

    }

    void SetGameModeChamptionshipRace()
    {
        SetGameMode(Config.GameModes.Championship);
    }
    // Update is called once per frame
    void Update () 
    {
	
	}

    public void SetGameMode( Config.GameModes gameMode)
    {
        m_gameMode = gameMode;
    }

    public Config.GameModes GetGameMode()
    {
        return m_gameMode;
    }

    public void SetLevelSelected(string levelname)
    {
        levelSelected = levelname;
    }
    public string GetLevelSelected()
    {
        return levelSelected;
    }

    /// <summary>
    /// Linear search through champPlayers for the first exact playerName match; returns -1 when no
    /// player has that name or the array is empty.
    /// </summary>
    private int FindPlayer(string name)
    {
        int index=-1;
        int totalPlayers=GlobalManager<OverallGameController>.Instance.champPlayers.Length;

        for(int i=0;i<totalPlayers;i++)
        {
            if (GlobalManager<OverallGameController>.Instance.champPlayers[i].playerName == name)
            {
                index = i;
                break;
            }
            
        }

        return index;
    }
	/// <summary>
	/// The index must lie within vehicles; it is used directly with no range check.
	/// </summary>
	public string GetGhostVehicleNameFromIndex(int index)
	{
		return vehicles[index].timeTrialName;
	}
	/// <summary>
	/// Matches on the VehiclesDisplay name, not className, and returns the first matching position
	/// or -1 when nothing matches.
	/// </summary>
	public int FindVehicleIndex(string name)
	{
		int index=-1;
	
		int i=0;
		foreach(VehiclesDisplay vd in vehicles)
		{
			if (vd.name == name)
			{
				index = i;
				break;
			}
			i++;
		}
		return index;
	}
    /// <summary>
    /// Position is 1-based. Example: position 1 gives pos 0, so the player gains points[0] and
    /// coinsEarnedThisRace becomes coinsForEachRace[0]. Position must be between 1 and the length
    /// of both arrays; a name not in champPlayers is ignored.
    /// </summary>
    private void SetResults(int position, string name, string teamName)
    {
        int pos = position - 1;
        int playerIndex = FindPlayer(name);

        if (playerIndex != -1)
        {
            // Points accumulate across rounds, while coinsEarnedThisRace below is overwritten each
            // race rather than added to.
            GlobalManager<OverallGameController>.Instance.champPlayers[playerIndex].points += GlobalManager<OverallGameController>.Instance.points[pos];
            GlobalManager<OverallGameController>.Instance.champPlayers[playerIndex].displayName = teamName;
            GlobalManager<OverallGameController>.Instance.champPlayers[playerIndex].coinsEarnedThisRace = GlobalManager<OverallGameController>.Instance.coinsForEachRace[pos];

            Debug.Log("Player name = " + name + " total points = " + GlobalManager<OverallGameController>.Instance.champPlayers[playerIndex].points + " race points = " + GlobalManager<OverallGameController>.Instance.points[pos]);
        }
    }

    private void QuitRace()
    {
    }

    /// <summary>
    /// Unlocks every class up to and including index and arranges a popup message for the next menu
    /// load; nothing happens if vehicles is null.
    /// </summary>
    public void UnlockVehicleClass(int index)
    {
        if (vehicles != null)
        {
            // The flag is set even when index is 0 or out of range; then unlockVehicleString keeps
            // whatever text it held before.
            displayPopupWindowForUnlockVehicle = true;
            if (index == 1)
            {
                unlockVehicleString = "Unlocked Muscle Cars";
            }
            else if (index == 2)
            {
                unlockVehicleString = "Unlocked Super Cars";
            }
            else if (index == 3)
            {
                unlockVehicleString = "Unlocked Formula Force Cars";
            }


            int maxClassese = vehicledclassLocked.Length;
            // Example: index 2 with four classes unlocks classes 0, 1 and 2 and then reapplies
            // vehicle and track locks, opening tracks 0 to 8. An index equal to or above the class
            // count unlocks nothing. The change is not written to disk here.
            if (maxClassese > index)
            {
                Debug.Log("Unlocked vehicle class " + index);
                for (int i = 0; i <= index; i++)
                {
                    vehicledclassLocked[i] = false;
                }
                SetupLockedVehicles();
            }
        }
    }

    /// <summary>
    /// Stores each player's running total as the total for class index; the reverse copy is
    /// SetChampionshipPointsFromClass, so switching classes keeps separate standings per class.
    /// </summary>
    public void SetChampionshipClassPoints(int index)
    {
        for (int i = 0; i < champPlayers.Length; i++)
        {
            champPlayers[i].pointsClass[index] = champPlayers[i].points;
        }
    }
    /// <summary>
    /// Restores running totals from the stored per-class totals; index must be within each player's
    /// pointsClass.
    /// </summary>
    public void SetChampionshipPointsFromClass(int index)
    {
        for (int i = 0; i < champPlayers.Length; i++)
        {
            champPlayers[i].points = champPlayers[i].pointsClass[index];
        }
    }
    /// <summary>
    /// Restores display names from the per-class copy; its counterpart below stores them.
    /// </summary>
    public void SetChampionshipPlayerDisplayNamesFromClass(int index)
    {
        for (int i = 0; i < champPlayers.Length; i++)
        {
            champPlayers[i].displayName = champPlayers[i].displayNamesClass[index];
        }
    }
    public void SetChampionshipPlayerDisplayNamesClass(int index)
    {
        for (int i = 0; i < champPlayers.Length; i++)
        {
            champPlayers[i].displayNamesClass[index] = champPlayers[i].displayName;
        }
    }
    /// <summary>
    /// Amount is added as given, so a negative value deducts; nothing is saved here.
    /// </summary>
    public void AddCoins(int amount)
    {
        coins += amount;
    }

    /// <summary>
    /// Writes championship progress for all four classes as tagged entries in the shared save file;
    /// the ?tag= part of the path names each entry and savelocation=file keeps it in the file.
    /// SaveGameState does not call this, so callers must invoke it separately after a championship
    /// change.
    /// </summary>
    public void SaveGameStateChampionship()
    {
        bool debugRead = true;
        //save the championship progress for each vehicle class.
        //Super Mini progress save
        ES2.Save<int>(championshipRoundClass[0],Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundSuperMini&savelocation=file");
        
        // Per-class points are saved as one list in champPlayers order; LoadGameState reads them
        // back by the same index.
        List<int> pointsSuperMini=new List<int>(champPlayers.Length);
        for (int i = 0; i < champPlayers.Length; i++)
        {
            pointsSuperMini.Add(champPlayers[i].pointsClass[0]);
        }
        ES2.Save<int>(pointsSuperMini, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsSuperMini&savelocation=file");

        ES2.Save<int>(liverySelectedClass[0], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedSuperMini&savelocation=file");
        ES2.Save<int>(vehicleSelectedIndexClass[0], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedSuperMini&savelocation=file");
        //Muscle Car progress save
        ES2.Save<int>(championshipRoundClass[1], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundMuscle&savelocation=file");

        List<int> pointsMuscle = new List<int>(champPlayers.Length);
        for (int i = 0; i < champPlayers.Length; i++)
        {
            pointsMuscle.Add(champPlayers[i].pointsClass[1]);
        }
        ES2.Save<int>(pointsMuscle, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsMuscle&savelocation=file");



        ES2.Save<int>(liverySelectedClass[1], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedMuscle&savelocation=file");
        ES2.Save<int>(vehicleSelectedIndexClass[1], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedMuscle&savelocation=file");
        //Super Car progress save
        ES2.Save<int>(championshipRoundClass[2], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundSuperCar&savelocation=file");

        List<int> pointsSuperCar = new List<int>(champPlayers.Length);
        for (int i = 0; i < champPlayers.Length; i++)
        {
            pointsSuperCar.Add(champPlayers[i].pointsClass[2]);
        }
        ES2.Save<int>(pointsSuperCar, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsSuperCar&savelocation=file");


        ES2.Save<int>(liverySelectedClass[2], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedSuperCar&savelocation=file");
        ES2.Save<int>(vehicleSelectedIndexClass[2], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedSuperCar&savelocation=file");
        //Formula Force progress save
        ES2.Save<int>(championshipRoundClass[3], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundFF&savelocation=file");

        List<int> pointsFF = new List<int>(champPlayers.Length);
        for (int i = 0; i < champPlayers.Length; i++)
        {
            pointsFF.Add(champPlayers[i].pointsClass[3]);
        }
        ES2.Save<int>(pointsFF, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsFF&savelocation=file");

        ES2.Save<int>(liverySelectedClass[3], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedFF&savelocation=file");
        ES2.Save<int>(vehicleSelectedIndexClass[3], Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedFF&savelocation=file");


        //save player names
        List<string> displayNamesSuperMini = new List<string>(champPlayers.Length);
        List<string> displayNamesMuscle = new List<string>(champPlayers.Length);
        List<string> displayNamesSuperCar = new List<string>(champPlayers.Length);
        List<string> displayNamesFF = new List<string>(champPlayers.Length);
        
        for (int i = 0; i < champPlayers.Length; i++)
        {
            displayNamesSuperMini.Add(champPlayers[i].displayNamesClass[0]);
            displayNamesMuscle.Add(champPlayers[i].displayNamesClass[1]);
            displayNamesSuperCar.Add(champPlayers[i].displayNamesClass[2]);
            displayNamesFF.Add(champPlayers[i].displayNamesClass[3]);
        }
        ES2.Save<string>(displayNamesSuperMini, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameSuperMini&savelocation=file");
        ES2.Save<string>(displayNamesMuscle, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameMuscle&savelocation=file");
        ES2.Save<string>(displayNamesSuperCar, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameSuperCar&savelocation=file");
        ES2.Save<string>(displayNamesFF, Application.persistentDataPath + "/" + SaveGame + "/formulaforcesavegame.txt?tag=displayNameFF&savelocation=file");

        // Always true, so every save also logs class locks and per-class points.
        if (debugRead == true)
        {
            for (int i = 0; i < vehicledclassLocked.Length; i++)
            {
                Debug.Log("vehcile class " + i + " = " + vehicledclassLocked[i]);
            }

            Debug.Log("Super Mini points after round " + championshipRoundClass[0]);
            for (int i = 0; i < champPlayers.Length; i++)
            {
                Debug.Log(champPlayers[i].playerName + " = " + champPlayers[i].pointsClass[0]);
            }
            Debug.Log("Muscle Car points after round" + championshipRoundClass[1]);
            for (int i = 0; i < champPlayers.Length; i++)
            {
                Debug.Log(champPlayers[i].playerName + " = " + champPlayers[i].pointsClass[1]);
            }

            Debug.Log("Super Car points after round" + championshipRoundClass[2]);
            for (int i = 0; i < champPlayers.Length; i++)
            {
                Debug.Log(champPlayers[i].playerName + " = " + champPlayers[i].pointsClass[2]);
            }

            Debug.Log("Formula Force points after round" + championshipRoundClass[3]);
            for (int i = 0; i < champPlayers.Length; i++)
            {
                Debug.Log(champPlayers[i].playerName + " = " + champPlayers[i].pointsClass[3]);
            }
        }
    }
    /// <summary>
    /// Writes the file version, class locks, coins and the flattened livery locks to the same save
    /// file used for championship data.
    /// </summary>
    public void SaveGameStateGeneral()
    {
        //save general stuff.
        //*****Save file version

        float fileVersion = 1.0f;
        // LoadGameState only reads the file when this value is exactly 1.0.
        ES2.Save<float>(fileVersion, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=fileVersion&savelocation=file");

        //Save vehicle classes locked or unlocked
        List<bool> vlocked = new List<bool>(vehicledclassLocked.Length);

        for (int i = 0; i < vehicledclassLocked.Length; i++)
        {
            vlocked.Add(vehicledclassLocked[i]);
        }
        // Saved in vehicledclassLocked order; the loader copies them back by index.
        ES2.Save<bool>(vlocked, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleClassLocked&savelocation=file");

        //Save the coins
        ES2.Save<int>(coins, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=coins&savelocation=file");

        //Save the vehicle liveries locked or unlocked
        List<bool> ln = new List<bool>(4 * 18);
        // Livery flags are flattened vehicle by vehicle, each vehicle's flags in order; the
        // initial capacity of 72 is only a size hint. The loader walks the same order, so adding,
        // removing or reordering vehicles or liveries shifts saved flags onto other entries.
        for (int i = 0; i < vehicles.Count; i++)
        {
            for (int j = 0; j < vehicles[i].liveriesLocked.Length; j++)
            {
                ln.Add(vehicles[i].liveriesLocked[j]);
            }
        }
        ES2.Save<bool>(ln, Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=unlockLiveries&savelocation=file");
    }

    /// <summary>
    /// Saves only the general section; championship progress needs SaveGameStateChampionship.
    /// </summary>
    public void SaveGameState()
    {
        Debug.Log("Application data pacth = " + Application.persistentDataPath);
        
        SaveGameStateGeneral();
        
    }
    /// <summary>
    /// Reads the save file if present; a missing file or a version other than 1.0 leaves all
    /// in-memory state as it was.
    /// </summary>
    public void LoadGameState()
    {
        Debug.Log("Application data pacth = " + Application.persistentDataPath);
        if (ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt"))
        {
            float fileVersion = ES2.Load<float>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=fileVersion");

            if (fileVersion == 1.0f)
            {
                //Load vehicle classes locked/unlocked
                List<bool> vlocked = ES2.LoadList<bool>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleClassLocked");
                // Copies as many lock flags as were saved, index by index; classes beyond the
                // saved count keep their current value.
                for (int i = 0; i < vlocked.Count; i++)
                {
                    vehicledclassLocked[i] = vlocked[i];
                }
                // The championship tags are written only by SaveGameStateChampionship, so a file that
                // only the general save wrote has none of them yet.
                if (ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundSuperMini"))
                {
                    //load the championshiprounds for each vehicle class
                    championshipRoundClass[0] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundSuperMini");
                    championshipRoundClass[1] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundMuscle");
                    championshipRoundClass[2] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundSuperCar");
                    championshipRoundClass[3] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=roundFF");

                    for (int i = 0; i < 4; i++)
                    {
                        Debug.Log("Rounds = " + championshipRoundClass[i]);
                    }

                    //load the championship points for each vehicle class
                    List<int> pointsSuperMini = ES2.LoadList<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsSuperMini");
                    List<int> pointsMuscle = ES2.LoadList<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsMuscle");
                    List<int> pointsSuperCar = ES2.LoadList<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsSuperCar");
                    List<int> pointsFF = ES2.LoadList<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=pointsFF");

                    // Display-name tags are optional; a missing tag stays null and skips that
                    // class below.
                    List<string> displayNamesSuperMini=null;
                    if(ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameSuperMini"))
                    {
                        displayNamesSuperMini = ES2.LoadList<string>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameSuperMini");
                    }
                    List<string> displayNamesMuscle=null;
                    if(ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameMuscle"))
                    {
                        displayNamesMuscle = ES2.LoadList<string>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameMuscle");
                    }
                    List<string> displayNamesSuperCar=null;
                    if(ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameSuperCar"))
                    {
                        displayNamesSuperCar = ES2.LoadList<string>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameSuperCar");
                    }
                    List<string> displayNamesFF=null;
                    if(ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameFF"))
                    {
                        displayNamesFF = ES2.LoadList<string>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=displayNameFF");
                    }
                    //load player names



                    for (int i = 0; i < champPlayers.Length; i++)
                    {
                        champPlayers[i].pointsClass[0] = pointsSuperMini[i];
                        champPlayers[i].pointsClass[1] = pointsMuscle[i];
                        champPlayers[i].pointsClass[2] = pointsSuperCar[i];
                        champPlayers[i].pointsClass[3] = pointsFF[i];

                        // A name list is applied only when its length equals the number of
                        // players, so a list saved with a different player count is ignored and
                        // the current names stay.
                        if (displayNamesSuperMini != null && displayNamesSuperMini.Count == champPlayers.Length)
                        {
                            champPlayers[i].displayNamesClass[0] = displayNamesSuperMini[i];
                        }
                        if (displayNamesMuscle != null && displayNamesMuscle.Count == champPlayers.Length)
                        {
                            champPlayers[i].displayNamesClass[1] = displayNamesMuscle[i];
                        }
                        if (displayNamesSuperCar != null && displayNamesSuperCar.Count == champPlayers.Length)
                        {
                            champPlayers[i].displayNamesClass[2] = displayNamesSuperCar[i];
                        }
                        if (displayNamesFF != null && displayNamesFF.Count == champPlayers.Length)
                        {
                            champPlayers[i].displayNamesClass[3] = displayNamesFF[i];
                        }
                    }

                    liverySelectedClass[0] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedSuperMini");
                    liverySelectedClass[1] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedMuscle");
                    liverySelectedClass[2] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedSuperCar");
                    liverySelectedClass[3] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=liveryselectedFF");

                    vehicleSelectedIndexClass[0] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedSuperMini");
                    vehicleSelectedIndexClass[1] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedMuscle");
                    vehicleSelectedIndexClass[2] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedSuperCar");
                    vehicleSelectedIndexClass[3] = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=vehicleselectedFF");
                }

                // Coins are read only inside the version 1.0 branch, like everything else here.
                coins = ES2.Load<int>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=coins");
                Debug.Log("Coins = " + coins);
               
                //Load vehicle liveries locked/unlocked
                if(ES2.Exists(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=unlockLiveries"))
                {
                    List<bool> ln = ES2.LoadList<bool>(Application.persistentDataPath+"/"+SaveGame + "/formulaforcesavegame.txt?tag=unlockLiveries");
                    int k = 0;
                    for (int i = 0; i < vehicles.Count; i++)
                    {
                        for (int j = 0; j < vehicles[i].liveriesLocked.Length && k < ln.Count; j++)
                        {
                            vehicles[i].liveriesLocked[j] = ln[k];
                            k++;

                        }
                    }
                }
            
            }
        }

        else
        {
            Debug.Log("No saved game");
        }

        
    }
    /// <summary>
    /// Stops a fixed set of named sounds and then whole buses through MasterAudio; the logs number
    /// each step.
    /// </summary>
    public void StopSounds()
    {
        Debug.Log("Stop sounds 1");
        MasterAudio.StopAllOfSound("07_MUSTGT_5500RPM_HVY_STDY");
        Debug.Log("Stop sounds 2");
        MasterAudio.StopAllOfSound("07_MUSTGT_4500RPM_HVY_STDY");
        Debug.Log("Stop sounds 3");
        MasterAudio.StopAllOfSound("07_MUSTGT_REV_7_MULTI");
        Debug.Log("Stop sounds 4");
        MasterAudio.StopAllOfSound("07_MUSTGT_START_3");
        Debug.Log("Stop sounds 5");
        MasterAudio.StopAllOfSound("Car_skid1");
        Debug.Log("Stop sounds 6");
        MasterAudio.StopAllOfSound("Crowdloop_looped");
        MasterAudio.StopAllOfSound("impact_large");
        Debug.Log("Stop sounds 7");
        MasterAudio.StopAllOfSound("impact_small");
        Debug.Log("Stop sounds 8");
        MasterAudio.StopBus("VEH");
        Debug.Log("Stop sounds 9");
        MasterAudio.StopBus("ENV");
        Debug.Log("Stop sounds 10");
        MasterAudio.StopBus("CRASH");
        Debug.Log("Stop sounds 11");
    }
    public void DeleteSavedGame()
    {
        // The literal folder matches the SaveGame field value, so this removes the file both save
        // methods write; the three option entries are deleted as well.
        ES2.Delete(Application.persistentDataPath+"/SaveGame" + "/formulaforcesavegame.txt");

        ES2.Delete(Application.persistentDataPath+"/options" + "/sfxVolume");
        ES2.Delete(Application.persistentDataPath+"/options" + "/musicVolume");
        ES2.Delete(Application.persistentDataPath + "/options" + "/tilt");
    }
    /// <summary>
    /// Removes the fastest-time file stored in one folder per track.
    /// </summary>
    public void DeleteTT()
    {
        ES2.Delete(Application.persistentDataPath+"/Florida_Short"+ "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath+"/Korea_Stripped"+ "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath+"/Russia_Stripped"+ "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath+"/Canada"+ "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath+"/Hungary"+ "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath + "/Japan" + "/formulaforcefastest.txt");
        
        ES2.Delete(Application.persistentDataPath + "/Bahrain" + "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath + "/Abu_Dhabi" + "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath + "/LasVegas" + "/formulaforcefastest.txt");
        ES2.Delete(Application.persistentDataPath + "/Salzburg" + "/formulaforcefastest.txt");
    }

    /// <summary>
    /// Restores first-run locks and progress. Only Super Mini is unlocked, each vehicle keeps only
    /// livery 0, and every class's championship is back at round 1 with no points or selections.
    /// SetupLockedVehicles then sets tracks 0 to 7 open and tracks 8 and 9 locked. A purchase count
    /// of 1 still reopens everything.
    /// </summary>
    private void ResetGameStuff()
    {
        coins = 0;
        championshipRound = 1;
        championshipRoundClass = new int[]{1,1,1,1};
        liverySelectedClass = new int[4];
        vehicleSelectedIndexClass = new int[4];
        foreach (Players player in champPlayers)
        {
            player.points = 0;
            // A fresh four-entry array per player clears all per-class totals at once.
            player.pointsClass = new int[4];
        }
        // Only index 0 is opened, so SetupLockedVehicles below opens tracks 0 to 7 only.
        vehicledclassLocked[0]=false;
        vehicledclassLocked[1]=true;
        vehicledclassLocked[2]=true;
        vehicledclassLocked[3]=true;
        int nbLockedClasses = vehicledclassLocked.Length;
        for (int i = 0; i < nbLockedClasses; i++)
        {
            string className = vehicleClasses[i];
            bool isLocked = vehicledclassLocked[i];

            foreach (VehiclesDisplay vd in vehicles)
            {
                if (vd.className == className)
                {
                    vd.locked = isLocked;
                    // Livery 0 of each matching vehicle stays open and every other livery is
                    // locked.
                    for (int k = 0; k < vd.liveriesLocked.Length; k++)
                    {
                        if (k == 0)
                        {
                            vd.liveriesLocked[k] = false;
                        }
                        else
                        {
                            vd.liveriesLocked[k] = true;
                        }
                    }

                }
            }
        }
        SetupLockedVehicles();
    }

    /// <summary>
    /// Order matters: files are deleted first, MyInit re-finds scene objects without reloading
    /// because the load flag is already set, and ResetGameStuff then overwrites the in-memory
    /// state. Nothing is saved here, so the reset state reaches disk only on the next save call.
    /// </summary>
    public void ResetGame()
    {
        DeleteSavedGame();
        DeleteTT();
        MyInit();
        ResetGameStuff();

        // Frees assets no longer referenced and logs memory figures, as OnSceneLoaded does.
        Resources.UnloadUnusedAssets();
        long bytesBefore = System.GC.GetTotalMemory(false);
        long bytesAfter = System.GC.GetTotalMemory(false);
        Debug.Log("Before :" + bytesBefore.ToString() + " After:" + bytesAfter.ToString());


        uint heapSize = Profiler.usedHeapSize;
        Debug.Log("HEAP SIZE = " + heapSize.ToString());
    }
}
