/*
 * One engine torque curve point: angular velocity and a torque factor.
 */
using UnityEngine;

public class AngVelTorque_SDK
{

	public float m_angVel;
	public float m_torque;
}
