/*
 * Drives the in-race HUD and the post-race screens for one race. Start finds the tagged race
 * controller and the LogicInfo it nominates. Update then polls that object every frame and writes
 * lap, position, speed, timer and time-trial gap into labels only when a value changed since the
 * last write. Results, time-trial outcome and coin award arrive as Messenger events registered in
 * OnEnable. Pause, quit, continue and options buttons switch panel alpha, audio buses and
 * Time.timeScale, with guard flags so each exit loads a scene once.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Xml.Serialization;

/// <summary>
/// Single race HUD.cs
/// Starts on Awake()
/// This gets the in gmae race infomation from a logic script and displays it in the hud like speed and position etc.
/// </summary>
public class SingleRaceHUD : MonoBehaviour
{

    // UILables we will display
    public UILabel speed;
    /// <summary>
    /// Last lap number written; starting at -1 makes the first polled value differ. The RACE_START
    /// and RACE_END branches also store here, so each state's change check compares against what
    /// the previous state wrote.
    /// </summary>
    private int m_cachedLapNo = -1;
    public UILabel currentLapNo;
    /// <summary>
    /// Cached race position; -1 forces the first write of both the number and its ordinal suffix.
    /// </summary>
    private int m_cachedRacePosition = -1;
    public UILabel currentPosition;
    /// <summary>
    /// Holds the raw speed from LogicInfo before conversion, so the label is rebuilt only when that
    /// float changes.
    /// </summary>
    private float m_cachedSpeed = -1f;
    /// <summary>
    /// Raw total time, compared before clamping, so a negative time still counts as a change.
    /// </summary>
    private float m_cachedLapTime = -1f;
    public UILabel lapTime;
    /// <summary>
    /// Suffix such as "/3", built in the RACE_START branch from the controller's lap count and
    /// appended to every lap number shown afterwards; it is null until then.
    /// </summary>
    private string m_currentLapNoSuffix;
    public UILabel ordinal;
    public UILabel timetrialDiffTime;

    public UISlider brakeAssistState;
    public UISlider brakeAssistValue;
    public UISlider buttonTiltSlider;

    /// <summary>
    /// Auto-brake range mapped onto the brake assist slider: 0.9 corresponds to slider 1 and 1.25
    /// to slider 0.
    /// </summary>
    private float startRange = 0.9f;
    private float endRange = 1.25f;

    // The logic controller we query and the logic obj to display
    private RaceControlLogic raceLogicController;
    /// <summary>
    /// Set in Start; while it is null, Update skips every race label.
    /// </summary>
    private LogicInfo logicToDisplay;

    // The GUI panels
    public GameObject hudPanel;
    public GameObject resultsPanel;
    public GameObject pauseMenuPanel;
    public GameObject pauseButton;
    public GameObject vehicleOptionsPanel;
    public GameObject resultsTimeTrial;

    /// <summary>
    /// Shared by ContinueButtonPressed and TryAgainButtonPressed, so whichever is pressed first is
    /// the only one that loads a scene.
    /// </summary>
    private bool continueButtonPressed = false;
    private bool quitButtonPressed = false;
    /// <summary>
    /// Blocks repeat pauses until the pause menu's continue or quit handler clears it.
    /// </summary>
    private bool pauseButtonPressed = false;

    // We store all the results game objects here
    public GameObject[] resultsToDisplaySingle;

    /// <summary>
    /// Next Time.time at which the gap label may refresh; it starts at 0, so the first eligible
    /// frame updates.
    /// </summary>
    private float timeTrialUpdateTime;

    // Time trial leveles
    public UILabel timeTrialFastestLapLabel;
    public UILabel timeTrialFastestLapValueLabel;
    public UILabel timeTrialTryAgainLabel;
    public UILabel timeTrialRecordLabel;
    public UILabel timeTrialRecordValueLabel;
    public UILabel timeTrialYourTimeLabel;

    // Bottom left controls
    public UIImageButton leftButton;
    public UIImageButton rightButton;

    /// <summary>
    /// Sets the starting layout through UIPanel alpha rather than by deactivating objects: only the
    /// HUD is visible, while results, pause, vehicle options and time-trial results are hidden.
    /// Coin and ordinal texts are cleared, and the tilt slider mirrors the global flag as 0 or 1.
    /// </summary>
    void Awake()
    {
        resultsPanel.GetComponent<UIPanel>().alpha = 0.0f;
        hudPanel.GetComponent<UIPanel>().alpha = 1.0f;
        pauseMenuPanel.GetComponent<UIPanel>().alpha = 0.0f;
        vehicleOptionsPanel.GetComponent<UIPanel>().alpha = 0.0f;
        resultsTimeTrial.GetComponent<UIPanel>().alpha = 0.0f;

        // blank the post race win/lose stuff
        coinsEarned.text = string.Empty;
        totalCoins.text = string.Empty;

        // Force the pause off
        NGUITools.SetActive(pauseButton, false);

        // BLANK THE ORDINAL
        ordinal.text = string.Empty;

        // Default for run time, if editor overwrite with false
        if (!GlobalManager<OverallGameController>.Instance.tilt)
        {
            buttonTiltSlider.value = 0;
        }
        else
        {
            buttonTiltSlider.value = 1;
        }
        // Turn off single race comtinue button
        if (singleRaceContinueButton != null)
            singleRaceContinueButton.SetActive(false);
    }

    /// <summary>
    /// Expects an object tagged RaceController that carries a RaceControlLogic; GetLogicForHud
    /// decides which racer's LogicInfo this HUD shows.
    /// </summary>
    void Start()
    {
        // Get the race controller class
        GameObject controller = GameObject.FindWithTag("RaceController");
        raceLogicController = controller.GetComponent<RaceControlLogic>();
        // Get the logic gameobject we are interested in
        GameObject logicObject = raceLogicController.GetLogicForHud();
        // Get the logic class
        logicToDisplay = logicObject.GetComponent<LogicInfo>();
    }


    /// <summary>
    /// Each listener added here has a matching RemoveListener in OnDisable with the same message,
    /// signature and handler, so a disabled HUD stops receiving results, coin and time-trial
    /// events.
    /// </summary>
    public void OnEnable()
    {
        Messenger.AddListener(Config.DISPLAY_RESULTS_MESSAGE, DisplayResultsMessageHandler);
        Messenger<int, GameObject>.AddListener(Config.DISPLAY_RESULTS_INDIVIDUAL_MESSAGE, DisplayIndividualResultsMessageHandler);
        Messenger<bool, float, float>.AddListener(Config.DISPLAY_RESULTS_TIMETRIAL, DisplayTimeTrialWinnerHandler);
        Messenger.AddListener(Config.DISPLAY_COINS_MESSAGE, DisplayCoinsMessageHandler);
    }

    public void OnDisable()
    {
        Messenger.RemoveListener(Config.DISPLAY_RESULTS_MESSAGE, DisplayResultsMessageHandler);
        Messenger.RemoveListener(Config.DISPLAY_COINS_MESSAGE, DisplayCoinsMessageHandler);
        Messenger<int, GameObject>.RemoveListener(Config.DISPLAY_RESULTS_INDIVIDUAL_MESSAGE, DisplayIndividualResultsMessageHandler);
        Messenger<bool, float, float>.RemoveListener(Config.DISPLAY_RESULTS_TIMETRIAL, DisplayTimeTrialWinnerHandler);
    }

    /// <summary>
    /// Drops references to scene objects and components on destruction; the results array is
    /// cleared element by element before the array itself is released.
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("On DESTROY single race hud");
        speed = null;
        currentLapNo = null;
        currentPosition = null;
        lapTime = null;
        ordinal = null;
        timetrialDiffTime = null;
        brakeAssistState = null;
        brakeAssistValue = null;
        buttonTiltSlider = null;

        hudPanel = null;
        resultsPanel = null;
        pauseMenuPanel = null;
        pauseButton = null;
        vehicleOptionsPanel = null;
        resultsTimeTrial = null;

        timeTrialFastestLapLabel = null;
        timeTrialFastestLapValueLabel = null;
        timeTrialTryAgainLabel = null;
        timeTrialRecordLabel = null;
        timeTrialRecordValueLabel = null;
        timeTrialYourTimeLabel = null;
        leftButton = null;
        rightButton = null;
        raceLogicController = null;
        logicToDisplay = null;
        Array.Clear(resultsToDisplaySingle, 0, resultsToDisplaySingle.Length);
        resultsToDisplaySingle = null;
        coinsEarned = null;
        totalCoins = null;
        singleRaceContinueButton = null;
        timeTrialContinueButton = null;
    }

    void Update()
    {
        // The race labels wait for Start to find the LogicInfo, but the coin animation at the end
        // of Update runs regardless.
        if (logicToDisplay)
        {
            // Check if we need to turn on/off tilt controls
            if (GlobalManager<OverallGameController>.Instance.tilt)
            {
                // With tilt steering on, the on-screen left and right buttons are hidden. This is
                // checked every frame, so a change from the options slider shows at once.
                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(false);
            }
            else
            {
                leftButton.gameObject.SetActive(true);
                rightButton.gameObject.SetActive(true);
            }

            // POPULATE the in game lables
            if (logicToDisplay.GetRaceState() == Config.RACE_STATE.RACE_LAP)
            {
                // let check we dont need to update anything  LAP NUMBER
                int currLapNo = logicToDisplay.GetLapNo();
                // The pause button and gap label are switched only on a lap change. Because
                // RACE_START caches 1, this block first runs in RACE_LAP once GetLapNo returns
                // something other than 1.
                if (currLapNo != m_cachedLapNo)
                {
                    // Turn on the pause button!
                    NGUITools.SetActive(pauseButton, true);
                    m_cachedLapNo = currLapNo;
                    // clamp it at one on display
                    currLapNo = Mathf.Max(currLapNo, 1);
                    currentLapNo.text = currLapNo.ToString() + m_currentLapNoSuffix;
                    // The gap label is visible only in time-trial mode.
                    if (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.TimeTrial)
                    {
                        // turn on 
                        NGUITools.SetActive(timetrialDiffTime.gameObject, true);
                    }
                    else
                    {
                        // turn off
                        NGUITools.SetActive(timetrialDiffTime.gameObject, false);
                    }
                }

                // LAP POSITION
                int currPosition = logicToDisplay.GetRacePosition();
                if (currPosition != m_cachedRacePosition)
                {
                    currentPosition.text = currPosition.ToString();
                    m_cachedRacePosition = currPosition;
                    // Set the positon suffix
                    SetOrdinal(currPosition);
                }

                // SPEED
                float currSpeed = logicToDisplay.GetSpeed();
                if (currSpeed != m_cachedSpeed)
                {
                    // For example, a raw speed of 30 becomes 66.9 and the int cast truncates it to
                    // 66.
                    int speedInMph = (int)(currSpeed * 2.23f); // use mp, use 3.6 for km/hr
                    speed.text = speedInMph.ToString();
                    m_cachedSpeed = currSpeed;
                }

                // LAP TIMER
                float currLapTime = logicToDisplay.GetTotalTime();
                if (currLapTime != m_cachedLapTime)
                {
                    // Negative times display as zero, though the raw value is what gets cached.
                    float totalTime = Mathf.Max(0, currLapTime);
                    DisplayLapTimer(totalTime, lapTime);
                    m_cachedLapTime = currLapTime;
                }

                // Refreshes at most about ten times per second and only in time-trial mode.
                if ((Time.time >= timeTrialUpdateTime) && (GlobalManager<OverallGameController>.Instance.GetGameMode() == Config.GameModes.TimeTrial))
                {
                    // DIFF
                    float timeTrialDiff = logicToDisplay.GetTimeTrialDiff();

                    // CLAMP TO 60 SECS FOR DISPLAY PURPOSE
                    timeTrialDiff = Mathf.Clamp(timeTrialDiff, -60f, 60f);

                    // A positive gap shows in red with a plus sign, a negative one in green keeps
                    // its minus sign, and exactly zero blanks the label. For example, 2.5 reads
                    // "+02.500", -1.25 reads "-01.250", and anything past a minute is held at 60.
                    if (timeTrialDiff > 0)
                    {
                        timetrialDiffTime.text = "+" + timeTrialDiff.ToString("00.000");
                        timetrialDiffTime.color = Color.red;
                    }
                    else if (timeTrialDiff < 0)
                    {
                        timetrialDiffTime.text = timeTrialDiff.ToString("00.000");
                        timetrialDiffTime.color = Color.green;
                    }
                    else
                    {
                        timetrialDiffTime.text = string.Empty;
                    }
                    // Time.time stops advancing while Time.timeScale is 0, so the gap stays frozen
                    // during pause.
                    timeTrialUpdateTime = Time.time + 0.1f;
                }

                // CHECK FOR QUIT
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Debug.Log("quist thhe race");
                    // Escape takes the same path as quitting from the pause menu, which also
                    // restores Time.timeScale.
                    PauseMenuQuitButtonPressed();
                }
            }
            else if (logicToDisplay.GetRaceState() == Config.RACE_STATE.RACE_START)
            {
                // Runs when the cache is not 1, which is normally once on entering this state: it
                // hides the pause button, builds the suffix from the controller's lap count and
                // shows lap 1, for example "1/5".
                if (m_cachedLapNo != 1)
                {
                    // Force the pause off
                    NGUITools.SetActive(pauseButton, false);
                    m_currentLapNoSuffix = "/" + raceLogicController.GetNoLaps();
                    currentLapNo.text = "1" + m_currentLapNoSuffix;
                    m_cachedLapNo = 1;
                    // turn off 
                    NGUITools.SetActive(timetrialDiffTime.gameObject, false);

                }

                // LAP POSITION
                int currPosition = logicToDisplay.GetRacePosition();
                if (currPosition != m_cachedRacePosition)
                {
                    currentPosition.text = currPosition.ToString();
                    m_cachedRacePosition = currPosition;
                    SetOrdinal(currPosition);
                }

                // SPEED
                float currSpeed = logicToDisplay.GetSpeed();
                if (currSpeed != m_cachedSpeed)
                {
                    int speedInMph = (int)(currSpeed * 2.23f); // use mp, use 3.6 for km/hr
                    speed.text = speedInMph.ToString();
                    m_cachedSpeed = currSpeed;
                }
                // The timer is blanked every frame here, but m_cachedLapTime is not touched, so
                // RACE_LAP redraws the timer only once its value differs from the last one it
                // drew.
                lapTime.text = string.Empty;

                // CHECK FOR QUIT
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Debug.Log("quist thhe race");
                    PauseMenuQuitButtonPressed();
                }
            }
            else if (logicToDisplay.GetRaceState() == Config.RACE_STATE.RACE_END)
            {
                // LAP NUMBER
                int noLaps = raceLogicController.GetNoLaps();
                // At race end the lap label is pinned to the total lap count, for example "5/5",
                // whatever lap the logic reports. The pause button and gap label are hidden.
                if (noLaps != m_cachedLapNo)
                {
                    // Force the pause off
                    NGUITools.SetActive(pauseButton, false);
                    currentLapNo.text = noLaps.ToString() + m_currentLapNoSuffix;
                    m_cachedLapNo = noLaps;
                    // turn off 
                    NGUITools.SetActive(timetrialDiffTime.gameObject, false);
                }

                // POSITION
                int currPosition = logicToDisplay.GetRacePosition();
                if (currPosition != m_cachedRacePosition)
                {
                    currentPosition.text = currPosition.ToString();
                    m_cachedRacePosition = currPosition;
                    SetOrdinal(currPosition);
                }

                // SPEED
                float currSpeed = logicToDisplay.GetSpeed();
                if (currSpeed != m_cachedSpeed)
                {
                    int speedInMph = (int)(currSpeed * 2.23f); // use mp, use 3.6 for km/hr
                    speed.text = speedInMph.ToString();
                    m_cachedSpeed = currSpeed;
                }
                lapTime.text = string.Empty;
            }
        }

        // Check to see if we are eumptying the win lose coin bank
        if (startFEmptyCoinBank)
        {
            // Advances the coin animation while the flag set by DisplayCoinsMessageHandler is
            // true; EmptyCoins clears that flag when it finishes.
            EmptyCoins();
        }
    }

    /// <summary>
    /// Suffix shown beside the position: 1 "st", 2 "nd", 3 "rd" and 4 to 6 "th". Any other value,
    /// for example 0 or 7, blanks it.
    /// </summary>
    void SetOrdinal(int racePosition)
    {
        switch (racePosition)
        {
            case 1:
                ordinal.text = "st";
                break;

            case 2:
                ordinal.text = "nd";
                break;

            case 3:
                ordinal.text = "rd";
                break;

            case 4:
                ordinal.text = "th";
                break;

            case 5:
                ordinal.text = "th";
                break;

            case 6:
                ordinal.text = "th";
                break;

            default:
                ordinal.text = string.Empty;
                break;

        }
    }

    /// <summary>
    /// Formats the time as minutes:seconds:hundredths from the TimeSpan parts; for example, 83.456
    /// seconds is 1 minute, 23 seconds and 456 ms, shown as "01:23:45". Minutes is the part within
    /// the hour, so whole hours are dropped.
    /// </summary>
    void DisplayLapTimer(float seconds, UILabel label)
    {
        TimeSpan ts = TimeSpan.FromSeconds(seconds);
        label.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
    }

    //
    // INDIVIDUAL MESSAGE
    //
    // Handler to display individual race results
    void DisplayIndividualResultsMessageHandler(int racePosition, GameObject racer)
    {
        // Get the game object to display on the panel
        GameObject goToDisplay = (GameObject)resultsToDisplaySingle.GetValue(racePosition - 1);
        // Get the logic script we need
        LogicInputOutput io = racer.GetComponent<LogicInputOutput>();
        // Expects the racer to carry both LogicInputOutput and LogicInfo. The row was taken from
        // resultsToDisplaySingle at racePosition - 1, so position 1 fills element 0.
        LogicInfo info = racer.GetComponent<LogicInfo>();

        // Passes the finishing position, the racer object's name and its team name on for
        // championship points.
        Messenger<int, string, string>.Broadcast(Config.SET_CHAMPIONSHIP_POINTS, racePosition, racer.gameObject.name, info.teamName, MessengerMode.DONT_REQUIRE_LISTENER);

        // Children of the row are matched by object name; only NameLabel and TimeLabel receive
        // text.
        foreach (Transform child in goToDisplay.transform)
        {

            // Set the colour to green if player
            if (io.m_isPlayer)
            {
                // For the player's racer, every child of the row is tinted green, so each child
                // must have a UILabel.
                child.GetComponent<UILabel>().color = Color.green;
            }

            if (child.transform.gameObject.name.Equals("NameLabel"))
            {
                child.GetComponent<UILabel>().text = info.teamName;
            }

            if (child.transform.gameObject.name.Equals("PosLabel"))
            {
            }

            if (child.transform.gameObject.name.Equals("TimeLabel"))
            {
                // Shows the racer's total race time in the same format as the HUD timer.
                float totalTime = info.GetTotalTime();
                DisplayLapTimer(totalTime, child.GetComponent<UILabel>());
            }
        }
    }

    #region COINS

    public UILabel coinsEarned;
    public UILabel totalCoins;
    public GameObject singleRaceContinueButton;
    public GameObject timeTrialContinueButton;

    /// <summary>
    /// True while the coin animation runs; while it is set, further coin messages are ignored and
    /// the award is not credited twice.
    /// </summary>
    private bool startFEmptyCoinBank = false;
    /// <summary>
    /// Count still to drain from the earned label. The total counter it drains into starts at the
    /// balance from before this race's award.
    /// </summary>
    private int coinsEarnedThisRaceToDisplay;
    private int totalCoinsToDisplay;
    /// <summary>
    /// Coins moved per tick, never less than 1.
    /// </summary>
    private int coinStep;

    

    /// <summary>
    /// Reads the award from the champPlayers entry at index 5 and the current balance, and shows
    /// both before any draining starts.
    /// </summary>
    void DisplayCoinsMessageHandler()
    {
        // Only set this once!
        if (!startFEmptyCoinBank)
        {
            // Set the number of coins to display
            coinsEarnedThisRaceToDisplay = GlobalManager<OverallGameController>.Instance.champPlayers[5].coinsEarnedThisRace;
            totalCoinsToDisplay = GlobalManager<OverallGameController>.Instance.coins;
            coinsEarned.text = GlobalManager<OverallGameController>.Instance.champPlayers[5].coinsEarnedThisRace.ToString();
            totalCoins.text = GlobalManager<OverallGameController>.Instance.coins.ToString();
            // The global balance is credited here in one step; the labels then only animate from
            // the old balance up to this new one.
            GlobalManager<OverallGameController>.Instance.coins = GlobalManager<OverallGameController>.Instance.coins + coinsEarnedThisRaceToDisplay;

            float frameTime = 0.03333333f;
            // The step works out to earned / 150: for 50 coins that is about 0.33, which floors to
            // 0 and is raised to the minimum of 1.
            float coinsPerTick = coinsEarnedThisRaceToDisplay / 5f * frameTime;
            coinStep = Mathf.Max(Mathf.FloorToInt(coinsPerTick), 1);
            startFEmptyCoinBank = true;

            // Draining begins 1.5 seconds after the award appears, with the coin sound playing
            // meanwhile.
            emptyCoinsTime = Time.time + 1.5f;

            // USING MASTER AUDIO
            MasterAudio.PlaySound("Coin1", 1f, 1f, 1.5f, "Coin1", false);

        }
    }

    /// <summary>
    /// Next Time.time at which a coin tick may happen; DisplayCoinsMessageHandler overwrites it
    /// before draining begins.
    /// </summary>
    float emptyCoinsTime = 0.1f;

    /// <summary>
    /// Moves at most one step per 0.04 s. While more than coinStep remains, it shifts coinStep from
    /// earned to total; otherwise it shifts the remainder, shows the continue button, stops the
    /// sound and clears the flag. For 50 coins at step 1, that is 50 ticks, about 2 seconds. Both
    /// labels are rewritten on every call, tick or not.
    /// </summary>
    void EmptyCoins()
    {
        if (Time.time >= emptyCoinsTime)
        {
            if (coinsEarnedThisRaceToDisplay > coinStep)
            {

                coinsEarnedThisRaceToDisplay -= coinStep;
                totalCoinsToDisplay += coinStep;

            }
            else
            {
                // Get the left over count to the total arn't
                totalCoinsToDisplay += coinsEarnedThisRaceToDisplay;
                coinsEarnedThisRaceToDisplay = 0;
                singleRaceContinueButton.SetActive(true);

                // USING MASTER AUDIO
                MasterAudio.StopAllOfSound("Coin1");
                startFEmptyCoinBank = false;

            }
            emptyCoinsTime = Time.time + 0.04f;
        }


        // Set the coins
        coinsEarned.text = coinsEarnedThisRaceToDisplay.ToString();
        totalCoins.text = totalCoinsToDisplay.ToString();
    }

    #endregion


    /// <summary>
    /// On a win, the fastest-lap heading shows and try-again is hidden, and a negative savedTime
    /// prints a dashed placeholder instead of a record. On a loss, try-again replaces the heading
    /// and both times are formatted.
    /// </summary>
    void DisplayTimeTrialWinnerHandler(bool won, float totalTime, float savedTime)
    {
        // Called once when the gfame ends to update teh start yeah etc
        if (won)
        {
            timeTrialFastestLapLabel.alpha = 1f;
            timeTrialFastestLapValueLabel.alpha = 1f;
            timeTrialTryAgainLabel.alpha = 0f;
            timeTrialRecordLabel.alpha = 1f;
            timeTrialRecordValueLabel.alpha = 1f;
            timeTrialYourTimeLabel.alpha = 1f;
            DisplayLapTimer(totalTime, timeTrialFastestLapValueLabel);
            if (savedTime < 0f)
            {
                timeTrialRecordValueLabel.text = "--:--.---";
            }
            else
            {
                DisplayLapTimer(savedTime, timeTrialRecordValueLabel);
            }
        }
        else
        {
            timeTrialFastestLapLabel.alpha = 0f;
            timeTrialFastestLapValueLabel.alpha = 1f;
            timeTrialTryAgainLabel.alpha = 1f;
            timeTrialRecordLabel.alpha = 1f;
            timeTrialRecordValueLabel.alpha = 1f;
            timeTrialYourTimeLabel.alpha = 1f;
            DisplayLapTimer(totalTime, timeTrialFastestLapValueLabel);
            DisplayLapTimer(savedTime, timeTrialRecordValueLabel);
        }
    }

    /// <summary>
    /// Shows the results panel for single race, championship and career, the time-trial panel for
    /// time trial, and neither for the 2D mode or any other. The HUD and pause panels are hidden in
    /// every case.
    /// </summary>
    void DisplayResultsMessageHandler()
    {
        Debug.Log("Display the results panel and not the hud");
        switch (GlobalManager<OverallGameController>.Instance.GetGameMode())
        {
            case Config.GameModes.SingleRace:
            case Config.GameModes.Championship:
            case Config.GameModes.Career:
                resultsPanel.GetComponent<UIPanel>().alpha = 1.0f;
                break;

            case Config.GameModes.TimeTrial:
                resultsTimeTrial.GetComponent<UIPanel>().alpha = 1.0f;
                break;
            case Config.GameModes.TwoDimentional:
                break;
            default:
                break;
        }

        hudPanel.GetComponent<UIPanel>().alpha = 0.0f;
        pauseMenuPanel.GetComponent<UIPanel>().alpha = 0.0f;
    }


    /// <summary>
    /// The guard makes a double press load only once. It stops sounds, asks listeners to release
    /// memory, unloads unreferenced assets and logs memory and heap size, then fades to the
    /// BeforeGUI screen.
    /// </summary>
    void ContinueButtonPressed()
    {
        if (!continueButtonPressed)
        {
            Debug.Log("Continue Button Pressed");
            continueButtonPressed = true;
            // Stop any sounds
            GlobalManager<OverallGameController>.Instance.StopSounds();
            // Call for the release of all the textures
            Messenger.Broadcast("RELEASE_MEMORY", MessengerMode.DONT_REQUIRE_LISTENER);
            Resources.UnloadUnusedAssets();
      
            long Mem_Before = GC.GetTotalMemory(false);
            long Mem_After = GC.GetTotalMemory(false);

            Debug.Log("Before :" + Mem_Before + " After:" + Mem_After);

            uint heapSize = Profiler.usedHeapSize;

            Debug.Log("HEAP SIZE = " + heapSize);
            
            SMGameEnvironment.Instance.SceneManager.LoadScreen("BeforeGUI", "Transitions/SMFadeTransition");
        }
    }

    /// <summary>
    /// Follows the same sequence and uses the same guard flag as ContinueButtonPressed, but loads
    /// the screen named blank.
    /// </summary>
    void TryAgainButtonPressed()
    {
        if (!continueButtonPressed)
        {
            Debug.Log("Continue Button Pressed");
            continueButtonPressed = true;
            // Stop any sounds
            GlobalManager<OverallGameController>.Instance.StopSounds();
            string levelToLoad = GlobalManager<OverallGameController>.Instance.GetLevelSelected();
            // Call for the release of all the textures
            Messenger.Broadcast("RELEASE_MEMORY", MessengerMode.DONT_REQUIRE_LISTENER);
            Resources.UnloadUnusedAssets();
            
            // Print out memory for test
            long Mem_Before = GC.GetTotalMemory(false);
            long Mem_After = GC.GetTotalMemory(false);

            Debug.Log("Before :" + Mem_Before + " After:" + Mem_After);

            uint heapSize = Profiler.usedHeapSize;

            Debug.Log("HEAP SIZE = " + heapSize);

            SMGameEnvironment.Instance.SceneManager.LoadScreen("blank", "Transitions/SMFadeTransition");
   
        }
    }

    /// <summary>
    /// Guarded by quitButtonPressed. The buses are unmuted first because PauseButtonPressed mutes
    /// them and this exit skips PauseMenuContinueButtonPressed.
    /// </summary>
    void QuitButtonPressed()
    {
        if (!quitButtonPressed)
        {
            Debug.Log("Unused Quit button pressed....1");
            MasterAudio.UnmuteBus("VEH");
            MasterAudio.UnmuteBus("ENV");
            MasterAudio.UnmuteBus("CRASH");

            Debug.Log("Unused Quit button pressed....2");
            // Stop any sounds
            GlobalManager<OverallGameController>.Instance.StopSounds();
            Debug.Log("Unused Quit button pressed....3");
            // Now capture the state of the race for the championship mode so we can show results if we stop a championship in the middle
            raceLogicController.CaptureStateOfRaceForResultsForQuit();
            // Setting this to null ensures we don't actually do any destroy commands on the raceController before teh EMD message comes through
            raceLogicController = null;
            quitButtonPressed = true;
            // Send a meddage to signify the player has quit the game
            // Send message to overall game controller that we want to close this single race down
            Messenger.Broadcast("QUIT_CHAMPIONSHIP_RACE_MESSAGE", MessengerMode.DONT_REQUIRE_LISTENER);
            Debug.Log("Unused Quit button pressed....4");
            // Do teh same but for career mode, just one more to fool us completely
            Messenger.Broadcast("QUIT_CAREER_CHAMPIONSHIP_RACE_MESSAGE", MessengerMode.DONT_REQUIRE_LISTENER);
            Debug.Log("Unused Quit button pressed...5.");
            // Do teh same but for career mode, just one more to fool us completely
            Messenger.Broadcast("QUIT_CAREER_CHAMPIONSHIP_RACE_MESSAGE", MessengerMode.DONT_REQUIRE_LISTENER);
            Debug.Log("Unused Quit button pressed....6");
            //Send message to overall game controller that we want to close this single race down
            Messenger.Broadcast("RELEASE_MEMORY", MessengerMode.DONT_REQUIRE_LISTENER);
            Debug.Log("Unused Quit button pressed....7");

            Resources.UnloadUnusedAssets();
            Debug.Log("Unused Quit button pressed....8");
            // Print out memory for test
            long Mem_Before = GC.GetTotalMemory(false);
            long Mem_After = GC.GetTotalMemory(false);

            Debug.Log("Before :" + Mem_Before + " After:" + Mem_After);

            uint heapSize = Profiler.usedHeapSize;

            Debug.Log("HEAP SIZE = " + heapSize);
            // The scene load comes last, after the quit notices, memory release and asset unload.
            SMGameEnvironment.Instance.SceneManager.LoadScreen("BeforeGUI", "Transitions/SMFadeTransition");

            Debug.Log("Unused Quit button pressed....9");

        }

    }

    /// <summary>
    /// Ignored while already paused. It swaps the HUD for the pause panel, mutes the VEH, ENV and
    /// CRASH buses and sets Time.timeScale to 0, which stops physics and scaled time while Update
    /// keeps running.
    /// </summary>
    void PauseButtonPressed()
    {
        if (!pauseButtonPressed)
        {
            pauseButtonPressed = true;
            pauseMenuPanel.GetComponent<UIPanel>().alpha = 1.0f;
            hudPanel.GetComponent<UIPanel>().alpha = 0.0f;

            // Mute teh game noises
            MasterAudio.MuteBus("VEH");
            MasterAudio.MuteBus("ENV");
            MasterAudio.MuteBus("CRASH");
            Time.timeScale = 0.0f;
        }
    }

    /// <summary>
    /// Reverses PauseButtonPressed: swaps the panels back, unmutes the buses, clears the flag and
    /// restores normal time.
    /// </summary>
    void PauseMenuContinueButtonPressed()
    {
        pauseMenuPanel.GetComponent<UIPanel>().alpha = 0.0f;
        hudPanel.GetComponent<UIPanel>().alpha = 1.0f;
        // UnMute teh game noises
        MasterAudio.UnmuteBus("VEH");
        MasterAudio.UnmuteBus("ENV");
        MasterAudio.UnmuteBus("CRASH");
        pauseButtonPressed = false;
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Quit runs first, then the pause panel is hidden, the flag cleared and Time.timeScale reset
    /// to 1, because the time scale carries over into the next scene.
    /// </summary>
    void PauseMenuQuitButtonPressed()
    {
        QuitButtonPressed();
        pauseMenuPanel.GetComponent<UIPanel>().alpha = 0.0f;
        pauseButtonPressed = false;
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Loads the player's current brake settings into the sliders. The auto-brake value is raised
    /// to at least 0.9, normalised over 0.9 to 1.25 and inverted, so 0.9 gives slider 1 and 1.075
    /// gives 0.5.
    /// </summary>
    void PauseMenuVehicleOptionsButtonPressed()
    {
        // Turn off and on the relevant panels
        pauseMenuPanel.GetComponent<UIPanel>().alpha = 0.0f;
        vehicleOptionsPanel.GetComponent<UIPanel>().alpha = 1.0f;

        if (logicToDisplay)
        {
            // The LogicInputOutput is searched for among the displayed logic object's children; if
            // none is found, nothing changes.
            LogicInputOutput io = logicToDisplay.GetComponentInChildren<LogicInputOutput>();
            if (io)
            {
                if (io.m_UseAutoBrake)
                {
                    brakeAssistState.value = 1f;
                }
                else
                {
                    brakeAssistState.value = 0f;
                }

                // Make sure we stop some weirdness with these vale setting to low
                float autobrake = Mathf.Max(io.m_autobrakeValue, startRange);

                float normalise = (autobrake - startRange) / (endRange - startRange);
                //// Slider goes 0 to one with 1 being full brake assist
                brakeAssistValue.sliderValue = (1 - normalise);



                Debug.Log("Initial slider value for brake assist = " + normalise + " non normalised = " + io.m_autobrakeValue);
            }
        }
    }

    /// <summary>
    /// Writes the sliders back to the vehicle: brake assist is on when the state slider is 0.5 or
    /// above. The value uses the inverse mapping, so slider 1 gives 0.9, 0.5 gives 1.075 and 0
    /// gives 1.25.
    /// </summary>
    void PauseMenuVehicleOptionsBackButtonPressed()
    {
        pauseMenuPanel.GetComponent<UIPanel>().alpha = 1.0f;
        vehicleOptionsPanel.GetComponent<UIPanel>().alpha = 0.0f;

        if (logicToDisplay)
        {
            LogicInputOutput io = logicToDisplay.GetComponentInChildren<LogicInputOutput>();
            if (io)
            {
                if (brakeAssistState.value < 0.5f)
                {
                    io.m_UseAutoBrake = false;
                }
                else
                {
                    io.m_UseAutoBrake = true;
                }

                float autobrake = ((1 - brakeAssistValue.sliderValue) * (endRange - startRange)) + startRange;
                io.m_autobrakeValue = autobrake;

                Debug.Log("Set slider value for brake assist = " + brakeAssistValue.value + "non normalise = " + autobrake);
            }
        }
    }

    /// <summary>
    /// Public so the slider's change event can call it. A value below 0.5 turns tilt off, otherwise
    /// on. The raw slider value, not the boolean, is saved with ES2 under options/tilt in the
    /// persistent data path, and Update reads the global flag to show or hide the steering buttons.
    /// </summary>
    public void OnSliderChangeTilt()
    {
        float sliderValue = buttonTiltSlider.value;
        Debug.Log("The slider value for tilt is OPTIONS :  " + sliderValue);

        if (sliderValue < 0.5f)
        {
            GlobalManager<OverallGameController>.Instance.tilt = false;
        }
        else
        {
            GlobalManager<OverallGameController>.Instance.tilt = true;
        }

        // Save the tilt option
        ES2.Save<float>(sliderValue, Application.persistentDataPath + "/options/tilt");
    }

}
