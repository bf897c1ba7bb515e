using UnityEngine;

/// <summary>
/// A node of the drivetrain: drive and down torque flow down towards the wheels, angular velocity,
/// inertia and up torque flow back up.
/// </summary>
public abstract class Rotatable
{
	public float m_angVel;		// angular velocity of rotatable.

	public abstract float getAngVel();
	public abstract float getUpTorque();

	public abstract void setDriveTorque(float torque);
	public abstract void setDownTorque(float torque);
	public abstract float getMomInertia();

	public Rotatable()
	{
		m_angVel = 0f;
	}
}

public class RotatableDiffLink
{
	public Rotatable m_rotatable;
	public float m_outTorque;				// Torque to axis to drive this rotatable.
	public float m_angVel;					// The angular velocity of the rotatable
	public float m_torqueRadius;			// radius ratio of differential wheel to go to a particular rotatable.
}

public class Differential : Rotatable
{
	/// <summary>
	/// Fixed capacity of four; Init with m_numRotatables above 4 throws.
	/// </summary>
	public RotatableDiffLink[] m_rotatableLink = new RotatableDiffLink[4];
	private float m_lsdLevel;			// how limited slip the diff is. (if zero is an open diff)
	private float m_inTorque;			// the toruq provided by input axis.
	private int m_numRotatables;		// number of rotatables linked to this differential
	private float m_avgAngVel;			// the ANgVel resulting from the average of torque radius multiplied by angVel from rotatables

	/// <summary>
	/// m_rotatable on each link is not set here; it must be assigned before any getter runs.
	/// </summary>
	public void Init(Differential_Init_SDK init)
	{
		m_lsdLevel = init.m_lsdLevel;
		m_inTorque = 0f;
		m_avgAngVel = 0f;
		m_numRotatables = init.m_numRotatables;
		
		for(int i=0;i<m_numRotatables;i++)
		{
			m_rotatableLink[i] = new RotatableDiffLink();
			m_rotatableLink[i].m_torqueRadius = init.m_rotatableInit[i].m_torqueRadius;
			m_rotatableLink[i].m_angVel = 0f;
			m_rotatableLink[i].m_outTorque = 0f;
		}
	}
	
	// Differential class implementations of the interface.
	
	///////////////////////////////////////////////
	//
	// getAngVel - get the resulting angular velocity on the input axis
	public override float getAngVel()
	{
		int i;
		float angVelMag = 0f;
		float result = 0f;
		float totalTorqueRadius = 0f;
		
		
		for(i=0;i<m_numRotatables;i++)
		{
			totalTorqueRadius += m_rotatableLink[i].m_torqueRadius;
		}
		
		for(i=0;i<m_numRotatables;i++)
		{
			angVelMag += m_rotatableLink[i].m_torqueRadius * m_rotatableLink[i].m_rotatable.getAngVel();
		}
		
		result = angVelMag/totalTorqueRadius;
		
		return result;
	}

	/////////////////////////////////////////////
	//
	// getUpTorque - get torque back upto input axis at the next mechanical dt. (this is summing the clutch)
	public override float getUpTorque()
	{
		int i;
		float torque;
		torque = 0f;
		for(i=0;i<m_numRotatables;i++)
		{
			torque += m_rotatableLink[i].m_rotatable.getUpTorque();
		}
		return torque;
	}
	
	/////////////////////////////////////////////
	//
	// setDriveTorque - set the torque comming downto the differential
	public override void setDriveTorque(float torque)
	{
		int i;
		float avgAngVel = getAngVel();
		float lsdOutput;
		
		float totalTorqueRadius = 0f;
		
		for(i=0;i<m_numRotatables;i++)
		{
			totalTorqueRadius += m_rotatableLink[i].m_torqueRadius;
		}
		
		for(i=0;i<m_numRotatables;i++)
		{
			lsdOutput = m_lsdLevel * (avgAngVel - m_rotatableLink[i].m_rotatable.getAngVel());
			m_rotatableLink[i].m_rotatable.setDriveTorque(((torque+lsdOutput)*m_rotatableLink[i].m_torqueRadius/totalTorqueRadius));
		}
	}
	
	/////////////////////////////////////////////
	//
	// setDownTorque - set the torque comming downto the differential 
	// note this doesn't apply any LSD stuff.
	public override void setDownTorque(float torque)
	{
		int i;
		float totalTorqueRadius = 0f;
		
		for(i=0;i<m_numRotatables;i++)
		{
			totalTorqueRadius += m_rotatableLink[i].m_torqueRadius;
		}
		
		for(i=0;i<m_numRotatables;i++)
		{
			m_rotatableLink[i].m_rotatable.setDownTorque((torque*m_rotatableLink[i].m_torqueRadius/totalTorqueRadius));
		}
	}
	
	/////////////////////////////////////////////
	//
	// getMomInertia - get the equivalent moment of inertia from the input axis.
	public override float getMomInertia()
	{
		float torqueRadius = 0f;
		int i;
		float invMomInertia=0f;
		float momInert;
		
		for(i=0;i<m_numRotatables;i++)
		{
			torqueRadius += m_rotatableLink[i].m_torqueRadius;
		}
		
		for(i=0;i<m_numRotatables;i++)
		{
			invMomInertia += (m_rotatableLink[i].m_torqueRadius*m_rotatableLink[i].m_torqueRadius)/m_rotatableLink[i].m_rotatable.getMomInertia();
		}
		
		momInert = 1f/((1f/(torqueRadius*torqueRadius))*invMomInertia);
		
		
		return momInert;
	}
}
