using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sets m_DirectTargetSpeed every frame to keep this car near the player's scripted gap; -1 means
/// no override.
/// </summary>
public class AI_RaceScript: MonoBehaviour 
{
	AI_GetNearestSplinePoint 	m_aiSpline;
	RaceControlLogic 	   		m_raceControlLogic;
	LogicInfo					m_LogicInfo;
	Vehicle						m_Vehicle;
	AI_Steering 				m_steering;
	LogicInfo					m_PlayerLogicInfo;
	
	List<RaceScriptSegment>		raceSegments;
	
	GameObject				    playerObject = null;
	
	string scriptFileName;
	string scriptText;
	IDictionary scriptData;
	IList segmentEntries;
 	
	void Awake()
	{
		// -1 before the first Update, so reading before then gives no override.
		m_DirectTargetSpeed = -1;		
	}

	void OnDestroy()
	{
		m_aiSpline = null;
		m_raceControlLogic = null;
		m_LogicInfo = null;
		m_Vehicle = null;
		m_steering = null;
		m_PlayerLogicInfo = null;
		
		if (raceSegments != null)
		{
			raceSegments.Clear();
		}
		raceSegments = null;
		playerObject = null;
		
		if (scriptData != null)
		{
			scriptData.Clear();
		}
		scriptData = null;
		if (segmentEntries != null)
		{
			segmentEntries.Clear();
		}
		segmentEntries = null;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Start expects this object to have a parent that holds these components.
		m_aiSpline = gameObject.transform.parent.GetComponentInChildren<AI_GetNearestSplinePoint>();
		m_LogicInfo = gameObject.transform.parent.GetComponentInChildren<LogicInfo>();
		m_Vehicle = gameObject.transform.parent.GetComponent<LogicInputOutput>().VehicleObject.GetComponent<Vehicle>();
		m_steering = gameObject.transform.parent.GetComponentInChildren<AI_Steering>();
	}
	
	public void OnEnable()
	{	
	    Messenger.AddListener (Config.CONFIGURE_AI_RACE_SCRIPTS_MESSAGE, ConfigureMessageHandler);
	}
	
	public void OnDisable()
	{
	    Messenger.RemoveListener (Config.CONFIGURE_AI_RACE_SCRIPTS_MESSAGE, ConfigureMessageHandler);
	}	
	
	public void SetFileName( string filename )
	{
		scriptFileName = filename;
	}
	
	private void LoadSegments()
	{
		// SetFileName must be called before the configure message; the name is a Resources path
		// without extension.
		TextAsset asset = (TextAsset)Resources.Load(scriptFileName, typeof(TextAsset));
		
		if (asset)
		{
			raceSegments = new List<RaceScriptSegment>();
			
			scriptText = asset.text.ToString();

			scriptData = (IDictionary)MiniJSON.Json.Deserialize(scriptText);
			// MiniJSON returns whole numbers as long and others as double, so Distance and Enabled
			// must be written without a decimal point and the other three fields with one, e.g.
			// 1.0 not 1; otherwise the casts throw.
			segmentEntries = (IList)scriptData["RaceScript"];

			foreach(IDictionary track in segmentEntries)
			{
				double _maxTrackSpeed = (double)track["MaxTrackSpeed"];
				double _minTrackSpeed = (double)track["MinTrackSpeed"];
				long _distance = (long)track["Distance"];
				long _enabled = (long)track["Enabled"];
				double _disableAfter = (double)track["DisableAfter"];
								
				RaceScriptSegment segment;
				
				segment = new RaceScriptSegment();
				
				segment.maxTrackSpeed = (float)_maxTrackSpeed;
				segment.minTrackSpeed = (float)_minTrackSpeed;
				segment.distance = _distance;
				
				// Any nonzero Enabled counts as enabled.
				if (_enabled == 0)
				{
					segment.enabled = false;
				}
				else
				{
					segment.enabled = true;
				}
				
				segment.disableDistance = (float)_disableAfter;
				
				raceSegments.Add(segment);
			}
		}		
		else
		{
			Debug.Log("Could not find text file " + scriptFileName.ToString());
		}
	}
	
	void ConfigureMessageHandler()
	{
	    GameObject raceController = GameObject.FindWithTag( "RaceController" );
	    if (raceController)
	    {
	        m_raceControlLogic = raceController.GetComponent<RaceControlLogic>();
			// Every configure message reloads the file and replaces the previous list.
			LoadSegments();
	    }
		
		if (m_raceControlLogic)
		{
        	m_raceControlLogic.GetPlayer(ref playerObject);
			if (playerObject)
			{
				m_PlayerLogicInfo = playerObject.GetComponentInChildren<LogicInfo>();
				
				//do not check yourself if you are the player
				if (playerObject.Equals(gameObject.transform.parent.gameObject))
				{
					// When this car is the player, clearing playerObject sends Update to the
					// fallback branches.
					playerObject = null;
				}
			}
		}
	}
	
	private float m_DirectTargetSpeed;
	public float GetOverrideAccel()
	{
		return m_DirectTargetSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_raceControlLogic && playerObject && raceSegments != null && (raceSegments.Count > 0))
		{
			//doing it in terms of % of the track
			//if distance is greater than player send car 50m which = 2 seconds slower to the player 50 being a complex
			//if distance less than player send car 50m which = 2 seconds faster to the player
			float difference = DistanceInfrontBehindF(m_LogicInfo.GetRacePosSpline(), m_PlayerLogicInfo.GetRacePosSpline());
			// difference is a fraction of a lap, positive when this car is ahead; times the line
			// length it becomes indices, e.g. 0.02 * 1000 = 20.
			float distance = difference * m_aiSpline.GetSplineLength();
			
			int noSegments = raceSegments.Count;
			
			//race percentage spline won't wrap if over 1 lap if more than that would break anyway
			float racePercentage = m_LogicInfo.GetRacePercentage();
			
			//how far around track in segment order
			int currentSegment = (int)(racePercentage * noSegments);
			
			//can be 30 - 1 as quantum will then go over the last segment and stuff will not be initialised
			currentSegment = Mathf.Clamp(currentSegment, 0, noSegments - 1);

			// With 30 segments, racePercentage 0.5 picks segment 15; 1.0 would give 30 and is
			// clamped to 29.
			RaceScriptSegment segment = raceSegments.ElementAt(currentSegment);

			//if player is ahead current segment's distance then want to
			//override player speed given and slow them down and vice-versa
			//this value will be passed back in update to vehicle logic
			
			//player speeed
			float player_speed = m_PlayerLogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_speed;
			float ai_speed = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_speed;
			// Speed cap for this frame: the line's speed value times the segment's maximum.
			float speedCap = m_aiSpline.GetCustomSpeed() * segment.maxTrackSpeed;
			
			float speedPercentage = ai_speed / speedCap * 100;
			
			//push them closer to player/segment distance if outside of segment distance + 0-? meters
			if (distance < segment.distance)
			{
				//how much faster
				float gapError = Mathf.Abs(segment.distance - distance);
				// A gap of 1 to 40 maps to 0 to 1, so the override is player speed plus 1 to 5
				// when closer than the segment distance, minus 1 to 5 otherwise; e.g. gap 20.5
				// gives 0.5 and an offset of 3.
				float gapWeight = FuzzyRightShoulder(gapError, 1, 40);
				
				float speedOffset = 1 + (gapWeight * 4);
				
				float newSpeed = player_speed + speedOffset;
				// Result is kept within [0, speedCap].
				newSpeed = Mathf.Min(speedCap, newSpeed);
				newSpeed = Mathf.Max(0, newSpeed);
				
				m_DirectTargetSpeed = newSpeed;
				m_Vehicle.m_useAccelBoost = true;
				m_Vehicle.m_useBrakeBoost = false;
			}
			else
			{
				//how much slower
				float gapError = Mathf.Abs(distance - segment.distance);
				float gapWeight = FuzzyRightShoulder(gapError, 1, 40);
				
				float speedOffset = 1 + (gapWeight * 4);
			
				float newSpeed = player_speed - speedOffset;
				newSpeed = Mathf.Min(speedCap, newSpeed);
				newSpeed = Mathf.Max(0, newSpeed);
				
				m_DirectTargetSpeed = newSpeed;
				m_Vehicle.m_useAccelBoost = false;
				m_Vehicle.m_useBrakeBoost = false;
			}
			
			// Above 0.15 steering the boosts are off; above 0.2 the override is dropped entirely.
			float steeringAngle = m_steering.GetSteeringAngle();
			//if cornering turn off extra speed
			if (Mathf.Abs(steeringAngle) > 0.15f)
			{
				m_Vehicle.m_useAccelBoost = false;
				m_Vehicle.m_useBrakeBoost = false;
			}
				
			//if moving under 10mph stop all this logic
			if (player_speed < 10 || ai_speed < 10 || (speedPercentage < segment.minTrackSpeed * 100) || (Mathf.Abs(steeringAngle) > 0.2f))
			{
				// -1 hands speed control back to the vehicle logic.
				m_DirectTargetSpeed = -1;
			}
			
			// Race end takes precedence over the gap logic: 60% of the line's speed value.
			if (m_LogicInfo.GetRaceState() == Config.RACE_STATE.RACE_END)
			{
				m_DirectTargetSpeed = m_aiSpline.GetCustomSpeed() * 0.6f; 
			}
		}
		else if (m_LogicInfo.GetRaceState() == Config.RACE_STATE.RACE_END)
		{
			m_DirectTargetSpeed = m_aiSpline.GetCustomSpeed() * 0.6f; 
		}
		else
		{
			// With no player to compare against, the car just follows the line's speed value.
			m_DirectTargetSpeed = m_aiSpline.GetCustomSpeed(); 
		}
	}	
	
	//if testSample infront of sample then returns positive
	//else behind therefore returns negative
	float DistanceInfrontBehindF(float testSample, float sample)
	{
		//e.g
		//testSample = 0.99;
		//sample = 0.1;
		//result should be -0.11
		
		// Folds the difference of two lap positions into [-0.5, 0.5], the shorter way round; the
		// two steps in each direction cover differences up to 2.5 laps.
		float difference = testSample - sample;

		//difference can be expected to be between -1 and 1
		//update the loop infront_behind to handle this
		float maxValue = 1;
		float mediumValue = maxValue * 0.5f;
		
		//if its a larger positive value then the wrapped version is also correct
		//as they value can be wrapped back around to a -value
		//e.g difference = 0.9 also means difference = -0.1
		if (difference > mediumValue)
		{
			// An input of exactly 0.5 or -0.5 is returned unchanged.
			difference -= maxValue;
			if (difference > mediumValue)
			{
				difference -= maxValue;			
			}
		}
		
		//if its a larger negative value then it is better to use the
		//positive wrapped version e.g = difference = -0.9 should become
		//difference = 0.9 why 0.9 is the better value
		if (difference < -mediumValue)
		{
			difference += maxValue;
			if (difference < -mediumValue)
			{
				difference += maxValue;
			}
		}
		
		return difference;
	}	
	
	float FuzzyRightShoulder(float value, float x0, float x1)
	{
		float membership;
		float slope;
		if (value <= x0)
		{
			membership = 0f;
		}
		else if (value >= x1)
		{
			membership = 1f;
		}
		else
		{
			slope = x1 - x0;
			// Same as (value - x0) / (x1 - x0); e.g. value 20.5 with (1, 40) gives 19.5 / 39 =
			// 0.5. x1 must exceed x0.
			membership = value / slope - x0 / slope;
		}
		return membership;
	}
	
}
