/*
 * Tuning values that FlightControl.Init copies into FlightControl's matching fields.
 */
using UnityEngine;

public class FlightControl_Init_SDK
{
	public float m_yawDamping;
	public float m_yawTorque;
	public float m_pitchDamping;
	public float m_pitchTorque;
	public float m_rollDamping;
	public float m_rollTorque;
	public float m_alignTorque;
	public float m_ExtraG;
}
