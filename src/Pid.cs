using UnityEngine;

public class Pid
{
	private int m_numSlots = 5;
	private float[] m_Error;
	private float[] m_Timestep;
	
	private int m_CurrentIndex;
	private int m_PreviousIndex;
	private int m_NumErrorsRecorded;
	private float m_CurrentIntegral;
	
	public float m_P_Coefficient = 2.0f;
	public float m_I_Coefficient;
	public float m_D_Coefficient;
	
	public void Init()
	{
		m_Error = new float[m_numSlots];
		m_Timestep = new float[m_numSlots];
		Clear ();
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
		m_CurrentIndex = (++m_CurrentIndex) % m_numSlots;
		
		if (m_NumErrorsRecorded == m_numSlots)
			m_CurrentIntegral -= (m_Error [m_CurrentIndex] * m_Timestep [m_CurrentIndex]);
		
		m_Error[m_CurrentIndex] = error;
		m_Timestep[m_CurrentIndex] = timestep;
		m_CurrentIntegral += error * timestep;
		
		// Counts up to 5 and stays there, which tells Record when the oldest sample must leave the
		// running integral.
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
		// Two samples are needed so m_PreviousIndex is no longer -1. After a wrap, previous 4 and
		// current 0 are still the two newest samples.
		if (m_NumErrorsRecorded >= 2) {
			float deltaError = m_Error [m_CurrentIndex] - m_Error [m_PreviousIndex];
			float deltaTime = m_Timestep [m_CurrentIndex];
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
}
