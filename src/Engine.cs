// Angular acceleration times moment of inertia gives TORQUE.
using UnityEngine;

public class Engine
{

	/// <summary>
	/// m_maxTorque scales the dimensionless curve fractions.
	/// </summary>
	public float m_maxTorque;			// Maximum generated torque (NewtonMeter)
	public float m_tickover;			// Tick over speed of the engine (RPM)
	public float m_momentInertia;		// The rotational resistance of the engine (its like the mass of an object(Kg/m²))
	public float m_engBraking;			// Engine braking coefficient

	public AngVelTorque_SDK[] m_torqueCurvePoint;
	
	public float m_throttle;			// throttle input passed to the engine
	
	public float m_angVel;				// Speed of the engine rotation in rotations per second (it is used multipe timess so it is kind of a state variable)
	
	public Rotatable m_rotatable;

	public void Init(Engine_Init_SDK init)
	{
		m_torqueCurvePoint = init.m_torqueCurvePoint;
		m_maxTorque = init.m_maxTorque;
		m_tickover = init.m_tickover;
		m_momentInertia = init.m_momentInertia;
		m_engBraking = init.m_engBraking;
		
	}

	/////////////////////////////////////////////////
	//
	// updateEngine - updates the engine using current throttle setting and state
	public void updateEngine(float minAngVel)
	{
		m_angVel = m_rotatable.getAngVel();
		
		m_angVel = Mathf.Max(minAngVel,m_angVel);
		
		// engine torque value
		float torqueCurveTorque = calcMaxTorque(m_angVel);
		
		float inertia = m_rotatable.getMomInertia();
		float downTorque = m_rotatable.getUpTorque();
		
		float driveTorque;
		
		// Apply the torque
		if(m_throttle > 0.0f)
		{
			driveTorque = torqueCurveTorque * m_throttle;
		}
		else if(m_angVel > m_tickover)
		{
			driveTorque = -1f * m_engBraking * m_angVel;
		}
		else
		{
			driveTorque = 0f;
		}
		
		// Shares torque between engine inertia and driven inertia, e.g. equal inertias halve it;
		// driven inertia of zero gives zero torque.
		driveTorque = driveTorque/(1f + m_momentInertia/inertia);
		// Passes down only the change from that sharing, the scaled up torque minus the original.
		downTorque = (downTorque/(1f + m_momentInertia/inertia)) - downTorque;
		
		m_rotatable.setDriveTorque(driveTorque);
		m_rotatable.setDownTorque(downTorque);
		
	}

	/////////////////////////////////////////////
	//
	// setThrottle - sets the throttle input
	public void setThrottle(float throttle)
	{
		m_throttle = throttle;
	}
	
	// This is the function to calculate torque
	/////////////////////////////////////////////
	//
	// calcMaxTorque - calculates the maximum torque for a particular rpm.
	public float calcMaxTorque(float angVel)
	{
		m_angVel = angVel;
		
		if(m_angVel < m_tickover)
		{
			m_angVel = m_tickover;
			angVel = m_tickover;
		}
		
		// This part of the function works out the torque with linear interpolation along the engine torque curve.
		
		int index;
		bool foundTorque;
		// Indexes points 0 to 3 directly, so the curve array needs at least four entries.
		int torqueIndex = 0;		// at the moment assumes exactly four points.
		
		if(angVel < m_torqueCurvePoint[0].m_angVel)
		{
			return (m_torqueCurvePoint[0].m_torque * m_maxTorque);
		}
		
		// Above the last point torque drops to zero, acting as a rev limit.
		if(angVel > m_torqueCurvePoint[3].m_angVel)
		{
			return 0f;		// Car motor too much!!!! Igine blows
		}
		
		index = 1;
		foundTorque = false;
		
		// Go through each of the points until we find two points that are to the left and right of our linear interpolation
		while((!foundTorque) && (index < 4)) 
		{
			if(angVel < m_torqueCurvePoint[index].m_angVel)
			{
				// found two points condition
				foundTorque = true;
				torqueIndex = index;
			}
			
			index++;
		}

		if(foundTorque)
		{
			// Example: points (100, 0.5) and (200, 1.0) at 150 give factor 0.5 and fraction 0.75
			// of max torque.
			float deltaAngVel = (m_torqueCurvePoint[torqueIndex].m_angVel - m_torqueCurvePoint[torqueIndex-1].m_angVel);
			
			float linearFactor = (angVel - m_torqueCurvePoint[torqueIndex-1].m_angVel)/deltaAngVel;
			
			// linear interpolate
			float interpolatedTorqueCurve = (
				(m_torqueCurvePoint[torqueIndex-1].m_torque*(1f-linearFactor)) + 
					m_torqueCurvePoint[torqueIndex].m_torque*linearFactor);

			return(interpolatedTorqueCurve*m_maxTorque);
		}
		
		// Reached only when angVel equals the last point exactly.
		return(0f);
		
	}
	
	public float getTickover()
	{
		return m_tickover;
	}
}
