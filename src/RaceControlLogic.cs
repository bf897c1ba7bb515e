/*
 * Sets up and referees a race in a Unity scene. Awake builds each car and a paired logic object,
 * either from a JSON lineup (single race, championship, career) or as one fixed player car (time
 * trial), and places them on tagged start positions. Messenger listeners added in OnEnable route
 * lap, sector, coin and reset events from a vehicle to its logic object by matching it in
 * logicObjects. The start-race message moves raceState to RACE_LAP, which the end-of-race checks
 * require. Update re-ranks cars by spline progress, or against the ghost replay in time trial.
 * When the player passes the last lap, results are collected and broadcast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using MiniJSON;

public class RaceControlLogic : MonoBehaviour
{
	/// <summary>
	/// Objects tagged "StartPositions", found in Awake; findTheStartPosition returns an index into
	/// this array by matching each one's StartPositionValue.startPosition.
	/// </summary>
	private GameObject[] startPositions;
	private GameObject raceSetup;
	/// <summary>
	/// Parallel to logicObjects: the same index holds a car and its logic object, so a handler
	/// given a car can find its logic by position.
	/// </summary>
	private GameObject[] vehicleObjects;
	private GameObject[] logicObjects;
	/// <summary>
	/// Finishing order of logic objects. End checks append each finisher as it crosses,
	/// CaptureStateOfRaceForResults appends the rest, and BroadCastEndOfRace numbers positions from
	/// 1 in this list's order.
	/// </summary>
	private List<GameObject> raceResults;
	/// <summary>
	/// Logic objects in lineup order; the time trial code treats element 0 as the player's.
	/// </summary>
	private List<GameObject> listCompetitors;
	public TextAsset raceConfig;
	public TextAsset singleRaceConfig;
	public TextAsset championshipRaceConfig;
	private string configText;
	private IDictionary configData;
	private IList lineUp;
	private int numberOfLaps;
	private GameObject startEndObject;
	/// <summary>
	/// Time.time after which the next re-sort may run.
	/// </summary>
	private float lastSort;
	/// <summary>
	/// Throttle for position sorting: a sort at 10.0 s sets lastSort to 10.25, so the next sort
	/// runs on the first frame after 10.25 s.
	/// </summary>
	private float sortTimeInc = 0.25f;
	/// <summary>
	/// Logic object of the car the camera follows, handed out by GetLogicForHud; if several lineup
	/// entries have UseCamera 1, the last one wins.
	/// </summary>
	private GameObject logicForHud;
	/// <summary>
	/// The controller's own phase: RACE_START after Awake, RACE_LAP after the start message,
	/// RACE_END once the player finishes. Finishes are recorded only while it is RACE_LAP.
	/// </summary>
	private Config.RACE_STATE raceState;
	/// <summary>
	/// While true, Update skips all position sorting.
	/// </summary>
	private bool nowReleaseMemory;


	void Start ()
	{	
	}
	
	void Awake ()
	{
		Debug.Log ("Race controller");
		// Frees unreferenced assets before the race builds its cars, then logs the heap size for
		// profiling.
		Resources.UnloadUnusedAssets ();
		uint heapSize = Profiler.usedHeapSize;
		Debug.Log ("HEAP SIZE = " + heapSize);
		raceResults = new List<GameObject> ();
		listCompetitors = new List<GameObject> ();
		startPositions = GameObject.FindGameObjectsWithTag ("StartPositions");

		// SingleRace, Championship and Career build the lineup from JSON, TimeTrial builds one
		// player car, and any other mode builds no cars.
		switch (GlobalManager<OverallGameController>.Instance.GetGameMode())
		{
		case Config.GameModes.SingleRace:
			ParseRaceScript();
			break;
		
		case Config.GameModes.Championship:
			ParseRaceScript();
			break;

		case Config.GameModes.TimeTrial:
			ConfigureTimeTrialMode();
			break;

		case Config.GameModes.Career:
			ParseRaceScript();
			break;

		default:
			break;
		}

		// Set after the cars are built; it stays RACE_START until START_RACE_MESSAGE arrives, so
		// no finish can be recorded before the start.
		raceState = Config.RACE_STATE.RACE_START;
	}

	public void OnEnable()
	{
		// Each listener added here is removed in OnDisable with the same handler, so a disabled
		// controller gets no race events.
		Messenger<GameObject>.AddListener (Config.RESET_VEHICLE_ON_TRACK, ResetOnTrackMessageHandler);
		Messenger<GameObject>.AddListener (Config.START_END_LAP_MESSAGE, StartEndMessageHandler);
		Messenger<GameObject>.AddListener (Config.SECTOR_1_LAP_MESSAGE, Sector1MessageHandler);
		Messenger<GameObject>.AddListener (Config.SECTOR_2_LAP_MESSAGE, Sector2MessageHandler);
		Messenger<float>.AddListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
		Messenger<GameObject>.AddListener (Config.PICKUP_COIN, PickupCoinHandler);
		Messenger.AddListener ("RELEASE_MEMORY", ReleaseMemory);
	}
	
	public void OnDisable()
	{
		Messenger<GameObject>.RemoveListener(Config.RESET_VEHICLE_ON_TRACK, ResetOnTrackMessageHandler);
		Messenger<GameObject>.RemoveListener(Config.START_END_LAP_MESSAGE, StartEndMessageHandler);
		Messenger<GameObject>.RemoveListener(Config.SECTOR_1_LAP_MESSAGE, Sector1MessageHandler);
		Messenger<GameObject>.RemoveListener(Config.SECTOR_2_LAP_MESSAGE, Sector2MessageHandler);
		Messenger<float>.RemoveListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
		Messenger<GameObject>.RemoveListener (Config.PICKUP_COIN, PickupCoinHandler);
		Messenger.RemoveListener ("RELEASE_MEMORY", ReleaseMemory);
	}

	/// <summary>
	/// The float argument is ignored; the message only opens the lap phase.
	/// </summary>
	private void StartRaceMessageHandler(float v)
	{
		raceState = Config.RACE_STATE.RACE_LAP;
	}

	/// <summary>
	/// Destroys the objects this controller built, then sweeps the scene by name and by tag for
	/// leftovers, and unloads assets.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log ("DESTROY race control logic");
		Destroy (raceSetup);
		raceSetup = null;
		raceConfig = null;
		singleRaceConfig = null;
		championshipRaceConfig = null;
		configText = null;
		configData = null;
		lineUp = null;

		Destroy (startEndObject);
		Destroy (logicForHud);

		// Each entry is destroyed and its slot nulled, then the array reference is dropped; the
		// same pattern repeats for each array below.
		for (int i = 0; i < startPositions.Length; i++) {
			Destroy (startPositions [i]);
			startPositions [i] = null;
		}
	
		Array.Clear (startPositions, 0, startPositions.Length);
		startPositions = null;

		Destroy (raceSetup);
		raceSetup = null;

		for (int i = 0; i < vehicleObjects.Length; i++) {
			Destroy (vehicleObjects [i]);
			vehicleObjects [i] = null;
		}

		Array.Clear (vehicleObjects, 0, vehicleObjects.Length);
		vehicleObjects = null;

		for (int i = 0; i < logicObjects.Length; i++) {
			Destroy (logicObjects [i]);
			logicObjects [i] = null;
		}

		Array.Clear (logicObjects, 0, logicObjects.Length);
		logicObjects = null;

		// Entries here are logic objects that are also in listCompetitors, which is torn down
		// next.
		for (int i = 0; i < raceResults.Count; i++) {
			Destroy(raceResults.ElementAt(i));
			raceResults[i] = null;
		}
		raceResults.Clear ();
		raceResults = null;

		foreach (GameObject competitor in listCompetitors) {
			Destroy(competitor);
		}
		listCompetitors.Clear ();
		listCompetitors = null;

		// GameObject.Find returns null when no object has this name, so the bool check skips the
		// Destroy.
		GameObject soundGroupCreator = GameObject.Find("DynamicSoundGroupCreator");

		if (soundGroupCreator) {
			Debug.Log("Release memory...dynamics sound");
			Destroy(soundGroupCreator);
		}  

		soundGroupCreator = null;

		GameObject racingSpline = GameObject.FindGameObjectWithTag("RacingSplineValtaTo");

		if (racingSpline) {
			Debug.Log("Release memory...valtato spline data");
			Destroy(racingSpline);
		}
		
		racingSpline = null;

		// Each tag below (Untagged, Sliceable, HUD, GameLogic, StartEnd) is searched in the whole
		// scene, not only among objects this controller created.
		GameObject[] untagged = GameObject.FindGameObjectsWithTag("Untagged");
		for (int i = 0; i < untagged.Length; i++) {
			Debug.Log("Delete "+untagged[i].name);
			Destroy(untagged[i]);
			untagged[i]=null;
		}
		
		Array.Clear (untagged, 0, untagged.Length);
		untagged = null;
		
		GameObject[] sliceables = GameObject.FindGameObjectsWithTag("Sliceable");
		for (int i = 0; i < sliceables.Length; i++) {
			Debug.Log("Delete "+sliceables[i].name);
			Destroy(sliceables[i]);
			sliceables[i]=null;
		}
		Array.Clear (sliceables, 0, sliceables.Length);
		sliceables = null;
		GameObject[] hudObjects = GameObject.FindGameObjectsWithTag("HUD");
		for (int i = 0; i < hudObjects.Length; i++) {
			Debug.Log("Delete "+hudObjects[i].name);
			Destroy(hudObjects[i]);
			hudObjects[i]=null;
		}
		
		Array.Clear (hudObjects, 0, hudObjects.Length);
		hudObjects = null;
		
		GameObject[] gameLogicObjects = GameObject.FindGameObjectsWithTag("GameLogic");
		for (int i = 0; i < gameLogicObjects.Length; i++) {
			Debug.Log("Delete "+gameLogicObjects[i].name);
			Destroy(gameLogicObjects[i]);
			gameLogicObjects[i]=null;
		}
		
		Array.Clear (gameLogicObjects, 0, gameLogicObjects.Length);
		gameLogicObjects = null;
		
		GameObject[] startend = GameObject.FindGameObjectsWithTag("StartEnd");
		for (int i = 0; i < startend.Length; i++) {
			Debug.Log("Delete "+startend[i].name);
			Destroy(startend[i]);
			startend[i]=null;
		}
		
		Array.Clear (startend, 0, startend.Length);
		startend = null;

		// Unity's Destroy is deferred to the end of the frame, so assets held by those objects may
		// still be referenced at this call.
		Resources.UnloadUnusedAssets ();

		long prevMemory = GC.GetTotalMemory(false);
		long newMemory = GC.GetTotalMemory(false);
		Debug.Log("Before :"+prevMemory+" After:"+newMemory);

		uint heapSize = Profiler.usedHeapSize;
		Debug.Log ("HEAP SIZE = " + heapSize);
	}

	void Update ()
	{
		// Runs every frame, but both sort methods throttle themselves with lastSort.
		if (!nowReleaseMemory) {
			switch (GlobalManager<OverallGameController>.Instance.GetGameMode())
			{
			case Config.GameModes.SingleRace:
				SortRacePosition();
				break;
			
			case Config.GameModes.Championship:
				SortRacePosition();
				break;
			
			case Config.GameModes.Career:
				SortRacePosition();
				break;
			
			case Config.GameModes.TimeTrial:
				SortRacePositionTT();
				break;
			
			// Unknown modes fall back to the multi-car sort.
			default:
				SortRacePosition();
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds every car on the grid from the "LineUp" array of the config chosen by game mode (a
	/// career race takes the championship's). The lineup is read only when both single race and
	/// championship configs are assigned; the AI script broadcast and the vehicle list broadcast
	/// run either way.
	/// </summary>
	private void ParseRaceScript()
	{
	
		if (singleRaceConfig && championshipRaceConfig)
		{
		
			if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.SingleRace)
			{
				configText =  singleRaceConfig.text;
			}
			else if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship || GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Career)
			{
				configText =  championshipRaceConfig.text;
			}
			
			// MiniJSON returns whole numbers as long and fractions as double, which is why the
			// fields below are cast that way; AutoBrakeValue must be written with a decimal point,
			// and the integer fields without one, or the unboxing cast throws.
			configData = Json.Deserialize(configText) as IDictionary;
			lineUp = (IList)configData["LineUp"];
			
			// Both arrays are sized to the lineup, and index fills them in lineup order.
			vehicleObjects = new GameObject[lineUp.Count];
			logicObjects = new GameObject[lineUp.Count];
		
		
			int index = 0;
		
			string currentVehicleClass = "none";
			foreach (IDictionary entry in lineUp)
			{
			
			
				string name = (string)entry["PlayerName"];
				string vehiclePrefab_SuperMini = (string)entry["VehiclePrefab_SuperMini"];
				string vehiclePrefab_Muscle = (string)entry["VehiclePrefab_Muscle"];
				string vehiclePrefab_SuperCar = (string)entry["VehiclePrefab_SuperCar"];
				string vehiclePrefab_FF = (string)entry["VehiclePrefab_FF"];
				
				long livbase_SuperMini = (long)entry["Liverybase_SuperMini"];
				long livbase_Muscle = (long)entry["Liverybase_Muscle"];
				long livbase_SuperCar = (long)entry["Liverybase_SuperCar"];
				long livbase_FF = (long)entry["Liverybase_FF"];
			
				string team_SuperMini = (string)entry["Team_SuperMini"];
				string team_Muscle = (string)entry["Team_Muscle"];
				string team_SuperCar = (string)entry["Team_SuperCar"];
				string team_FF = (string)entry["Team_FF"];
			
				long ai = (long)entry["AI"];
				string ai_ScriptFile = (string)entry["AI_ScriptFile"];
				long pos = (long)entry["Start_Pos"];
				int position = (int)pos;
				long isPlayer = (long)entry["ISPlayer"];
				long camera = (long)entry["UseCamera"];
				long autoBrake = (long)entry["UseAutoBrake"];
				double autoBrakeValue = (double)entry["AutoBrakeValue"];
				int chosenLivery = 0; 
				string chosenTeam = "None";
				// The player entry takes the prefab and livery chosen in the garage and team
				// "Player". Every other entry picks the prefab, team and livery base column from
				// the current vehicle class. For "Muscle Car" with Liverybase_Muscle 3, the car
				// uses VehiclePrefab_Muscle with livery index 3. An unknown class keeps the Super
				// Mini prefab, the player's livery and team "None".
				if (isPlayer == 1)
				{	
					currentVehicleClass = GlobalManager<OverallGameController>.Instance.vehicleSelected;
					chosenTeam = "Player";
					chosenLivery = GlobalManager<OverallGameController>.Instance.liverySelected;
				}
				else
				{
					string vehicleClassString = GlobalManager<OverallGameController>.Instance.GetVehicleClass();
					chosenLivery = GlobalManager<OverallGameController>.Instance.liverySelected;
					switch (vehicleClassString)
					{
					case "Super Mini":
						currentVehicleClass = vehiclePrefab_SuperMini;
						chosenTeam = team_SuperMini;
						chosenLivery = (int)livbase_SuperMini;
						break;
					
					case "Muscle Car":
						currentVehicleClass = vehiclePrefab_Muscle;
						chosenTeam = team_Muscle;
						chosenLivery = (int)livbase_Muscle;
						break;
						
					case "Super Car":
						currentVehicleClass = vehiclePrefab_SuperCar;
						chosenTeam = team_SuperCar;
						chosenLivery = (int)livbase_SuperCar;
						break;
				
					case "Formula Force":
						currentVehicleClass = vehiclePrefab_FF;
						chosenTeam = team_FF;
						chosenLivery = (int)livbase_FF;
						break;
					
						default:
						currentVehicleClass = vehiclePrefab_SuperMini;
						break;
					}
				}
				
				Debug.Log("The player vehicle prefab is "+currentVehicleClass);
				// The prefab path comes straight from the JSON or garage string; the "as" cast
				// yields null if Resources.Load finds no such GameObject.
				GameObject vehiclePrefab = Instantiate(Resources.Load(currentVehicleClass, typeof(GameObject))) as GameObject;
				vehiclePrefab.name = name+"_Vehicle";

				VehicleSoundController vehSound = vehiclePrefab.GetComponentInChildren<VehicleSoundController>();
				if (vehSound)
				{
					vehSound.disableSoundForGarage = false;
					vehSound.soundEnabled = true;
				}

				// The prefab name selects an entry in the game's vehicle list, and chosenLivery
				// indexes that entry's livery names; the livery must exist under
				// Resources/Liveries.
				int indexOfVehicle = GlobalManager<OverallGameController>.Instance.FindVehicleIndex(currentVehicleClass);
			
				string liveryChosenFromTeam = GlobalManager<OverallGameController>.Instance.vehicles[indexOfVehicle].liveries[chosenLivery];

				// One material instance per car is shared by every MeshRenderer in it, so the
				// whole car shows the same livery.
				Material liveryMat = Instantiate(Resources.Load("Liveries/"+liveryChosenFromTeam, typeof(Material))) as Material;
				
				MeshRenderer[] allChildRenderersFromRoot = vehiclePrefab.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer rend in allChildRenderersFromRoot)
				{
					rend.renderer.material = liveryMat;
				}

				// Each car gets its own GameVehicleLogic instance named from PlayerName, while the
				// car is named with "_Vehicle" added; "Bob" gives "Bob" and "Bob_Vehicle".
				GameObject logicPrefab = Instantiate(Resources.Load("GameVehicleLogic", typeof(GameObject))) as GameObject;
				logicPrefab.name = name;

				listCompetitors.Add( logicPrefab );

				LogicInfo info  = logicPrefab.GetComponent<LogicInfo>();
				info.name = vehiclePrefab.name;
				info.teamName = chosenTeam;

				vehicleObjects.SetValue(vehiclePrefab, index);

				logicObjects.SetValue(logicPrefab, index);

				// This link is what FindLogicObjectIndexConnectedToVehicleObject matches on when a
				// trigger message names the car.
				LogicInputOutput inputOutput = logicPrefab.GetComponent<LogicInputOutput>();
				inputOutput.VehicleObject = vehiclePrefab;

				AI_RaceScript aiRacingScript = logicPrefab.GetComponentInChildren<AI_RaceScript>();
				// Only the file name is set here; CONFIGURE_AI_RACE_SCRIPTS_MESSAGE is broadcast
				// after every car has its name.
				aiRacingScript.SetFileName(ai_ScriptFile);

				inputOutput.m_autobrakeValue = (float) autoBrakeValue;

				Vehicle vehicleScript = vehiclePrefab.GetComponent<Vehicle>();

				// The order matters here. The ISPlayer block below runs last and overrides
				// vehicleScript.m_AI, so a player entry always drives by input and any other entry
				// always drives by AI, whatever "AI" says.
				if (ai == 1)
				{	
					// inputOutput.m_AI keeps the JSON "AI" value even after the override below,
					// and the end-of-race checks treat a car with m_AI false as the player.
					inputOutput.m_AI = true;
					vehicleScript.m_AI = true;
				}
				else
				{
					inputOutput.m_AI = false;
					vehicleScript.m_AI = false;
				}

				if (isPlayer == 1)
				{	
					inputOutput.m_isPlayer = true;
					vehicleScript.m_AI = false;
				}
				else
				{
					inputOutput.m_isPlayer = false;
					vehicleScript.m_AI = true;
				}

				if (autoBrake == 1)
				{	
					inputOutput.m_UseAutoBrake = true;
				}
				else
				{
					inputOutput.m_UseAutoBrake = false;
				}

				// Called only after VehicleObject, the AI and player flags and the auto-brake
				// settings are all set on this logic object.
				inputOutput.ConfigureLinks();

				// If no start marker matches Start_Pos, the car stays where it was instantiated.
				int foundIndex = findTheStartPosition(position);
				if (foundIndex != -1)
				{
					GameObject start = (GameObject)startPositions.GetValue(foundIndex);
					vehiclePrefab.transform.position = start.transform.position;
					vehiclePrefab.transform.rotation = start.transform.rotation;
					
				}

				// The offset is added in world axes, not the car's local axes, so the camera
				// starts 2 units up and 1 unit back along world Z, whatever way the car faces.
				if (camera == 1)
				{	
					logicForHud = logicPrefab;
					Camera.main.GetComponent<SmoothFollow>().target = vehiclePrefab.transform; 
					Camera.main.transform.rotation = vehiclePrefab.transform.rotation;

					Vector3 spawnOffsetLocation = new Vector3(0, 2.0f, -1.0f);
					Camera.main.transform.position = vehiclePrefab.transform.position + spawnOffsetLocation;
				}
			
				index++;
			}
			
			// Read after the loop; No_Laps must be a JSON whole number. A car finishes on the
			// crossing that takes its lap count past this value.
			long lap = (long)configData["No_Laps"];
			numberOfLaps = (int)lap;
		}

		Messenger.Broadcast(Config.CONFIGURE_AI_RACE_SCRIPTS_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);
		BroadcastListOfVehicles ();
	}

	/// <summary>
	/// Builds the one player car for time trial without any JSON: vehicle and livery from the
	/// garage choice, a fixed AI script name and auto-brake value, and auto-brake off. It places
	/// the car on start marker 6, points the camera at it, and hands the car and its LogicInfo to
	/// GhostManager for recording. One lap is set, and the AI script and vehicle list messages go
	/// out as in ParseRaceScript.
	/// </summary>
	private void ConfigureTimeTrialMode()
	{
	Debug.Log("Parsing time trial....");

		vehicleObjects = new GameObject[1];
		logicObjects = new GameObject[1];

		int index = 0;

		string name = "Player_1";
		string currentVehicleClass = GlobalManager<OverallGameController>.Instance.vehicleSelected;
		
		GameObject vehiclePrefab = Instantiate(Resources.Load(currentVehicleClass, typeof(GameObject))) as GameObject;
		vehiclePrefab.name = name+"_Vehicle";

	Debug.Log("Parsing time trial....1");
		
		int indexOfVehicle = GlobalManager<OverallGameController>.Instance.FindVehicleIndex(currentVehicleClass);
		
		int chosenLivery = GlobalManager<OverallGameController>.Instance.liverySelected; 
		
		string liveryChosenFromTeam = GlobalManager<OverallGameController>.Instance.vehicles[indexOfVehicle].liveries[chosenLivery];
		
		Material liveryMat = Instantiate(Resources.Load("Liveries/"+liveryChosenFromTeam, typeof(Material))) as Material;
	
		MeshRenderer[] allChildRenderersFromRoot = vehiclePrefab.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer rend in allChildRenderersFromRoot)
		{
			rend.renderer.material = liveryMat;
		}

	Debug.Log("Parsing time trial....2");

		GameObject logicPrefab = Instantiate(Resources.Load("GameVehicleLogic", typeof(GameObject))) as GameObject;
		logicPrefab.name = name;
		listCompetitors.Add( logicPrefab );
		vehicleObjects.SetValue(vehiclePrefab, index);
		
		logicObjects.SetValue(logicPrefab, index);
		
		LogicInputOutput inputOutput = logicPrefab.GetComponent<LogicInputOutput>();
		inputOutput.VehicleObject = vehiclePrefab;
		
		AI_RaceScript aiRacingScript = logicPrefab.GetComponentInChildren<AI_RaceScript>();
		aiRacingScript.SetFileName("Simple_AI_6");

		inputOutput.m_autobrakeValue = 1.1f;
		
		Vehicle vehicleScript = vehiclePrefab.GetComponent<Vehicle>();

		inputOutput.m_AI = false;
		vehicleScript.m_AI = false;

		inputOutput.m_isPlayer = true;

		inputOutput.m_UseAutoBrake = false;
	
		inputOutput.ConfigureLinks();

		// Time trial always starts from the marker whose StartPositionValue is 6.
		int foundIndex = findTheStartPosition(6);
		if (foundIndex != -1)
		{
			GameObject start = (GameObject)startPositions.GetValue(foundIndex);
			vehiclePrefab.transform.position = start.transform.position;
			vehiclePrefab.transform.rotation = start.transform.rotation;
			
		}
		
		logicForHud = logicPrefab;
		Camera.main.GetComponent<SmoothFollow>().target = vehiclePrefab.transform; 
		Camera.main.transform.rotation = vehiclePrefab.transform.rotation;
	
		Vector3 spawnOffsetLocation = new Vector3(0, 2.0f, -1.0f);
		Camera.main.transform.position = vehiclePrefab.transform.position + spawnOffsetLocation;
	
		Debug.Log("Parsing time trial....3");

		// GhostManager records from this car and logic object, so they must exist before any ghost
		// recording starts.
		UnitySingleton<GhostManager>.Instance.vehicleToRecord = vehicleScript;
		UnitySingleton<GhostManager>.Instance.logicToRecord = logicPrefab.GetComponent<LogicInfo>();
	
		numberOfLaps = 1;

		Messenger.Broadcast(Config.CONFIGURE_AI_RACE_SCRIPTS_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);
		BroadcastListOfVehicles ();

		Debug.Log("Parsing time trial....4");
	}

	public int GetNoLaps()
	{
		return numberOfLaps;
	}

	public GameObject GetLogicForHud()
	{
		return logicForHud;
	}

	/// <summary>
	/// Linear scan returning the first matching index, or -1 when no marker matches. Every tagged
	/// marker must carry a StartPositionValue, or reading startPosition throws.
	/// </summary>
	private int findTheStartPosition(int startPosition)
	{
		int foundKey = -1;
		int i = 0;
		foreach(GameObject obj in startPositions)
		{	
			StartPositionValue value = obj.GetComponent<StartPositionValue>();
			if (value.startPosition == startPosition)
			{
				foundKey = i;
				break;
			}
			i++;
		}
		return foundKey;
	}

	/// <summary>
	/// Sets player to the first logic object flagged m_isPlayer and leaves it unchanged if none is
	/// found. That is also the case once the player has finished, since the end check clears the
	/// flag.
	/// </summary>
	public void GetPlayer(ref GameObject player)
	{
		foreach(GameObject obj in logicObjects)
		{	
			LogicInputOutput inOut = obj.GetComponent<LogicInputOutput>();
			if (inOut.m_isPlayer)
			{
				Debug.Log("Found the player");
				player = obj;
				break;
			}
		}
		
	}

	/// <summary>
	/// Returns the index of the first logic object whose VehicleObject is findObj, or -1; the
	/// message handlers use it because trigger messages carry the car, not its logic.
	/// </summary>
	private int FindLogicObjectIndexConnectedToVehicleObject(GameObject findObj)
	{
		int foundKey = -1;
		int i = 0;
		foreach(GameObject obj in logicObjects)
		{	
		
			LogicInputOutput inOut = obj.GetComponent<LogicInputOutput>();
			if (inOut.VehicleObject == findObj)
			{
				foundKey = i;
				break;
			}
			
			i++;
		}
		
		return foundKey;
	}

	/// <summary>
	/// Same search as the index version, returning the logic object itself or null.
	/// </summary>
	public GameObject FindLogicObjectConnectedToVehicleObject(GameObject findObj)
	{
		int i = 0;
		foreach(GameObject obj in logicObjects)
		{	
			
			LogicInputOutput inOut = obj.GetComponent<LogicInputOutput>();
			if (inOut.VehicleObject == findObj)
			{
				return (GameObject)logicObjects.GetValue(i);
			}
			
			i++;
		}

		return null;
	}

	/// <summary>
	/// Uses Equals on GameObjects, which is a reference match here, so a car counts only once in
	/// the results.
	/// </summary>
	private bool FindInRaceResults(GameObject obj)
	{
		bool found = false;
		foreach(GameObject listObj in raceResults)
		{	
			if (listObj.Equals(obj))
			{
				found = true;
				break;
			}
		}
		
		return found;
	}
	
	/// <summary>
	/// Only acts in Championship mode. Every competitor is appended and numbered in lineup order,
	/// not track order, then championship points are ordered.
	/// </summary>
	public void CaptureStateOfRaceForResultsForQuit()
	{
		if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
		{
			int position = 1;
			foreach(GameObject competitor in listCompetitors)
			{
				raceResults.Add(competitor);
				Messenger<int, GameObject>.Broadcast(Config.DISPLAY_RESULTS_INDIVIDUAL_MESSAGE, position, competitor, MessengerMode.DONT_REQUIRE_LISTENER);
				position++;	
			}

			if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
			{
				Messenger.Broadcast(Config.ORDER_CHAMPIONSHIP_POINTSL_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
	}

	/// <summary>
	/// Cars not yet in raceResults are appended in descending spline progress, each given a fake
	/// end time. If A has finished and B is ahead of C on track, the results read A, B, C.
	/// </summary>
	private void CaptureStateOfRaceForResults()
	{
		var items = from element in listCompetitors
					orderby element.GetComponent<LogicInfo>().GetRacePosSpline() descending
					select element;

		foreach(GameObject competitor in items)
		{
			bool found = FindInRaceResults(competitor);
			if (!found)
			{
				LogicInfo info = competitor.GetComponent<LogicInfo>();
				info.SetRaceEndFakeTime();
				raceResults.Add(competitor);
			}
		}
	}

	/// <summary>
	/// A car finishes when its lap count exceeds numberOfLaps while both the car and the controller
	/// are in RACE_LAP. With 3 laps, the crossing that makes lap 4 ends it. Marking the car
	/// RACE_END stops it being added twice. For the player, coins are banked, the rest are captured
	/// in track order before raceState changes, results are broadcast, and the car is handed to AI.
	/// </summary>
	private void CheckForEndOfRaceSR(LogicInfo logicInfoObj, GameObject logicObj)
	{
		if ((logicInfoObj.GetLapNo() > numberOfLaps) && (logicInfoObj.GetRaceState() == Config.RACE_STATE.RACE_LAP))
		{
			if (raceState == Config.RACE_STATE.RACE_LAP)
			{
					Debug.Log("END OF RACE");
					logicInfoObj.SetRaceState(Config.RACE_STATE.RACE_END);
					raceResults.Add(logicObj);
			
				LogicInputOutput inOut = logicObj.GetComponent<LogicInputOutput>();
				if (!inOut.m_AI)
				{
					Debug.Log("END OF RACE FOR PLAYER");
					GlobalManager<OverallGameController>.Instance.AddCoins(logicInfoObj.coins);

					CaptureStateOfRaceForResults();
					raceState = Config.RACE_STATE.RACE_END;
					BroadCastEndOfRace();

					inOut.m_AI = true;
					inOut.m_isPlayer = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Same finish test as the race version. When the player finishes, the run counts as a new best
	/// if no ghost is saved (a saved time of -1 or less) or the total time beats it. For example,
	/// 61.0 against a saved 62.5 reports true and saves the ghost; otherwise false is reported and
	/// nothing is saved.
	/// </summary>
	private void CheckForEndOfRaceTT(LogicInfo logicInfoObj, GameObject logicObj)
	{
		if ((logicInfoObj.GetLapNo() > numberOfLaps) && (logicInfoObj.GetRaceState() == Config.RACE_STATE.RACE_LAP))
		{
			
			if (raceState == Config.RACE_STATE.RACE_LAP)
			{
					Debug.Log("END OF RACE");
					logicInfoObj.SetRaceState(Config.RACE_STATE.RACE_END);
					raceResults.Add(logicObj);
					
				LogicInputOutput inOut = logicObj.GetComponent<LogicInputOutput>();
				if (!inOut.m_AI)
				{
					Debug.Log("END OF RACE FOR PLAYER");
					GlobalManager<OverallGameController>.Instance.AddCoins(logicInfoObj.coins);
					raceState = Config.RACE_STATE.RACE_END;

					Messenger.Broadcast(Config.DISPLAY_RESULTS_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);
					Messenger.Broadcast(Config.END_RACE_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);

					if ((UnitySingleton<GhostManager>.Instance.GetCurrentGhostSavedLapTime() > logicInfoObj.GetTotalTime()) || (UnitySingleton<GhostManager>.Instance.GetCurrentGhostSavedLapTime() <= -1 ))
					{
						Messenger<bool, float, float>.Broadcast(Config.DISPLAY_RESULTS_TIMETRIAL, true, logicInfoObj.GetTotalTime(), UnitySingleton<GhostManager>.Instance.GetCurrentGhostSavedLapTime(), MessengerMode.DONT_REQUIRE_LISTENER);
						Messenger.Broadcast(Config.SAVE_FASTEST_LAP_GHOST, MessengerMode.DONT_REQUIRE_LISTENER);
					}
					else
					{	
						Messenger<bool, float, float>.Broadcast(Config.DISPLAY_RESULTS_TIMETRIAL, false, logicInfoObj.GetTotalTime(), UnitySingleton<GhostManager>.Instance.GetCurrentGhostSavedLapTime(), MessengerMode.DONT_REQUIRE_LISTENER);
					}
					inOut.m_AI = true;
					inOut.m_isPlayer = false;
				}
			}
			
		}
	}

	/// <summary>
	/// Picks the finish rules by mode; every mode but TimeTrial uses the race version.
	/// </summary>
	private void CheckForEndOfRace(LogicInfo logicInfoObj, GameObject logicObj)
	{
		switch (GlobalManager<OverallGameController>.Instance.GetGameMode())
		{
		case Config.GameModes.SingleRace:
			CheckForEndOfRaceSR(logicInfoObj, logicObj);
			break;
		
		case Config.GameModes.Championship:
			CheckForEndOfRaceSR(logicInfoObj, logicObj);
			break;
		
		case Config.GameModes.Career:
			CheckForEndOfRaceSR(logicInfoObj, logicObj);
			break;
		
		case Config.GameModes.TimeTrial:
			CheckForEndOfRaceTT(logicInfoObj, logicObj);
			break;
		
		default:
			CheckForEndOfRaceSR(logicInfoObj, logicObj);
			break;
		}
	}

	/// <summary>
	/// Broadcast order: results screen, end of race, one message per finisher numbered from 1 in
	/// raceResults order, coins, then championship points in Championship mode only, not Career.
	/// </summary>
	private void BroadCastEndOfRace()
	{
		Messenger.Broadcast(Config.DISPLAY_RESULTS_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast(Config.END_RACE_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);


		int position = 1;
		foreach (GameObject obj in raceResults)
		{
			Messenger<int, GameObject>.Broadcast(Config.DISPLAY_RESULTS_INDIVIDUAL_MESSAGE, position, obj, MessengerMode.DONT_REQUIRE_LISTENER);
			position++;
		}
		
		Messenger.Broadcast(Config.DISPLAY_COINS_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);

		if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.Championship)
		{
			Messenger.Broadcast(Config.ORDER_CHAMPIONSHIP_POINTSL_MESSAGE, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	/// <summary>
	/// Sends one message per competitor in lineup order; listeners can use this to build their own
	/// vehicle lists.
	/// </summary>
	private void BroadcastListOfVehicles()
	{
		foreach(GameObject competitor in listCompetitors)
		{
			Messenger<GameObject>.Broadcast(Config.LIST_VEHICLES_MESSAGE, competitor, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	/// <summary>
	/// Updates the lap before the end check, so the finishing crossing is counted. The final-lap
	/// flag is checked afterwards: a player who just finished has been switched to AI and is
	/// skipped. With 3 laps, the crossing that makes the counter 3 sends CHANGE_FLAG.
	/// </summary>
	private void StartEndMessageHandler(GameObject obj)
	{
		Debug.Log("Start End Message Handler");

		int foundKey = FindLogicObjectIndexConnectedToVehicleObject(obj);
		if (foundKey != -1)
		{
			GameObject logicObject = (GameObject)logicObjects.GetValue(foundKey);
			LogicInfo info  = logicObject.GetComponent<LogicInfo>();
			info.UpdateLapLogic(Config.START_END_LAP_MESSAGE);

			CheckForEndOfRace(info, logicObject);

			LogicInputOutput inOut = logicObject.GetComponent<LogicInputOutput>();
			if (!inOut.m_AI)
			{
				if ((info.GetLapNo() == numberOfLaps) && (info.GetRaceState() == Config.RACE_STATE.RACE_LAP))
				{
					if (raceState == Config.RACE_STATE.RACE_LAP)
					{
						Messenger.Broadcast("CHANGE_FLAG", MessengerMode.DONT_REQUIRE_LISTENER);
					}
				}
			}
		}
		else
		{
			Debug.Log("Start End Message Handler : ERROR, Cannot fing the object");
		}
	}

	/// <summary>
	/// Coins are counted on the car's LogicInfo here; they are added to the game's total only when
	/// the player finishes.
	/// </summary>
	private void PickupCoinHandler(GameObject obj)
	{
		Debug.Log("PickupCoing Message Handler");
		
		int foundKey = FindLogicObjectIndexConnectedToVehicleObject(obj);
		if (foundKey != -1)
		{
			GameObject logicObject = (GameObject)logicObjects.GetValue(foundKey);
			LogicInfo info  = logicObject.GetComponent<LogicInfo>();
			info.AddCoins();
		}
		else
		{
			Debug.Log("Pickup Message Handler : ERROR, Cannot fing the object");
		}
	}
	
	/// <summary>
	/// Passes the sector message id to the car's lap logic, which decides what a sector crossing
	/// means.
	/// </summary>
	private void Sector1MessageHandler(GameObject obj)
	{
		Debug.Log("Sector1 Message Handler");
		
		int foundKey = FindLogicObjectIndexConnectedToVehicleObject(obj);
		if (foundKey != -1)
		{
			GameObject logicObject = (GameObject)logicObjects.GetValue(foundKey);
			LogicInfo info  = logicObject.GetComponent<LogicInfo>();
			
			info.UpdateLapLogic(Config.SECTOR_1_LAP_MESSAGE);
		}
		else
		{
			Debug.Log("Sector1 Message Handler : ERROR, Cannot fing the object");
		}
	}
	
	private void Sector2MessageHandler(GameObject obj)
	{
		Debug.Log("Sector2 Message Handler");
		
		int foundKey = FindLogicObjectIndexConnectedToVehicleObject(obj);
		if (foundKey != -1)
		{
			GameObject logicObject = (GameObject)logicObjects.GetValue(foundKey);
			LogicInfo info  = logicObject.GetComponent<LogicInfo>();

			info.UpdateLapLogic(Config.SECTOR_2_LAP_MESSAGE);
		}
		else
		{
			Debug.Log("Sector2 Message Handler : ERROR, Cannot fing the object");
		}
	}

	/// <summary>
	/// Ranks all competitors by spline progress, largest first, and gives them positions 1 to n.
	/// LINQ's orderby is stable, so tied cars keep lineup order.
	/// </summary>
	private void SortRacePosition()
	{
		if (Time.time > lastSort)
		{
			var items = from element in listCompetitors
						orderby element.GetComponent<LogicInfo>().GetRacePosSpline() descending
						select element;

			int pos = 1;
			foreach (GameObject competitor in items)
			{
				LogicInfo logic = competitor.GetComponent<LogicInfo>();
				logic.SetRacePosition(pos);
				pos++;
			}
			
			lastSort = Time.time + sortTimeInc;
		}
	}

	/// <summary>
	/// Treats element 0 of listCompetitors as the player. The last flag to GetTimeDifference is
	/// true when the ghost's track position is behind the player's, and the result is stored on the
	/// player's LogicInfo.
	/// </summary>
	private void TimeInfrontBehindTT()
	{
		float currentTimeDiff = -100000000000;

		if (UnitySingleton<GhostManager>.Instance.replayObject)
		{
			float replayTrackPos = UnitySingleton<GhostManager>.Instance.GetCurrentReplayTrackpos();
			
			GameObject playerLogic = listCompetitors.ElementAt(0);
			LogicInfo playerInfo = playerLogic.GetComponent<LogicInfo>();

			int nearestIndex = playerInfo.GetNearestIndexPoint();
			float playerTrackPos = playerInfo.GetRacePosSpline();

			if (replayTrackPos < playerTrackPos)
			{
				currentTimeDiff = UnitySingleton<GhostManager>.Instance.GetTimeDifference(playerTrackPos, nearestIndex, true);
			}
			else
			{
				currentTimeDiff = UnitySingleton<GhostManager>.Instance.GetTimeDifference(playerTrackPos, nearestIndex, false);
			}

			playerInfo.SetTimeTrialTimeDiff(currentTimeDiff);
		}
	}

	/// <summary>
	/// With a ghost, the player is shown 1st when the ghost's track position is behind theirs and
	/// 2nd otherwise; with no ghost, always 1st. The time gap update below runs every frame,
	/// outside the throttle, while a replay plays.
	/// </summary>
	private void SortRacePositionTT()
	{
		if (Time.time > lastSort)
		{
			
			if (UnitySingleton<GhostManager>.Instance.replayObject)
			{
				float replayTrackPos = UnitySingleton<GhostManager>.Instance.GetCurrentReplayTrackpos();

				GameObject playerLogic = listCompetitors.ElementAt(0);
				LogicInfo playerInfo = playerLogic.GetComponent<LogicInfo>();

				if (replayTrackPos < playerInfo.GetRacePosSpline())
					{
						playerInfo.SetRacePosition(1);
					}
					else
					{
						playerInfo.SetRacePosition(2);
					}
				
			}
			else
		{
			GameObject playerLogic = listCompetitors.ElementAt(0);
			LogicInfo playerInfo = playerLogic.GetComponent<LogicInfo>();
			playerInfo.SetRacePosition(1);
		}

			lastSort = Time.time + sortTimeInc;
		}

		if ((UnitySingleton<GhostManager>.Instance.replayObject) && (UnitySingleton<GhostManager>.Instance.IsPlayingReplay()))
		{
			TimeInfrontBehindTT();
		}
	}

	/// <summary>
	/// Forwards the reset to the car's LogicInfo, which does the repositioning.
	/// </summary>
	private void ResetOnTrackMessageHandler(GameObject obj)
	{
		Debug.Log("Reset On Track Message Handler");
		
		int foundKey = FindLogicObjectIndexConnectedToVehicleObject(obj);
		if (foundKey != -1)
		{
			GameObject logicObject = (GameObject)logicObjects.GetValue(foundKey);
			LogicInfo info  = logicObject.GetComponent<LogicInfo>();
			info.ResetOnTrack();
		}
		else
		{
			Debug.Log("ResetOnTrack Message Handler : ERROR, Cannot fing the object");
		}
	}

	/// <summary>
	/// Runs on the "RELEASE_MEMORY" message: it unloads unused assets and logs memory figures, and
	/// touches no race state.
	/// </summary>
	public void ReleaseMemory()
	{
		Resources.UnloadUnusedAssets ();
		
		long prevMemory = GC.GetTotalMemory(false);
		long newMemory = GC.GetTotalMemory(false);
		Debug.Log("Before :"+prevMemory+" After:"+newMemory);
		
		uint heapSize = Profiler.usedHeapSize;
		Debug.Log ("HEAP SIZE = " + heapSize);

	}

}
