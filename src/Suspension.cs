using UnityEngine;

/// <summary>
/// Spring-damper strut along the mount's down axis; length grows downwards from the mount, clamped
/// to min and max.
/// </summary>
public class Suspension
{
	// Suspension State
	
	// INPUT : Implied units [time(s),length(m),mass(kg),area(m^2)]
	
	public float m_compressionDamping;	// Implied units = [force,velocity] = [mass/time,length/time] = mass*time^-2
	public float m_reboundDamping;		// Implied units [force,velocity] = [mass/time,length/time] = mass*time^-2
	public float m_springConst;			// Implied units [force,distance] = [mass/time,length] = mass*time^-2
	public float m_springRate;			// ----
	public float m_sprungMass;			// Implied units = mass
	public float m_invSprungMass;		// Implied units = 1/mass
	public float m_minLength;			// Implied units = length
	public float m_maxLength;			// Implied units = length
	public float m_range;				// Implied units = length
	public float m_preload;				// Implied units = [force] = [mass/time]
	public float m_maxForce;			// Implied units = [force] = [mass/time]
	
	// THese are local variables and not inputs
	/////////////////////////////////////////
	//m_velocity;// Implied units = length/time
	public float m_velocity;
	/////////////////////////////////////////
	//m_currLength;// Implied units = length
	public float m_currLength;
	
	/////////////////////////////////////////
	//currSpringConst;// Implied units = [force,distance] = [mass/time,length] = mass*time^-2
	public float m_currSpringConst;
	/////////////////////////////////////////
	//suspensionForce;// Implied units = [force] = [mass/time]
	public float m_suspensionForce;
	/////////////////////////////////////////
	//passedAxialForceScalar;// Implied units = [force] = [mass/time]
	public float m_passedAxialForceScalar;

	/////////////////////////////////////////
	//totalAxialForce;// Implied units = [force] = [mass/time]
	public float m_totalAxialForce;
	
	
	// suspension_UpdateSuspension_Input_SDK
	/////////////////////////////////////////
	//hubForce;// Implied units = [force] = [mass/time]
	public Vector3 m_hubForce;
	/////////////////////////////////////////
	//hubForcePos;// Implied units = length
	public Vector3 m_hubForcePos;
	
	// suspension_UpdateSuspension_Output_SDK
	/////////////////////////////////////////
	//mountForce;// Implied units = [force] = [mass/time]
	public Vector3 m_mountForce;
	/////////////////////////////////////////
	//mountForceTorque;// Implied units = [torque] = [mass/time*length]
	public Vector3 m_mountTorque;
	/////////////////////////////////////////
	//mountPos; - mountpos
	public Vector3 m_mountPos;
	/////////////////////////////////////////
	//mountVel;// Implied units = length/time
	public Vector3 m_mountVel;
	/////////////////////////////////////////
	//mounAngVel;// Implied units = rad/time
	public Vector3 m_mountAngVel;
	/////////////////////////////////////////
	//mounOrient;
	public Matrix4x4 m_mountOrient;
	/////////////////////////////////////////
	//hubPos;// Implied units =  length
	public Vector3 m_hubPos;
	/////////////////////////////////////////
	//hubVel;// Implied units = length/time
	public Vector3 m_hubVel;
	/////////////////////////////////////////
	//hubAngVel;// Implied units = rad/time
	public Vector3 m_hubAngVel;
	/////////////////////////////////////////
	//hubOrient;
	public Matrix4x4 m_hubOrient;
		
	public void Init(Suspension_Init_SDK init)
	{
		setDamping(init.m_reboundDamping,init.m_compressionDamping);
		setSpring(init.m_springConst,init.m_springRate);
		setMass(init.m_sprungMass);
		setRange(init.m_minLength,init.m_maxLength);
		setPreload(init.m_preload);

		m_maxForce = init.m_maxForce;
		setLength(init.m_currLength);
	}
	
	public void setDamping(float rebound,float compress)
	{
		m_compressionDamping = compress;
		m_reboundDamping 	 = rebound;
	}
	
	public void setSpring(float springConst,float rate)
	{
		m_springConst = springConst;
		m_springRate  = rate;
	}
	
	public void setMass(float mass)
	{
		// Have to do something to stop INF
		if(mass <= 0.000001f)
		{
			mass = 0.000001f;
			m_invSprungMass = 1000000.0f;
		}
		else
		{
			m_sprungMass = mass;
			m_invSprungMass = 1f/mass;
		}
	}
	
	public void setRange(float min,float max)
	{
		m_minLength = min;
		m_maxLength = max;
		// Range of zero makes calculateSpringConst divide by zero; max must exceed min.
		m_range     = max - min;
	}
	
	public void setPreload(float preload)
	{
		m_preload = preload;
	}
	
	public void setLength(float length)
	{
		m_currLength = length;
	}
	
	// Getters and setters : Input
	public void getHubAngVel(ref Vector3 hubAngVel)
	{
		hubAngVel = m_hubAngVel;
	}
	
	public void getHubPos(ref Vector3 hubPos)
	{
		hubPos = m_hubPos;
	}
	
	public void getHubVel(ref Vector3 hubVel)
	{
		hubVel = m_hubVel;
	}
	
	public void getHubOrient(ref Matrix4x4 hubOrient)
	{
		hubOrient = m_hubOrient;
	}
	
	
	
	
	// Setters
	public void setMountAngVel(Vector3 mountAngVel)
	{
		m_mountAngVel = mountAngVel;
	}
	
	public void setMountOrient(Matrix4x4 mountOrient)
	{
		m_mountOrient = mountOrient;
	}
	
	public void setMountPos(Vector3 mountPos)
	{
		m_mountPos = mountPos;
	}
	
	public void setMountVel(Vector3 mountVel)
	{
		m_mountVel = mountVel;
	}
	
	public void setHubForce(Vector3 hubForce)
	{
		m_hubForce = hubForce;
	}
	
	
	public void setHubForcePos(Vector3 hubForcePos)
	{
		m_hubForcePos = hubForcePos;
	}
	
	
	// Getters and setters : Output
	public void getMountForce(ref Vector3 mountForce)
	{
		mountForce = m_mountForce;
	}
	
	public void getMountTorque(ref Vector3 mountTorque)
	{
		mountTorque = m_mountTorque;
	}
	
	
	//Actions
	public void calculateSpringConst()
	{
		// Calculate current spring constant
		float lengthFactor =  (m_currLength - m_minLength)/m_range;
		
		m_currSpringConst = (lengthFactor + m_springRate*(1f - lengthFactor))*m_springConst;
	}
	
	//////////////////////////////////////////////////
	//
	// calculateWheelHubState
	// Determine the wheel hub position, velocity and angVelocity
	//
	// This function sets the hubs position, velocity and angVelocity based on the mount state
	public void calculateWheelHubState()
	{
		/* Calculates: wheelPos, wheelVel and wheelAngVel from mount station and load states*/
		Vector3 rotationVel;
		rotationVel = new Vector3(0f,0f,0f);
		Vector3 offset;
		offset = new Vector3(0f,0f,0f);
		Vector3 mountDown;

		mountDown = m_mountOrient.GetColumn(1)*-1f;

        // eqn (5)
        // `mountDown` is the downwards direction of the mount
        // vecUnit*vecMag = vecVal

        // the hubs position is offset from the suspension mounts position in the 'downwards' direction
        // of the mounts. it is offset by the current suspension length
		offset = mountDown*m_currLength;
		m_hubPos = m_mountPos + offset;

		// Positive m_velocity means the strut is extending downwards.
		m_hubVel = mountDown*m_velocity;
		
        // velocity at the extension of the suspension length is incremented by the cross product of
        // the mounts angular velocity with the current suspension length along the mounts downwards direction
		rotationVel = Vector3.Cross(m_mountAngVel,offset);
		
		// add the velocity cause by the angular velocity of hte mounts
		m_hubVel += rotationVel;
        // add the velocity of the mount to the velocity of the hub
		m_hubVel += m_mountVel;

		// angVel of the hub
		m_hubAngVel = m_mountAngVel;
		
		// hub orientation
		m_hubOrient = m_mountOrient;
	}
	
	
	///////////////////////////////////////////////////////
	//
	// calculateMountForceAndTorque
	//
	// This function places the spring force in the mounting station force
	public void calculateMountForceAndTorque()
	{
        // Eqn (4) :
        // damping = [(Vertical_Damping_Coefficient) * (Velocity_Of_The_Suspension_Along_It_s_Point_Of_Contact)]
        // spring = [k(x(t) - l) + fPreload], where l is a defined constant
        //              k = [k_min + k_slope((x(t) - l)/d)]
        //                  d = [x_max - x_min]
        // suspensionForce = spring + damping

        float springForce;
        float damping;
        Vector3 suspensionDir;
        // the suspension direction is the downwards axis of the mount
        suspensionDir = m_mountOrient.GetColumn(1)*-1f;
        
        // determines the current spring constant from the suspension length
        calculateSpringConst();
        
        // eqn (4)
        // m_maxLength is the value for 'l' in eqn (4)
        springForce = ((m_maxLength - m_currLength)*m_currSpringConst);
        
        // add on the preload
        // `springForce` is referred to as the linear spring in eqn (4)
        springForce += m_preload;
        
        // found the damping
        // suspension velocity is always in the downwards direction of the suspension 
        if(m_velocity > 0)
        {
        	damping = -m_velocity*m_reboundDamping;
        }
        else
        {
        	damping = -m_velocity*m_compressionDamping;
        }
        
        // the suspension force is the linear (+preload) & spring functions
        m_suspensionForce = springForce + damping;
        
        // finds the total force downwards of the suspension
        m_totalAxialForce = m_suspensionForce;
        
        // add the hub force component along the suspension
        m_totalAxialForce += Vector3.Dot(m_hubForce,suspensionDir);
        
        // At the compressed stop an outward hub push larger than the spring goes straight to the
        // mount and the strut stops accelerating.
        if (m_currLength <= m_minLength)
        {
        	
        	if (Vector3.Dot(m_hubForce,suspensionDir) < -m_suspensionForce)
			{
				m_passedAxialForceScalar = Vector3.Dot(m_hubForce,suspensionDir);
				m_totalAxialForce = 0f;
			}
			else
			{
				m_passedAxialForceScalar = -m_suspensionForce;
			}
        }
        else if (m_currLength >= m_maxLength)
        {
        	if (Vector3.Dot(m_hubForce,suspensionDir) < -m_suspensionForce)
			{
				m_passedAxialForceScalar = -m_suspensionForce;
			}
			else
			{
				m_passedAxialForceScalar = Vector3.Dot(m_hubForce,suspensionDir);
				m_totalAxialForce = 0f;
			}
        }
        else
        {
        	m_passedAxialForceScalar = -m_suspensionForce;
        } 
        // Force through the mount is capped at plus or minus m_maxForce.
        if(m_passedAxialForceScalar > m_maxForce)
		{
			m_passedAxialForceScalar = m_maxForce;
		}
		else if(m_passedAxialForceScalar < -m_maxForce)
		{
			m_passedAxialForceScalar = -m_maxForce;
		}
        
        
        // the hub force component along the suspension is replaced by the
        // force passed through the suspension, the tangential part is kept.
        m_mountForce = m_hubForce - suspensionDir*Vector3.Dot(m_hubForce,suspensionDir);
        m_mountForce += m_passedAxialForceScalar*suspensionDir;
		
		// The distance from the centre of mass vector pointing to the point the force is applied
		Vector3 armVector = m_mountPos + m_hubForcePos*-1f;
		m_mountTorque = Vector3.Cross(m_hubForce,armVector);
	}

	////////////////////////////////////////////////////////////
	//
    // Update - Updates the suspension for each mechanical time step
	//
	//
	public void update(float dt)
	{
		float acceleration;

		// Acceleration as a function of ftotal (N) / m (Kg) : N = Kgms^-2 
		//
		acceleration = m_totalAxialForce*m_invSprungMass;
		m_velocity += acceleration*dt;
		m_currLength += m_velocity*dt;
		
		if(m_currLength < m_minLength)
		{
			m_currLength = m_minLength;
			m_velocity = 0f;
		}
		
		if(m_currLength > m_maxLength)
		{
			m_currLength = m_maxLength;
			m_velocity = 0f;
		}
	}
}
