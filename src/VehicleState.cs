using UnityEngine;

public class VehicleState
{
    // state info
    public int m_vehicleTypeEnum;
    public int m_numWheels;
    public float m_revs;
    public float m_gear;

    public Vector3 m_avgNormal = new Vector3();
    public Vector3 m_flatRight = new Vector3();

    /// <summary>
    /// Per-wheel arrays are fixed at 4 entries, so m_numWheels above 4 would index out of range.
    /// </summary>
    public Vector3[] m_localWheelPos = new Vector3[4];
    public Vector3[] m_worldWheelPos = new Vector3[4];
    public Matrix4x4[] m_localWheelTransform = new Matrix4x4[4];
    public Matrix4x4[] m_worldWheelTransform = new Matrix4x4[4];
    public float[] m_wheelCompressionForce = new float[4];
    public Vector3[] m_wheelVelocity = new Vector3[4];
    public bool[] m_wheelOnGround = new bool[4];
    public bool m_onGround;
    public int m_wheelsOnGroundCtr;

    public Vector3[] m_wheelContactPatchVel = new Vector3[4]; // velocity at the contact of the tyre and the ground
    public float[] m_wheelLongSlip = new float[4];  // this SHOULD represent whether the planar velocities of the tyre at the ground and the ground are the same, speed-wise
    public float[] m_wheelSlipRatio = new float[4]; // this is like long slip, but compensates for direction and extreme speeds -- _ideally_ more "realistic" values
    public float[] m_wheelSlipAngle = new float[4]; // this represents whether the planar velocities of the tyre are oriented in the same direction
    public float[] m_wheelLateralSlip = new float[4]; // this is like slip angle, but compensates for speeds -- _ideally_ more "realistic" values
    public float[] m_wheelAngularVelocity = new float[4];

    public Matrix4x4[] m_worldHubOrient = new Matrix4x4[4];

    public Vector3[] m_WheelCollPositions = new Vector3[4];
    public bool[] m_WheelPositionValid = new bool[4];
    public WheelCollision[] m_wheelCollisionInfo = new WheelCollision[4];
    public float[] m_steeringAngle = new float[4];

    public float m_accel;
    public float m_brake;

    public float m_stationaryTimeCtr;

	//temporary workspace
	Matrix4x4 rotX = new Matrix4x4();
	/// <summary>
	/// Reused each frame to avoid new allocations per wheel.
	/// </summary>
	Wheel pWheel;
	
    public void setDynamics(VehicleSDK vehicle)
    {
        // retrieve wheel positions
		int i;
        for(i = 0; i < vehicle.m_numWheels; i++)
        {
            this.m_worldWheelPos[i] = vehicle.m_Wheel[i].getHubPos();
        }

        // Relies on the first loop having filled m_worldWheelPos for every wheel.
        for(i = 0; i < vehicle.m_numWheels; i++)
        {
			rotX = Matrix4x4.identity;
			pWheel = vehicle.m_Wheel[i];
			float angle = Mathf.Rad2Deg * pWheel.getAngle();
			Quaternion quat = Quaternion.AngleAxis(angle, pWheel.getAxis());
			rotX.SetTRS(Vector3.zero, quat, Vector3.one);
			// The spin about the wheel axis is applied on top of the hub orientation, then column
			// 3 is overwritten so the translation is always the hub position (a point, w = 1).
			m_worldWheelTransform[i] = rotX * pWheel.m_hubOrient;
			m_worldWheelTransform[i].SetColumn(3, new Vector4(m_worldWheelPos[i].x, m_worldWheelPos[i].y, m_worldWheelPos[i].z, 1f));

			pWheel.getCollision(ref m_wheelCollisionInfo[i]);

            this.m_wheelVelocity[i] = pWheel.getVelocity();

            // get tyre compression force
            this.m_wheelCompressionForce[i] = pWheel.getTyreCompressForce();

            // extract forward wheel velocities
            this.m_wheelContactPatchVel[i] = pWheel.getContactPatchVel();

            m_wheelLongSlip[i] = pWheel.getLongSlip();
            m_wheelSlipRatio[i] = pWheel.getSlipRatio();
            m_wheelSlipAngle[i] = pWheel.getSlipAngle();
            m_wheelLateralSlip[i] = pWheel.getLateralSlip();
            m_wheelAngularVelocity[i] = pWheel.getAngVel();

            vehicle.m_Suspension[i].getHubOrient(ref m_worldHubOrient[i]);
        }

        // ground checks
        m_onGround = false;
        m_wheelsOnGroundCtr = 0;
        for (i = 0; i < vehicle.m_numWheels; i++)
        {
            // A wheel counts as on the ground only for a strictly positive compression force, so
            // zero force means airborne.
            bool wheelGrounded = (vehicle.m_Wheel[i].getTyreCompressForce() > 0.0f);
            m_wheelOnGround[i] = wheelGrounded;
            if(wheelGrounded) 
                m_wheelsOnGroundCtr++;

            m_onGround = m_onGround || wheelGrounded;
        }

        if (m_onGround)
        {
            m_avgNormal = Vector3.zero;
            for(i = 0; i < vehicle.m_numWheels; i++)
            {
                if (m_wheelOnGround[i])
                    m_avgNormal += m_wheelCollisionInfo[i].m_normal;
            }
            // Is an arithmetic mean of unit normals, so its length can be under 1 on uneven
            // ground. The counter is never zero in this branch because m_onGround implies at least
            // one wheel counted.
            m_avgNormal = m_avgNormal / m_wheelsOnGroundCtr;
        }
        else
        {
            // With no wheel touching, the ground is taken as world up so the flattening below
            // still has a plane to use.
            m_avgNormal = Vector3.up;
        }

        Vector3 chassisRight = vehicle.m_ChassisState.m_rightVec;
        // Removes the part of the chassis right vector along the ground normal. With an up normal
        // (0,1,0) and right (1,0.2,0), this leaves (1,0,0). Uses the average normal, not a single
        // wheel's, made unit length for the projection.
        Vector3 unitNormal = m_avgNormal.normalized;
        m_flatRight = chassisRight - (Vector3.Dot(chassisRight, unitNormal) * unitNormal);
        m_flatRight.Normalize();
    }

   
}
