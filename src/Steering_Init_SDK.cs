/*
 * Steering tuning values that Steering.Init copies into its same-named fields before resetting the
 * steer state.
 */
using UnityEngine;

public class Steering_Init_SDK
{
	public float m_alignForwardsPC;
	public float m_steerReductionHalfSpeed;
	public float m_maxSteerAngle;
	public float m_steerRate;
	public float m_angVelSteerEffectScalar;
	public float m_angVelSteeringScalar;
	public float m_yawAssist;
	public float m_yawScale;
}
