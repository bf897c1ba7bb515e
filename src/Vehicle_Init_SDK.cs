/*
 * Configuration consumed by VehicleSDK.Init. Wheel count comes from m_wheelInit.Length, and every
 * per-wheel array is indexed by that count, so each needs at least that many entries, whatever the
 * default of 4.
 */
using System;
using UnityEngine;

[Serializable]
public class Vehicle_Init_SDK
{
    // main wheel lists
    public int m_numWheels;
    public int m_numDiffs;
    public Wheel_Init_SDK[] m_wheelInit;
    public Suspension_Init_SDK[] m_suspensionInit;
	public Vector3[] m_suspensionPos = new Vector3[4];
    public float[] m_suspensionRake = new float[4];
    public float[] m_wheelSteerRatio = new float[4];
    public float[] m_wheelAckerman = new float[4];
    public float[] m_wheelOffset = new float[4];
	public float[] m_maxBrakeTorque = new float[4];
	public float m_yawTorqueScalar;
	public int m_collisionFilter;
	public int m_vehicleTypeEnum;
	/// <summary>
	/// Solver iterations for the rigidbody, and the number of sub-steps per fixed step.
	/// </summary>
	public int m_internalPhysicsLoop;
	public int m_SDKPhysicsLoop;

    public Gearbox_Init_SDK m_gearboxInit = new Gearbox_Init_SDK();
    public Engine_Init_SDK m_engineInit = new Engine_Init_SDK();
    public Main_Diff_Init_SDK m_differentialInit = new Main_Diff_Init_SDK();
    public Traction_Control_Init_SDK m_tractionInit = new Traction_Control_Init_SDK();
    public Steering_Init_SDK m_steeringInit = new Steering_Init_SDK();
	public FlightControl_Init_SDK m_flightControl = new FlightControl_Init_SDK();
	public Vector3 m_centreOfMassOffset = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Zero defaults make boosts and corner assist inert unless set.
	/// </summary>
	public float m_cornerBoost = 0.0f;
	public float m_accelBoost = 0.0f;
	public float m_brakeBoost = 0.0f;

}
