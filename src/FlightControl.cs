/*
 * Builds the plane-like torque and the extra downward force for a chassis from its ChassisState
 * and flight input. UpdateFlightControl zeroes m_force and m_torque, then runs the anti-roll, full
 * torque and force steps in that order. Each step starts its output from zero before summing
 * terms. Every torque term is a rate or input, times the chassis inertia about one local axis,
 * times a tuning factor, applied along that axis.
 */
using UnityEngine;

///////////////////////////////////////////////////////////
//
// Flight Control Class
// - applies force and torques as if the vehicle were a plane.
//
public class FlightControl
{
	public Vector3 m_force;
	public Vector3 m_torque;
	public float m_yawDamping;
	public float m_yawTorque;
	public float m_pitchDamping;
	public float m_pitchTorque;
	public float m_rollDamping;
	public float m_rollTorque;
	public float m_alignTorque;
	public float m_ExtraG;	

	public void Init(FlightControl_Init_SDK init)
	{
		m_yawDamping = init.m_yawDamping;
		m_yawTorque = init.m_yawTorque;
		m_pitchDamping = init.m_pitchDamping;
		m_pitchTorque = init.m_pitchTorque;
		m_rollDamping = init.m_rollDamping;
		m_rollTorque = init.m_rollTorque;
		m_alignTorque = init.m_alignTorque;
		m_ExtraG = init.m_ExtraG;
	}
	
	///////////////////////////////////////////////////////
	//
	// Calculate the anti roll torque
	public void CalculateTorqueAntiRoll(ref Vector3 torque, 
			                    ref ChassisState state, 
			                    ref Vehicle_Input_SDK gvInput)
	{
		float torq = 0f;
		torque = Vector3.zero;

		// ANti Roll damping
		torq = state.m_rollVel*state.m_inertia.z*m_rollDamping;
		torque = torque + state.m_forwardVec*torq;
        
	}

	///////////////////////////////////////////////////////
	//
	// Calculate the flight torque
	public void CalculateTorque(ref Vector3 torque, 
			                    ref ChassisState state, 
			                    ref Vehicle_Input_SDK gvInput)
	{
		float torq = 0f;
		torque = Vector3.zero;

		// Damping
		torq = state.m_rollVel*state.m_inertia.z*m_rollDamping;
		torque = torque + state.m_forwardVec*torq;
		
		// A damping term multiplies the rate about an axis by the inertia about that axis, so the
		// sign of each damping factor decides whether the rotation is opposed or fed.
		torq = state.m_pitchVel*state.m_inertia.x*m_pitchDamping;
		torque = torque + state.m_rightVec*torq;
		
		torq = state.m_yawVel*state.m_inertia.y*m_yawDamping;
		torque = torque + state.m_upVec*torq;
		
		// Fin torques
		torq = -gvInput.m_pitch*state.m_inertia.x*m_pitchTorque*0.5f;
		// Pitch input is negated and halved, e.g. input 1, inertia.x 200 and factor 3 give -300
		// along the right axis.
		torque = torque + state.m_rightVec*torq;
		
		torq = gvInput.m_yaw*state.m_inertia.y*m_yawTorque*0.65f;
		torque = torque + state.m_upVec*torq;

		torq = gvInput.m_roll*state.m_inertia.z*m_rollTorque*0.33f;
		torque = torque + state.m_forwardVec*torq;
		if(Mathf.Abs(gvInput.m_yaw) < 0.1f)
		{
			// Row 0, element y of the rotation matrix is the world x part of the local up axis, so
			// this roll term acts only with yaw input under 0.1 and grows with that tilt.
			torq = state.m_inertia.z*state.m_transform.GetRow(0).y*m_rollTorque*0.5f;
			torque = torque + state.m_forwardVec*torq;
		}
		

		// Align to velocity direction.
		float velRightDot = Vector3.Dot(state.m_rightVec,state.m_vel);
		// Sideways speed turns the nose, e.g. 2 m/s along the right axis, inertia.y 500 and factor
		// 0.1 give 100 about the up axis.
		torq = velRightDot*state.m_inertia.y*m_alignTorque;
		torque = torque + state.m_upVec*torq;
        
	}
	

	public void CalculateForce(ref Vector3 force, 
			                    ref ChassisState state, 
			                    ref Vehicle_Input_SDK gvInput)
	{
		force = Vector3.zero;
		// add a little extra G as it tends to be necessary for some reason
		force = force + new Vector3(0f,-1f,0f)*m_ExtraG*state.m_mass;
	}
	
	public void UpdateFlightControl(float deltaTime,
									ref ChassisState state,
									ref Vehicle_Input_SDK gvInput)
	{
		m_force = Vector3.zero;
		m_torque = Vector3.zero;
		
		CalculateTorqueAntiRoll(ref m_torque,ref state,ref gvInput);
		 
		CalculateTorque(ref m_torque,ref state,ref gvInput);

		CalculateForce(ref m_force,ref state,ref gvInput);
	}
}
