using UnityEngine;

/// <summary>
/// Times laps at the start/finish line; a crossing counts only once after each LAP_CHECK_MESSAGE.
/// </summary>
public class LapTimerScript : MonoBehaviour 
{
	/// <summary>
	/// Starts true so the first crossing starts the clock.
	/// </summary>
	bool m_valid = true;
	GameObject miniObject;

	float m_lastTime = 0.0f;

	private float m_currentTime = 0.0f;
	private float m_startTime;
	private bool m_startClock = false;
	private int m_lap;

	// Use this for initialization
	void Start () 
	{ 
		
		// The listener is never removed, so a destroyed timer stays subscribed.
		Messenger<int>.AddListener(Config.LAP_CHECK_MESSAGE, LapLogicHandleMessage );
	}

    public float GetCurrentLapTime()
    {
        return m_currentTime;
    }

    public float GetLastLapTime()
    {
        return m_lastTime;
    }

    // Update is called once per frame
	void Update () 
	{
		if (m_startClock)
		{

			// Measured from the lap start, so the time is not affected by frame rate.
			m_currentTime = Time.time - m_startTime;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Only do something when the othe rObject was a Rigidbody (ignore other trigger colliders etc)
		if ( other.attachedRigidbody )
		{
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Only do something when the othe rObject was a Rigidbody (ignore other trigger colliders etc)
		if ( other.attachedRigidbody )
		{
			if (m_valid)
			{

			print ("trigger exit");
			m_lap += 1;

			m_startClock = true;
			// Save the finished lap before resetting; on the first crossing this records 0.
			m_lastTime = m_currentTime;

			m_startTime = Time.time;

			// Block repeat crossings until the checkpoint fires again, so reversing over the line
			// cannot add laps.
			m_valid = false;

			m_currentTime = 0;

			}
		

		}
	}


	void LapLogicHandleMessage(int val)
	{
		m_valid = true;
	}
}
