/*
 * Holds the caller's pedal and steering input; ProcessInput writes the Output fields, swapping
 * pedals in reverse.
 */
using System;

[Serializable]
public class Vehicle_Input_SDK
{
    public float m_steering_Input = 0.0f;
    public float m_accel_Input = 0.0f;
    public float m_brake_Input = 0.0f;
	public float m_pitch = 0f;
	public float m_yaw = 0f;
	public float m_roll = 0f;

    public float m_brake_Output = 0.0f;
    public float m_accel_Output = 0.0f;

    public bool m_Reset = false;
}
