using UnityEngine;

/// <summary>
/// Init data for Engine; m_rotatable is not copied by Engine.Init and must be assigned separately.
/// </summary>
public class Engine_Init_SDK
{

	public float m_maxTorque;			// Maximum generated torque (NewtonMeter)
	public float m_tickover;			// Tick over speed of the engine (RPM)
	public float m_momentInertia;		// The rotational resistance of the engine (its like the mass of an object(Kg/m²))
	public float m_engBraking;			// Engine braking coefficient
	public AngVelTorque_SDK[] m_torqueCurvePoint;
	public Rotatable m_rotatable;
}
