using UnityEngine;

public class Gearbox : Rotatable
{

	// gearbox section
	public float[] m_gearRatio = new float[8];		// Theratios for each of the gears
	public float m_finalDrive;						// Final drive grearing multiplies al gears
	public int m_numGears;							// The maximum gear for this particular gear box
	public float m_shiftUpAngVel;					// AngVel at which gearbox shifts up
	public float m_shiftDownAngVel;					// AngVel at which gearbox shifts down
	public float m_inAngVel;						// The angular velocity of the input axis
	public int m_currGear;							// the gear the gearbox is currently set to
	
	// link class
	public Rotatable m_rotatable;					// The rotatable component connected to this gear box.
	public int m_rType;							// Type of Rotatable component the gear box is linked to [Diff, Clutch]
	public int m_rotatableIndex;
	
	public Gearbox()
	{
		// Starts in first gear so the ratio is never the neutral entry.
		m_currGear = 1;
	}
	
	public void Init(Gearbox_Init_SDK init)
	{int i=0;
		
		for(i=0;i<8;i++)
		{
			m_gearRatio[i] = init.m_gearRatio[i];
		}
		m_finalDrive = init.m_finalDrive;
		m_numGears = init.m_numGears;
		m_shiftUpAngVel = init.m_shiftUpAngVel;
		m_shiftDownAngVel = init.m_shiftDownAngVel;
		m_rType = init.m_rType;
		m_rotatableIndex = init.m_rotatableIndex;
  	}
	
	// overrides

	// From the output angVelocity get the equivalent angVel on the input
	public override float getAngVel()
	{
		// Caches the input speed that process() reads, so getAngVel must run before process each
		// step.
		m_inAngVel = m_rotatable.getAngVel()*m_gearRatio[m_currGear]*m_finalDrive;
		return m_inAngVel;
	}
	
	// From the output torque move upto the input axis for the next mechanical time step
	public override float getUpTorque()
	{
		float torque;
		// Zero gear ratio or final drive divides by zero here.
		torque = m_rotatable.getUpTorque()/(m_gearRatio[m_currGear]*m_finalDrive);
		return(torque);
	}

	// Set the torque down the input axis to the output axis	
	public override void setDriveTorque(float torque)
	{
		m_rotatable.setDriveTorque(torque*m_gearRatio[m_currGear]*m_finalDrive);
	}

	// Set the torque comming down from the upper stream system onto this axis onto the diff
	public override void setDownTorque(float torque)
	{
		m_rotatable.setDownTorque(torque*m_gearRatio[m_currGear]*m_finalDrive);
	}

	// Get the moment of inertia off the output axis/differential to the input axis
	public override float getMomInertia()
	{
		float outMomInertia = m_rotatable.getMomInertia();
		// Reflected inertia divides by the ratio squared but leaves out the final drive, unlike
		// the other overrides.
		float inMomInertia = outMomInertia/(m_gearRatio[m_currGear]*m_gearRatio[m_currGear]);
		return (inMomInertia);
	}
	// EndOverrides
	
	
	public int getCurrGear()
	{
		return m_currGear;
	}
	
	
	public bool shiftUp()
	{
		if(m_currGear < m_numGears)
		{
			m_currGear++;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// No range check; gear must lie in 0 to 7 for array access.
	/// </summary>
	public void setGear(int gear)
	{
		m_currGear = gear;
	}
	
	public bool shiftDown()
	{
		if(m_currGear > 1)
		{
			m_currGear--;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Shifts at most one gear per call, using the speed cached by the last getAngVel.
	/// </summary>
	public void process()
	{
		if(m_currGear == 0)
		{
			return;
		}
		
		if(m_inAngVel < m_shiftDownAngVel)
		{
			shiftDown();
		}
		else if(m_inAngVel > m_shiftUpAngVel)
		{
			shiftUp();
		}
	}
}
