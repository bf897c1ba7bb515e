/*
 * Stores six control values: steering, accel, brake, pitch, yaw and roll. Each setter overwrites
 * its value without clamping, and each getter returns the last value set, or zero before any set.
 */
using UnityEngine;

public class AI_Input : MonoBehaviour {

	private float m_steering_Input;
	private float m_accel_Input;
	private float m_brake_Input;
	private float m_pitch;
	private float m_yaw;
	private float m_roll;

	public void SetPitch(float val)
	{
		m_pitch = val;
	}

	public float GetPitch()
	{
		return m_pitch;
	}

	public void SetYaw(float val)
	{
		m_yaw = val;
	}

	public float GetYaw()
	{
		return m_yaw;
	}

	public void SetRoll(float val)
	{
		m_roll = val;
	}

	public float GetRoll()
	{
		return m_roll;
	}
	
	public void SetBrake(float val)
	{
		m_brake_Input = val;
	}
	
	public float GetBrake()
	{
		return m_brake_Input;
	}
	
	public void SetAccel(float val)
	{
		m_accel_Input = val;
	}
	
	public float GetAccel()
	{
		return m_accel_Input;
	}
	
	public void SetSteering(float val)
	{
		m_steering_Input = val;
	}
	
	public float GetSteering()
	{
		return m_steering_Input;
	}
	
}
