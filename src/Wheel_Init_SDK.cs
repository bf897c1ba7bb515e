/*
 * Carries the wheel tuning values that Wheel.Init copies into a wheel; its vehicle speed, axis,
 * up, hub position and hub velocity fields are not read by Init.
 */
using UnityEngine;

public class Wheel_Init_SDK {
	//-----------------------------------
	// Variables
	// -----------------------------------
	public float m_damping;
	public float m_springConst;
	public float m_mass;
	public float m_momentInertia;
	
	public float m_radius;
	public float m_maxSpringForce;
	public float m_maxGripSpringForce;
	
	public float m_frictionCoef;
	public float m_steerRatio;
	public float m_Ackerman;
	public float m_vehicleSpeed;
	
	
	public Vector3 m_axis = new Vector3();
	public Vector3 m_up = new Vector3();
	public Vector3 m_hubPos = new Vector3();
	public Vector3 m_hubVel = new Vector3();
}
