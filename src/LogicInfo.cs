/*
 * Turns a car's nearest spline fraction into race progress, lap counts and times. Each Update
 * subtracts the start fraction received by message, wraps the result into [0, 1) and adds the lap
 * number. It then derives a clamped race percentage from the lap count read when race scripts are
 * configured. Laps advance only when UpdateLapLogic receives the start/end, sector 1 and sector 2
 * messages in that order. The vehicle is frozen in Start and released by the race-start message,
 * and every frame the current spline point is stored as its reset pose.
 */
using UnityEngine;

public class LogicInfo : MonoBehaviour 
{
	private int 					lapNo = -1;
	private int						racePos = -1;
	private float   				startParam = -1;
    private float					racePosSpline = -1;
	private float					racePercentage;
	private float 					startLapTime = -1f;
	private float 					endLapTime = -1f;
	private float 					currentLapTime = -1f;
	private float 					totalRaceTime = -1f;
	private float					timeTrialTimeDiff;
	private float 					lastLapTime = -1f;
	private float 					posOnSPline = -1f;
	/// <summary>
	/// Starts far below any real position so the first Max takes the real value.
	/// </summary>
	private float					furthestPosOnSpline = -1e8f;
	private int						noLaps;
	private Config.SECTOR 			sector;
	private Config.RACE_STATE 		raceState;
	private AI_GetNearestSplinePoint 	nearestSplineComp;
	private RaceControlLogic m_raceControlLogic;
	private Vehicle					m_Vehicle;
	
	public string 					name;
	private float 					startRaceTime = -1f;
 	public string					teamName;
	
	public int						coins;
	
	// Use this for initialization
	void Start () {
		nearestSplineComp = gameObject.GetComponentInChildren<AI_GetNearestSplinePoint>();
		m_Vehicle = gameObject.GetComponent<LogicInputOutput>().VehicleObject.GetComponent<Vehicle>();
		
		if (!m_Vehicle)
		{
			Debug.LogError("Vehicle is missing");
		}
		
		// Holds the car in place until StartRaceMessageHandler clears the constraints.
		m_Vehicle.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	
	void Awake()
	{
		Reset();
	}
	
	public void OnEnable()
	{	
		Messenger<float>.AddListener(Config.START_END_PARAM_MESSAGE, StartEndParamMessageHandler);
		Messenger<float>.AddListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
	    Messenger.AddListener (Config.CONFIGURE_AI_RACE_SCRIPTS_MESSAGE, ConfigureMessageHandler);
	}
	
	public void OnDisable()
	{
		Messenger<float>.RemoveListener(Config.START_END_PARAM_MESSAGE, StartEndParamMessageHandler);
		Messenger<float>.RemoveListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
	    Messenger.RemoveListener (Config.CONFIGURE_AI_RACE_SCRIPTS_MESSAGE, ConfigureMessageHandler);
	}
	
	void OnDestroy()
	{
		nearestSplineComp = null;
		m_raceControlLogic = null;
		m_Vehicle = null;
	}
	
	void StartEndParamMessageHandler(float param)
	{
		startParam = param;
		Debug.Log ( "The start paramater is " + startParam.ToString());
	}

	void ConfigureMessageHandler()
	{
	    GameObject raceController = GameObject.FindWithTag( "RaceController" );
	    if (raceController)
	    {
	        m_raceControlLogic = raceController.GetComponent<RaceControlLogic>();
			noLaps = m_raceControlLogic.GetNoLaps();
	    }
	}
	
	public Vector2 GetWidth() {
		return nearestSplineComp.GetWidth();
	}
	
	public Vehicle GetVehicle()
	{
		return m_Vehicle;
	}
	
	void Reset()
	{
		lapNo = 0;
		// Starting in the third sector lets the first start/end crossing be accepted, which moves
		// lapNo from 0 to 1.
		sector = Config.SECTOR.THIRD_SECTOR;
		raceState = Config.RACE_STATE.RACE_START;
		
		startLapTime = -1f;
		endLapTime = -1f;
		currentLapTime = -1f;
		totalRaceTime = 0f;
		lastLapTime = -1f;
		posOnSPline = -1f;
	}
	
	void StartRaceMessageHandler(float v)
	{
		raceState = Config.RACE_STATE.RACE_LAP;
		startLapTime = Time.time;
		
		startRaceTime = Time.time;
		
		m_Vehicle.rigidbody.constraints = RigidbodyConstraints.None;
	}
	
	public int GetLapNo()
	{
		return lapNo;
	}
	
	public float GetRacePosSpline()
	{
		return racePosSpline;
	}
	
	public Config.RACE_STATE GetRaceState()
	{
		return raceState;
	}
	
	public void SetRaceState( Config.RACE_STATE s )
	{
		raceState = s;
	}
	
	public void SetRacePosition( int rPos )
	{
		racePos = rPos;
	}

	public int GetRacePosition()
	{
		return racePos;
	}
	
	public float GetSpeed()
	{
		return m_Vehicle.m_vehicle.m_ChassisState.m_speed;
	}

	public float GetCurrentLapTime()
	{
		return currentLapTime;
	}

	public float GetTotalTime()
	{
		return totalRaceTime;
	}
	
	public float GetRacePercentage()
	{
		return racePercentage;
	}
	
	public float GetPosOnSpline()
	{
		return posOnSPline;
	}

	public void SetTotalTimeAddedTime(float t)
	{
		totalRaceTime = t;
	}

	public void SetRaceEndFakeTime()
	{
		//add 50: 1 second extra to time
		float distToEnd = (1.0f - racePercentage) * nearestSplineComp.GetSplineLength();
		// With racePercentage 0.9 and a spline length of 1000, distToEnd is 100 and 2 seconds are
		// added.
		float extraTime = distToEnd / 50.0f;
		
		float newTime = extraTime + totalRaceTime;
		
		SetTotalTimeAddedTime(newTime);
	}
	
	// Update is called once per frame
	void Update () {
		
		//racePosSpline should begin at 1 as 0 = start / lap no
		
		posOnSPline = nearestSplineComp.nearestParam - startParam;
		
		// Wraps into [0, 1): with startParam 0.8 and nearestParam 0.1, -0.7 becomes 0.3. On lap 1
		// racePosSpline is then 1.3, and with 3 laps racePercentage is (1.3 - 1) / 3 = 0.1.
		if (posOnSPline < 0)
		{
			posOnSPline += 1;
		}
		
		racePosSpline = posOnSPline + lapNo;
		
		//only count furthest position
		furthestPosOnSpline = Mathf.Max(furthestPosOnSpline, racePosSpline);

		//should begin at 0.0f
		racePercentage = (racePosSpline - 1) / noLaps;
		
		//sanity check
		racePercentage = Mathf.Clamp(racePercentage, 0.0f, 1.0f); 
		
		// startLapTime stays -1 until the race starts, so the lap timer reads -1 before then.
		if (startLapTime != -1)
		{
			currentLapTime = Time.time - startLapTime;
		}
		
		// Total time advances only in RACE_LAP. A value set by SetTotalTimeAddedTime therefore
		// survives only once the state has changed; otherwise the next frame overwrites it.
		if (raceState == Config.RACE_STATE.RACE_LAP)
		{
			totalRaceTime = Time.time - startRaceTime;
		}
		
		StoreResetInfo();
	}
	
	/// <summary>
	/// This is a sector state machine: each message is ignored unless the car is in the sector
	/// before it, so skipping a checkpoint does not count a lap.
	/// </summary>
	public void UpdateLapLogic(string message)
	{
		if (message.Equals(Config.START_END_LAP_MESSAGE))
		{
			if (sector == Config.SECTOR.THIRD_SECTOR)
			{
				sector = Config.SECTOR.FIRST_SECTOR;
				lapNo++;
				
				// The first crossing starts lap 1 without recording a time, since startLapTime was
				// set at race start. Later crossings record the finished lap and restart the
				// timer.
				if (lapNo > 1)
				{
					endLapTime = Time.time;
					lastLapTime = endLapTime - startLapTime;
					startLapTime = Time.time;
				}
			}
		}
		else if (message.Equals(Config.SECTOR_1_LAP_MESSAGE))
		{
			if (sector == Config.SECTOR.FIRST_SECTOR)
			{		
				sector = Config.SECTOR.SECOND_SECTOR;
				
				Debug.Log("SECOND_SECTOR and LAP NO = " + lapNo.ToString());
			}
		}
		else if (message.Equals(Config.SECTOR_2_LAP_MESSAGE))
		{
			if (sector == Config.SECTOR.SECOND_SECTOR)
			{		
				sector = Config.SECTOR.THIRD_SECTOR;
				Debug.Log("THIRD_SECTOR and LAP NO = " + lapNo.ToString());
			}
		}
	}
	
	public int GetNearestIndexPoint()
	{
		return nearestSplineComp.GetNearestIndexPoint();
	}
	
	/// <summary>
	/// Runs every frame from Update, so the stored reset pose follows the nearest spline point,
	/// raised 3 units, and the spline orientation there.
	/// </summary>
	public void StoreResetInfo()
	{
		Vector3 position = nearestSplineComp.GetNearestPoint();
		position.y += 3; //must be above spline
		Quaternion rotation = nearestSplineComp.GetOrientationSpline();

		m_Vehicle.SetReset( rotation, position);
	}
	
	public void ResetOnTrack()
	{
		m_Vehicle.m_vehicle.m_Input.m_Reset = true;
	}
	
	public void SetTimeTrialTimeDiff( float t )
	{
		timeTrialTimeDiff = t;
	}
	
	public float GetTimeTrialDiff()
	{
		return timeTrialTimeDiff;
	}
	
	public void AddCoins()
	{
		coins += 1;
	}
}
