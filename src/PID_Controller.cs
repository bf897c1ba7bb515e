/*
 * Keeps the last 200 error samples and their timesteps in a ring buffer and turns them into a PID
 * output. Record is called once per sample. GetOutput adds 5 times the newest error, 0.1 times the
 * sum of error×timestep over the stored window, and 0.05 times the change between the two newest
 * errors divided by the newest timestep. Awake allocates the buffers, so Record needs Awake to
 * have run first.
 */
using UnityEngine;

public class PID_Controller : MonoBehaviour
{
	private int m_numSlots = 200;
	private float[] m_Error;
	private float[] m_Timestep;

	private int m_CurrentIndex;
	private int m_PreviousIndex;
	private int m_NumErrorsRecorded;
	private float m_CurrentIntegral;

	private float m_P_Coefficient = 5.0f;
	private float m_I_Coefficient = 0.1f;
	private float m_D_Coefficient = 0.05f;

	// Use this for initialization
	void Start ()
	{
	}
	
	void Awake ()
	{
		m_Error = new float[m_numSlots];
		m_Timestep = new float[m_numSlots];
		Clear ();
	}
	
	void OnDestroy()
	{
		System.Array.Clear (m_Error, 0, m_Error.Length);
		System.Array.Clear (m_Timestep, 0, m_Timestep.Length);
		m_Timestep = null;
		m_Error = null;
	}

	private void Clear()
	{
		m_CurrentIndex = -1;
		m_PreviousIndex = -1;
		m_NumErrorsRecorded = 0;
		m_CurrentIntegral = 0f;
		for(int i=0; i<m_numSlots; i++){
			m_Error[i] = 0f;
			m_Timestep[i] = 0f;
		}
	}

	public void Record( float error, float timestep )
	{
		m_PreviousIndex = m_CurrentIndex;
		// Starting from -1, the first call lands on slot 0, and after slot 199 the index wraps
		// back to 0.
		m_CurrentIndex = (++m_CurrentIndex) % m_numSlots;

		// Once all 200 slots are full, the sample about to be overwritten is taken off, so the
		// integral covers only the stored window. For example, error 2 at timestep 0.5 adds 1, and
		// when that slot is reused the 1 is subtracted.
		if (m_NumErrorsRecorded == m_numSlots)
			m_CurrentIntegral -= (m_Error [m_CurrentIndex] * m_Timestep [m_CurrentIndex]);

		m_Error[m_CurrentIndex] = error;
		m_Timestep[m_CurrentIndex] = timestep;
		m_CurrentIntegral += error * timestep;

		m_NumErrorsRecorded = Mathf.Min(m_NumErrorsRecorded + 1, m_numSlots);
	}
	
	public float GetError()
	{
		if (m_NumErrorsRecorded >= 1)
			return m_Error [m_CurrentIndex];
		
		return 0f;
	}
	
	public float GetErrorIntegral()
	{
		return m_CurrentIntegral;
	}

	public float GetErrorDerivative()
	{
		if (m_NumErrorsRecorded >= 2) {
			float deltaError = m_Error [m_CurrentIndex] - m_Error [m_PreviousIndex];
			float deltaTime = m_Timestep [m_CurrentIndex];
			// Divides by the newest timestep only. At 0.001 or below (e.g. while paused) there is
			// no rate to measure, so the derivative adds nothing.
			return deltaTime > 0.001f ? deltaError / deltaTime : 0f;
		}

		return 0f;
	}

	public float GetOutput()
	{
		float P = m_P_Coefficient * GetError();
		float I = m_I_Coefficient * GetErrorIntegral();
		float D = m_D_Coefficient * GetErrorDerivative();
		return P + I + D;
	}

	private float CalculateIntegralDirectly()
	{
		float value = 0f;
		for(int i=0; i<m_NumErrorsRecorded; i++)
		{
			value += (m_Error [i] * m_Timestep [i]);
		}
		return value;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
