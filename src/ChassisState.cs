using UnityEngine;

public class ChassisState
{
	public float m_mass;			// chassis rigid body mass
	public Vector3 m_vel;			// velocity
	public Vector3 m_pos;			// position
	public Vector3 m_angVel;		// angular velocity;
	public Vector3 m_inertia;		// principal inertia of rigid body
	public Vector3 m_CMOffset;		// centre of mass offset for rigid body
	public Vector3 m_CMOffsetCached;// centre of mass offset applied to the rigid body.
	public Matrix4x4 m_transform;	// transformation matrix for rigid body.
	public Vector3 m_forwardVec;	// forward local z axis for rigid body.
	public Vector3 m_rightVec;		// right local -x axis for rigid body.
	public Vector3 m_upVec;			// up local y axis for rigid body.
	public float m_yawVel;			// angular velocity about local up axis.
	public float m_pitchVel;		// angular velocity about local right axis.
	public float m_rollVel;			// angular velocity about local forward axis.
	public Vector3 m_velDir;		// normalised velocity direction.
	public float m_speed;			// speed in m/s
	public Vector3 m_lastForce;		// last force applied to rigid body.
	public float m_radius;          // radius of the chassis
	public float m_rightVelDot;
	public Vector4 m_extents;		// half extends of colliders

	/// <summary>
	/// Mass starts at 1 so anything dividing by it before setDynamics runs stays finite.
	/// </summary>
	public ChassisState()
	{
		m_mass = 1.0f;
		m_speed = 0f;
		m_vel = Vector3.zero;
		m_angVel = Vector3.zero;
		m_inertia = Vector3.zero;
		m_CMOffset = Vector3.zero;
		// Default centre of mass pushed below and slightly forward of the origin; setDynamics
		// writes it onto the rigid body every call.
		m_CMOffsetCached = new Vector3(0.0f,-0.68f,0.05f);
		m_forwardVec = Vector3.zero;
		m_rightVec = Vector3.zero;
		m_upVec = Vector3.zero;
		m_yawVel = 0f;
		m_pitchVel = 0f;
		m_rollVel = 0f;
		m_velDir = Vector3.zero;
        m_rightVelDot = 0f;
  	}
	
	/// <summary>
	/// Refreshes the whole snapshot from the rigid body; call once per physics step before
	/// steering, flight control or yaw assist read it.
	/// </summary>
	public void setDynamics(Rigidbody rigidbody)
	{
		setConsts(rigidbody);
		
		// Change the centre of mass on the rigid body.
		rigidbody.centerOfMass = m_CMOffsetCached;
		
		//recalculate the transformation matrix.
		m_transform.SetTRS(Vector3.zero,rigidbody.transform.rotation,new Vector3(1f,1f,1f));
		
		// Set variables based on current state of the chassis.
		m_vel = rigidbody.velocity;
		m_speed = m_vel.magnitude;
		m_pos = rigidbody.transform.position;
		
		m_angVel = rigidbody.angularVelocity;

		
        // FInd local axes.
		m_forwardVec = m_transform.GetColumn(2);
		// Right is the negated local x column, so pitch velocity and right-velocity dots carry the
		// opposite sign to Unity's +x.
		m_rightVec = -m_transform.GetColumn(0);
		m_upVec = m_transform.GetColumn(1);
		// Find velocities about local axes.
		m_yawVel = Vector3.Dot(m_upVec,m_angVel);     // Yaw is about local up axis.
		m_pitchVel = Vector3.Dot(m_rightVec,m_angVel);// Pitch is about local right axis.
		m_rollVel = Vector3.Dot(m_forwardVec,m_angVel);// Roll is about local forward axis.
		
		// Calculate normalised velocity direction.
		if(m_speed > 0.0f)
		{
			m_velDir = m_vel/m_speed;
		}
		else
		{
			m_velDir = Vector3.zero;
		}
		
		// calculate the component of velocity along the right vector
        m_rightVelDot = Vector3.Dot(m_velDir, m_rightVec);
		// The per-step force accumulator is cleared here, so forces must be added after this call.
		m_lastForce = Vector3.zero;
	    m_CMOffset = m_CMOffsetCached;
  	}
	
	// save the future-constant values
	public void setConsts(Rigidbody rigidbody)
	{
		// Inertia tensor is principal and in local axes: x pitch, y yaw, z roll, as FlightControl
		// reads it.
		m_mass = rigidbody.mass;
		m_inertia = rigidbody.inertiaTensor;
	}
}
