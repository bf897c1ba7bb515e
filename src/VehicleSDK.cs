/*
 * Simulates a wheeled vehicle on one Unity Rigidbody by computing suspension, wheel, drivetrain
 * and assist forces itself and handing the totals to the body. Init builds wheels, suspensions,
 * differentials, engine and gearbox from a Vehicle_Init_SDK and links them into a drive chain:
 * engine to gearbox to a differential or wheel. Each FixedUpdate calls applyAction, which turns
 * raw input into outputs and a gear choice, sets steering, then runs DoUpdate m_SDKPhysicsLoop
 * times on a sub-step. Each pass adds its force and torque divided by the loop count. Inside
 * DoUpdate, helper forces come from car logic when there are more than two wheels; otherwise bike
 * logic applies impulses straight to the body.
 */
using System;
using UnityEngine;

/// <summary>
/// Must assume the following:
///
/// 1. Mounted on a single rigidbody with all parent transform zero.
/// 2. Wheels have zero extra rotation to the car transform.
/// 3. Time step is not zero
/// </summary>

[Serializable]
public class VehicleSDK
{
	/// <summary>
	/// The wheels on the car.
	/// </summary>
	public Wheel[] m_Wheel;
	
	/// <summary>
	/// The suspensions on the car.
	/// </summary>
	public Suspension[] m_Suspension;

	/// <summary>
	/// Filled by Init; link targets are indices into this array or into m_Wheel.
	/// </summary>
	public Differential[] m_differential;

	/// <summary>
	/// Must be assigned before Init, which copies this reference into every wheel.
	/// </summary>
	public Rigidbody rigidbody;
	public Transform transform;
	
	/// <summary>
	/// Pose that Update restores when m_Input.m_Reset is set.
	/// </summary>
	public Vector3 m_resetPosition;
	public Quaternion m_resetRotation;

	/// <summary>
	/// The caller writes the Input fields; ProcessInput writes the Output fields from them.
	/// </summary>
	public Vehicle_Input_SDK m_Input = new Vehicle_Input_SDK();

	public ChassisState m_ChassisState = new ChassisState();
	public VehicleState m_VehicleState = new VehicleState();

	public Steering m_steering = new Steering();
	public Engine m_engine = new Engine();
	public Gearbox m_gearbox = new Gearbox();
	public FlightControl m_flightControl = new FlightControl();
	
	/// <summary>
	/// Per-wheel arrays sized in Init; suspension positions are chassis-local and are rotated into
	/// world orientation each sub-step.
	/// </summary>
	public Vector3[] m_suspensionPos;
	public float[] m_suspensionRake;
	public float[] m_wheelOffset;

	/// <summary>
	/// More than two wheels selects car logic; two or fewer selects bike logic, which reads wheels
	/// 0 and 1.
	/// </summary>
	public int m_numWheels = 0;
	public int m_numDiffs;

	/// <summary>
	/// Persists across steps: 0 forward, 1 reverse, 2 leaves outputs untouched.
	/// </summary>
	public int m_currState = 0;
	
	/// <summary>
	/// Overwritten by Init from the traction init block.
	/// </summary>
	public float m_TCLevel = 0.8f;
	public float m_TCMaxSlip = 4.0f;
	public float m_TCMinSlip = 2.0f;
	
	/// <summary>
	/// Init does not set this; drag is -m_aerodynamicDrag * speed² along the velocity direction, so
	/// 0.5 at speed 10 gives 50 against motion.
	/// </summary>
	public float m_aerodynamicDrag;
	public float[] m_maxBrakeTorque;

	/// <summary>
	/// Accumulated by DoUpdate, then consumed and zeroed by applyAction each sub-step.
	/// </summary>
	private Vector3 m_force = new Vector3();
    private Vector3 m_torque = new Vector3();
	/// <summary>
	/// Fraction of torque about the chassis up axis that is kept: 1 keeps all of it, 0 removes all
	/// of it.
	/// </summary>
	public float m_yawTorqueScalar = 1.0f;
	
	private int m_collisionFilter;
	
	private int m_vehicleTypeEnum;
	
	/// <summary>
	/// Init does not set these flags.
	/// </summary>
	public bool m_useAccelBoost = false;
	public bool m_useBrakeBoost = false;
	
	/// <summary>
	/// Rebuilt by calcHelpers on every sub-step from the flight control outputs.
	/// </summary>
	private Vector3 m_helperTorque = new Vector3();
	private Vector3 m_helperForce = new Vector3();
	
	/// <summary>
	/// Set after each sub-step. stripForcesForBike runs earlier inside the next DoUpdate, so it
	/// sees the previous sub-step's values, or on the first pass the previous frame's last pass.
	/// </summary>
	private Vector3 m_forceDid;
	private Vector3 m_torqueDid;

	/// <summary>
	/// Defaults that Init replaces with the init values.
	/// </summary>
	private float m_cornerBoost = 2.0f;
	private float m_accelBoost = 200.0f;
	private float m_brakeBoost = 200.0f;

	/// <summary>
	/// The first becomes the rigidbody solver iteration count; the second is the number of
	/// sub-steps, and zero means DoUpdate never runs.
	/// </summary>
	private int m_internalPhysicsLoop;
	private int m_SDKPhysicsLoop;

	private int m_LoopCount = 0;

	/// <summary>
	/// Per-wheel scratch buffers allocated in Init and overwritten on each DoUpdate.
	/// </summary>
	private Vector3[] hubPos;
	private Matrix4x4[] hubOrient;
	private Vector3[] hubVel;
	private Vector3[] hubAngVel;
	private Vector3[] wheelForce;
	private Vector3[] wheelForcePos;
	private Vector3[] suspensionMountForce;
	private Vector3[] suspensionMountTorque;
	/// <summary>
	/// relPos is the chassis-rotated offset of each mount, and absPos is that offset plus the
	/// chassis position.
	/// </summary>
	private Vector3[] relPos;
	private Vector3[] absPos;
	private Vector3 relVel;
	private Vector3 absVel;

    /// <summary>
    /// Reused for every wheel's getCollision, so only the last wheel's data remains.
    /// </summary>
    private WheelCollision collision = new WheelCollision();

	private Vector3 tempCross;
    private Matrix4x4 rotation;
	
	private Quaternion qt;
	
	private Vector3 wheelOffset;
    private Vector3 hubExtraVel;

	private Vector3 airResistance;
    private Vector3 CMOffsetWorld;
    private Vector3 yawTorqueVec;
    private Vector3 boostForce;

	private Vector3 linVel;
	
	/// <summary>
	/// Sizes everything from init.m_wheelInit.Length, so every per-wheel array in init needs at
	/// least that many entries. It also writes steer ratio and Ackerman into the caller's wheel
	/// init objects before each wheel reads them.
	/// </summary>
	public void Init(Vehicle_Init_SDK init)
	{
		m_cornerBoost = init.m_cornerBoost;
		m_accelBoost = init.m_accelBoost;
		m_brakeBoost = init.m_brakeBoost;
		
		m_internalPhysicsLoop = init.m_internalPhysicsLoop;
		m_SDKPhysicsLoop = init.m_SDKPhysicsLoop;
		
		m_ChassisState.m_CMOffset = init.m_centreOfMassOffset;
		m_ChassisState.m_CMOffsetCached = m_ChassisState.m_CMOffset;

		m_numWheels = init.m_wheelInit.Length;
		m_Wheel = new Wheel[m_numWheels];
		m_Suspension = new Suspension[m_numWheels];
		m_suspensionRake = new float[m_numWheels];
		m_wheelOffset = new float[m_numWheels];
		m_suspensionPos = new Vector3[m_numWheels];
		m_maxBrakeTorque = new float[m_numWheels];
		
		// initialise wheels and suspension
		for (int i = 0; i < m_numWheels; i++)
		{
			m_Wheel[i] = new Wheel();
			m_Suspension[i] = new Suspension();
			
			init.m_wheelInit[i].m_Ackerman = init.m_wheelAckerman[i];
			init.m_wheelInit[i].m_steerRatio = init.m_wheelSteerRatio[i];

			m_Wheel[i].Init(init.m_wheelInit[i]);
			m_Wheel[i].attachedRigidBody = rigidbody;
			
			m_Suspension[i].Init(init.m_suspensionInit[i]);
			
			m_suspensionRake[i] = init.m_suspensionRake[i];
			m_suspensionPos[i] = init.m_suspensionPos[i];
			m_wheelOffset[i] = init.m_wheelOffset[i];
			m_maxBrakeTorque[i] = init.m_maxBrakeTorque[i];
		}

		m_TCLevel = init.m_tractionInit.m_TCLevel;
		m_TCMaxSlip = init.m_tractionInit.m_TCMaxSlip;
		m_TCMinSlip = init.m_tractionInit.m_TCMinSlip;
		
		// init components
		m_steering.Init(init.m_steeringInit);
		m_engine.Init(init.m_engineInit);
		m_gearbox.Init(init.m_gearboxInit);
		m_flightControl.Init(init.m_flightControl);
		
		// The count comes from the array length, and each diff is created before any linking.
		m_numDiffs = init.m_differentialInit.m_diffs.Length;
		
		m_differential = new Differential[m_numDiffs];
		
		// Init all of the differentials
		for (int i = 0; i < m_numDiffs; i++)
		{
			m_differential[i] = new Differential();
			m_differential[i].Init(init.m_differentialInit.m_diffs[i]);
		}
		
		//Link all of the differentials
		for (int i = 0; i < m_numDiffs; i++)
		{
			for (int j = 0; j < init.m_differentialInit.m_diffs[i].m_numRotatables; j++)
			{
				RotatableDiff_Init_SDK rd = init.m_differentialInit.m_diffs[i].m_rotatableInit[j];
				// rType 1 links a differential and 2 a wheel, chosen by m_index; any other value
				// leaves the link unset.
				switch (rd.m_rType)
				{
				case 1: // differential
					m_differential[i].m_rotatableLink[j].m_rotatable = m_differential[rd.m_index];
					break;
				case 2: // wheel
					m_differential[i].m_rotatableLink[j].m_rotatable = m_Wheel[rd.m_index];
					break;
				}
			}
		}

		//Engine always drives into the gearbox..
		m_engine.m_rotatable = m_gearbox;
		
		//Encode the gearbox attachment...
		
		switch (init.m_gearboxInit.m_rType)
		{
		// Same type codes as the differential links; the gearbox output drives one differential or
		// one wheel, and any other type leaves it unset.
		case 1: // differential
			m_gearbox.m_rotatable = m_differential[init.m_gearboxInit.m_rotatableIndex];
			break;
		case 2: // wheel
			m_gearbox.m_rotatable = m_Wheel[init.m_gearboxInit.m_rotatableIndex];
			break;
		}
		
		m_force = Vector3.zero;
		m_torque = Vector3.zero;

		m_collisionFilter = 0;

		m_vehicleTypeEnum = -1;		
				
		m_yawTorqueScalar = init.m_yawTorqueScalar;

		m_ChassisState.m_CMOffset = init.m_centreOfMassOffset;
		m_ChassisState.m_CMOffsetCached = m_ChassisState.m_CMOffset;
		
		m_steering.SetChassisAndDynamicsState (ref m_ChassisState, ref m_VehicleState);
		
		// Scratch buffers for DoUpdate, one entry per wheel.
		hubPos = new Vector3[m_numWheels];
		hubOrient = new Matrix4x4[m_numWheels];
		hubVel = new Vector3[m_numWheels];
		hubAngVel = new Vector3[m_numWheels];
		wheelForce = new Vector3[m_numWheels];
		wheelForcePos = new Vector3[m_numWheels];
		suspensionMountForce = new Vector3[m_numWheels];
		suspensionMountTorque = new Vector3[m_numWheels];
		relPos= new Vector3[m_numWheels];
		absPos= new Vector3[m_numWheels];
	}
	
	/// <summary>
	/// Takes quaternion component magnitudes from the diagonal and signs from off-diagonal
	/// differences. Max(0, …) keeps rounding from producing a negative square root. The identity
	/// matrix gives w = 1 and x = y = z = 0.
	/// </summary>
	public static Quaternion QuaternionFromMatrix(Matrix4x4 m)
	{
		// Source: Game Programming Gems 2.10. Extracting orientation quat from xform matrix.
		
		Quaternion q = new Quaternion();
		
		q.w = Mathf.Sqrt( Mathf.Max( 0, 1 + m[0,0] + m[1,1] + m[2,2] ) ) / 2; 
		q.x = Mathf.Sqrt( Mathf.Max( 0, 1 + m[0,0] - m[1,1] - m[2,2] ) ) / 2; 
		q.y = Mathf.Sqrt( Mathf.Max( 0, 1 - m[0,0] + m[1,1] - m[2,2] ) ) / 2; 
		q.z = Mathf.Sqrt( Mathf.Max( 0, 1 - m[0,0] - m[1,1] + m[2,2] ) ) / 2;
		q.x *= Mathf.Sign( q.x * ( m[2,1] - m[1,2] ) );
		q.y *= Mathf.Sign( q.y * ( m[0,2] - m[2,0] ) );
		q.z *= Mathf.Sign( q.z * ( m[1,0] - m[0,1] ) );
		
		return q;
	}
	
	/// <summary>
	/// With exactly one wheel grounded, or when airborne and inverted, the flight control force and
	/// torque stay zero.
	/// </summary>
	private void ApplyCarAction(float dt)
	{
		int numWheelsOnGround = m_VehicleState.m_wheelsOnGroundCtr;
		
		//Flight control is not sensitive to number of wheels on the ground,
		//but to zero as an absolute.
		
		//Clear the flight control force as its bound to be calced on the next lines
		m_flightControl.m_force = Vector3.zero;
		m_flightControl.m_torque = Vector3.zero;
		
		// A positive up-vector y means the chassis is not inverted; an upside-down airborne car
		// gets no flight control.
		if (numWheelsOnGround == 0 && m_ChassisState.m_upVec.y > 0)
		{
			m_flightControl.UpdateFlightControl(dt, ref m_ChassisState, ref m_Input);
		}
		
		if (numWheelsOnGround >= 2)
		{
		    // The scalar assist from steering times the chassis up vector gives a torque about the
		    // car's own vertical.
		    float yawAssist = m_steering.calcYawAssist( m_Input.m_steering_Input );
		    yawTorqueVec = m_ChassisState.m_upVec;
			m_flightControl.m_torque += yawTorqueVec * yawAssist;
			
			// Zeroed before being passed by ref to receive the anti-roll torque.
			yawTorqueVec = Vector3.zero;
			m_flightControl.CalculateTorqueAntiRoll(ref yawTorqueVec, ref m_ChassisState, ref m_Input);
			m_flightControl.m_torque += yawTorqueVec;
			
			boostForce = Vector3.zero;
			CalculateBoostForce(ref boostForce, ref m_ChassisState, ref m_Input);
			m_flightControl.m_force += boostForce;
		}
	}

	/// <summary>
	/// Accel boost assigns rather than adds, replacing the caller's value. Brake boost acts only
	/// above speed 2, and corner assist only above 20. The result is multiplied by mass at the end,
	/// so the boost values act as accelerations. Example: speed 25 and yawVel 0.1 give 2.5, clamped
	/// to the default 2, which is -right*2 times mass.
	/// </summary>
	private void CalculateBoostForce( ref Vector3 force, ref ChassisState state, ref Vehicle_Input_SDK gvInput)
	{
		if( m_useAccelBoost )
		{
			force = state.m_forwardVec * gvInput.m_accel_Input * m_accelBoost;
		}
		
		if( m_useBrakeBoost && state.m_speed > 2 )
		{
			force = force - state.m_velDir * gvInput.m_brake_Input * m_brakeBoost;
		}
		
		if( state.m_speed > 20 )
		{
			float yawAssist = state.m_yawVel * ( state.m_speed * 1.0f );
			yawAssist = Mathf.Clamp( yawAssist, -m_cornerBoost, m_cornerBoost );
			force = force - state.m_rightVec * yawAssist;
		}
				
		force = force * state.m_mass;
	}
	
	/// <summary>
	/// Teleports both rigidbody and transform and zeroes their velocities.
	/// </summary>
	public void Update()
	{
		if (m_Input.m_Reset)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.position = m_resetPosition;
			rigidbody.rotation = m_resetRotation;
			transform.rotation = m_resetRotation;
			transform.position = m_resetPosition;
			// A reset is a one-off request: cleared here, or the car stays pinned at the pose.
			m_Input.m_Reset = false;
		}
	}
	
	/// <summary>
	/// One sub-step. Order: mount and hub state, helpers, steering, brakes and engine, traction
	/// cut, wheel forces, suspension mount forces, then the totals. cached is false only on the
	/// first pass of a frame.
	/// </summary>
	private void DoUpdate(float dt, bool cached)
	{
		rotation = Matrix4x4.identity;
		
		// environment sensors and suspensions
		for (int i = 0; i < m_numWheels; i++)
		{
			// Rotates the local mount position into world orientation; adding m_pos gives its
			// world position.
			relPos[i] = m_ChassisState.m_transform.MultiplyPoint3x4(m_suspensionPos[i]);
			absPos[i] = relPos[i] + m_ChassisState.m_pos;
			
			m_Suspension[i].setMountPos(absPos[i]);
			
			// Rake in radians is negated and converted to degrees, then applied about the wheel
			// axis: 0.1 rad becomes -5.73°.
			float suspRake = Mathf.Rad2Deg * -m_suspensionRake[i];
			qt = Quaternion.AngleAxis(suspRake, m_Wheel[i].getAxis());
			rotation.SetTRS(Vector3.zero,qt, Vector3.one);
			m_Suspension[i].setMountOrient(rotation * m_ChassisState.m_transform);
			
			// Mount velocity is the rigid-body point velocity: chassis velocity plus angular
			// velocity crossed with the mount offset.
			relVel = Vector3.Cross(m_ChassisState.m_angVel, relPos[i]);
			absVel = relVel + m_ChassisState.m_vel;
			m_Suspension[i].setMountVel(absVel);
			m_Suspension[i].setMountAngVel(m_ChassisState.m_angVel);
			
			// Runs after all four mount setters, and the hub getters depend on it.
			m_Suspension[i].calculateWheelHubState();
			
			m_Suspension[i].getHubPos(ref hubPos[i]);
			m_Suspension[i].getHubOrient(ref hubOrient[i]);
			
			m_Suspension[i].getHubVel(ref hubVel[i]);
			m_Suspension[i].getHubAngVel(ref hubAngVel[i]);
		}
		
		// Runs between hub and wheel phases; it reads the grounded-wheel count that applyAction's
		// setDynamics just refreshed.
		calcHelpers(dt);
		
		// package for sending to the wheel driver
		for (int i = 0; i < m_numWheels; i++)
		{
			float steerRatio = m_Wheel[i].getSteerRatio();
			float ackerman = m_Wheel[i].getAckerman();
			
			// Zeroed so wheels with a zero steer ratio report no angle.
			m_VehicleState.m_steeringAngle[i] = 0.0f;
			
			if (steerRatio != 0.0f)
			{
				// The angle is in degrees. Ackerman enlarges it when the product is positive and
				// shrinks it otherwise. Example: output 0.5, max 0.5 rad and ratio 1 give -14.3°.
				// Ackerman -0.2 turns that into -17.2°, and +0.2 turns it into -11.5°.
				float angle = -m_steering.m_steerOutput * (Mathf.Rad2Deg * m_steering.m_maxSteerAngle) * steerRatio;
				
				if ((ackerman * angle) > 0)
				{
					angle *= (1.0f + Mathf.Abs(ackerman));
				}
				else
				{
					angle *= (1.0f - Mathf.Abs(ackerman));
				}
				
				m_VehicleState.m_steeringAngle[i] = angle;
				
				qt = Quaternion.AngleAxis(angle, m_Wheel[i].getUp());
				rotation.SetTRS(Vector3.zero,qt, Vector3.one);
				//Note to self, this NEEDS to be a pre rotation
				hubOrient[i] = rotation * hubOrient[i];
			}
		}
		
		for (int i = 0; i < m_numWheels; i++)
		{
			// In reverse, brake output holds the accelerator input (see ProcessInput).
			m_Wheel[i].setBrakeTorque(m_maxBrakeTorque[i] * m_Input.m_brake_Output);
		}
		
		// The absolute value keeps throttle non-negative.
		m_engine.setThrottle(Mathf.Abs(m_Input.m_accel_Output));
		
		float engineTorque = 0.0f;
		// Tickover torque is passed only in gears 0 and 1; above that, zero is passed.
		if (m_gearbox.getCurrGear()<=1)
			engineTorque = m_engine.getTickover();
		
		m_engine.updateEngine(engineTorque);
		
		m_gearbox.process();
		
		// Runs after the gearbox has processed and before wheel forces, so the traction cut scales
		// the drive torque just delivered.
		calcDrivetrainHelpers();
		
		// this first wheel update uses the data calculated by the loop above
		// to force velocities on the wheels to be calculated.
		for (int i = 0; i < m_numWheels; i++)
		{
			// Moves the contact point along the hub's first column by the offset. The extra
			// velocity is hub angVel × offset: angVel (0,2,0) with offset (0.1,0,0) gives
			// (0,0,-0.2).
			wheelOffset = hubOrient[i].GetColumn(0) * m_wheelOffset[i];
			hubExtraVel = Vector3.Cross(hubAngVel[i], wheelOffset);
			
			m_Wheel[i].setHubPos(hubPos[i] + wheelOffset);
			m_Wheel[i].setHubOrient(hubOrient[i]);
			m_Wheel[i].setHubVel(hubVel[i] + hubExtraVel);
			m_Wheel[i].setHubAngVel(hubAngVel[i]);
			
			m_Wheel[i].setVehicleSpeed(m_ChassisState.m_speed);
		}
		
		for (int i = 0; i < m_numWheels; i++)
		{
			m_Wheel[i].precalc();
			// The second argument is true only for bikes (fewer than three wheels).
			m_Wheel[i].calcCompression(cached, m_numWheels < 3);
			m_Wheel[i].calculateForce();
			m_Wheel[i].getForce(ref wheelForce[i]);
			m_Wheel[i].getForcePos(ref wheelForcePos[i]);
			m_Wheel[i].getCollision(ref collision);
			
			m_Wheel[i].updatewheelvelocities(dt);
		}
		
		for (int i = 0; i < m_numWheels; i++)
		{
			// Suspensions receive wheel forces only after every wheel has computed its own.
			m_Suspension[i].setHubForce(wheelForce[i]);
			m_Suspension[i].setHubForcePos(wheelForcePos[i]);
			m_Suspension[i].calculateMountForceAndTorque();
			m_Suspension[i].update(dt);
		}
		
		for (int i = 0; i < m_numWheels; i++)
		{
			// A separate loop gathers mount results after every suspension has updated.
			m_Suspension[i].getMountForce(ref suspensionMountForce[i]);
			m_Suspension[i].getMountTorque(ref suspensionMountTorque[i]);
		}
		
		m_force = Vector3.zero;
		m_torque = Vector3.zero;
		
		airResistance = -m_aerodynamicDrag * (m_ChassisState.m_speed * m_ChassisState.m_speed) * m_ChassisState.m_velDir;
		m_force += airResistance;
		m_force += m_helperForce;
		m_torque += m_helperTorque;
		
        // Rotates the centre-of-mass offset so torque arms are measured from the mass centre
        // rather than the chassis origin.
        CMOffsetWorld = m_ChassisState.m_transform.MultiplyPoint3x4(m_ChassisState.m_CMOffset);
		
		for (int i = 0; i < m_numWheels; i++)
		{
			m_force += suspensionMountForce[i];
			tempCross = Vector3.Cross(relPos[i] - CMOffsetWorld, suspensionMountForce[i]);
			m_torque += tempCross;
			m_torque += suspensionMountTorque[i];
		}
	}
	
	///<summary> Should be called after torque has been transmitted to the wheels and before wheel state has been updated.
	/// Used to mimick the handling of a TCS.
	/// </summary>
	public void calcDrivetrainHelpers()
	{
			float slip;
			float mult;
			float slipBlend;
			
			for( int i = 0; i < m_numWheels; ++i )
			{
				slip = m_Wheel[i].getPlanarSlip();
				// With defaults 2 to 4 and level 0.8, slip 3 gives slipBlend 0.5 and mult 0.6, above 4
				// gives 0.2; min equal to max would divide by zero only for slip exactly at that
				// value.
				if( slip > m_TCMaxSlip )
				{
					mult = 1 - m_TCLevel;
				}
				else if( slip < m_TCMinSlip )
				{
					mult = 1.0f;
				}
				else
				{
					slipBlend = ( slip - m_TCMinSlip ) / ( m_TCMaxSlip - m_TCMinSlip );
					mult = 1 - m_TCLevel * slipBlend;
				}
				
				
				// The multiplier scales whatever drive torque is currently on the wheel.
				m_Wheel[i].setDriveTorque( m_Wheel[i].getDriveTorque() * mult );
			}
	}
	
	/// <summary>
	/// Bike logic also applies its own impulses directly to the rigidbody, in addition to the
	/// flight control totals added here.
	/// </summary>
	public void calcHelpers(float dt)
	{
			m_helperTorque = Vector3.zero;
			m_helperForce = Vector3.zero;
			
			if( m_numWheels > 2 )
			{
				ApplyCarAction(dt);
			}
			else
			{
				applyBikeAction(dt);
			}
			
			m_helperTorque += m_flightControl.m_torque;
			m_helperForce += m_flightControl.m_force;
	}
	
	public void FixedUpdate()
	{
		applyAction(Time.fixedDeltaTime);
	}
	
	/// <summary>
	/// Splits stepInfo into loop sub-steps and refreshes state from the rigidbody before each one.
	/// Each pass's force is divided by loop, and m_lastForce sums those shares.
	/// </summary>
	public void applyAction(float stepInfo)
	{
			rigidbody.solverIterationCount = m_internalPhysicsLoop;
		    int loop = m_SDKPhysicsLoop;
			
			//Initialize first loop values.
			m_ChassisState.setDynamics(rigidbody);
			m_VehicleState.setDynamics(this);
			
			int i;
			Vector3 filteredTorques = new Vector3();
			float dotUpDot;
			float timeStep = stepInfo / loop;
			m_ChassisState.m_lastForce = Vector3.zero;
			bool cached = false;
			
			ProcessInput(stepInfo);
			
			if (m_numWheels > 2)
			{
				m_steering.m_bikeSteering = false;
			}
			else
			{
				m_steering.m_bikeSteering = true;
			}
			
			m_steering.setSteering(m_Input.m_steering_Input, stepInfo);
			
			for (i = 0; i < loop; i++)
			{
				m_ChassisState.setDynamics(rigidbody);
				m_VehicleState.setDynamics(this);

				// Only the first pass runs with cached false.
				if (i > 0)
				{				
					cached = true;
				}
				
				DoUpdate(timeStep, cached);
				
				filteredTorques = m_torque;
				//Remove a proportion of the yaw torque in the direction of the chassis normal
				dotUpDot = Vector3.Dot(filteredTorques, m_ChassisState.m_upVec);
				// Removes (1 - scalar) of the torque component along chassis up: scalar 0.25 with
				// an up component of 100 leaves 25.
				filteredTorques -= (1.0f - m_yawTorqueScalar) * dotUpDot * m_ChassisState.m_upVec;

	
				rigidbody.AddForce(m_force/loop);
				rigidbody.AddTorque(filteredTorques/loop);
				
				m_forceDid = m_force;
				m_torqueDid = filteredTorques;
				
				m_ChassisState.m_lastForce += m_force / loop;
				
				m_force = Vector3.zero;
				m_torque = Vector3.zero;
			}
	}
	
	/// <summary>
	/// The stationary timer resets above speed 1. Braking after more than 0.05 s at rest selects
	/// reverse. Any accelerator input afterwards returns to forward, so pressing both pedals gives
	/// forward.
	/// </summary>
	void ProcessInput( float dt )
	{
		if( m_ChassisState.m_speed > 1.0f )
		{
			m_VehicleState.m_stationaryTimeCtr = 0.0f;
		}
		else
		{
			m_VehicleState.m_stationaryTimeCtr += dt;
		}
		
		if( m_VehicleState.m_stationaryTimeCtr > 0.05f && m_Input.m_brake_Input > 0.0f )
		{
			//Gear shift to reverse
			m_currState = 1;
		}
		
		if( m_Input.m_accel_Input > 0.0f )
		{
			m_currState = 0;
		}
			
		switch( m_currState )
		{
			case 0: //forwards
				if( m_gearbox.getCurrGear() == 0 ) //We were in reverse last time
				{
					m_gearbox.setGear( 1 );
				}
				m_Input.m_accel_Output = m_Input.m_accel_Input;
				m_Input.m_brake_Output = m_Input.m_brake_Input;
			break;
			case 1: //reverse
				if( m_gearbox.getCurrGear() != 0 ) //We were in forwards last time
				{
					m_gearbox.setGear( 0 );
				}
				// Reverse swaps the pedals: brake drives and accelerator brakes.
				m_Input.m_accel_Output = m_Input.m_brake_Input;
				m_Input.m_brake_Output = m_Input.m_accel_Input;
			break;
			case 2: //stationary
				//nothing!
			break;
		}
	}

	/// <summary>
	/// Reads collision normals for wheels 0 and 1. It cancels the last applied force along flat
	/// right and the last torque along the averaged normal and forward axis. Each is applied as an
	/// impulse of value × timeStep.
	/// </summary>
	public void stripForcesForBike(float timeStep)
	{			
		Vector3 avgNormal = new Vector3();
		
		Vector3 right = m_VehicleState.m_flatRight;
		
		avgNormal = 0.5f * (m_VehicleState.m_wheelCollisionInfo[0].m_normal + m_VehicleState.m_wheelCollisionInfo[1].m_normal);
		
		// Negated so that adding it opposes the side force.
		float sideForceMag = -Vector3.Dot(right, m_forceDid);
		
		Vector3 tempSide = new Vector3();
		
		tempSide = sideForceMag * right;
		
		//Have the normal force and then remove side forces
		rigidbody.AddForce(tempSide * timeStep, ForceMode.Impulse);

		float yawTorqueMag = Vector3.Dot(avgNormal, m_torqueDid);
		
		Vector3 forward = m_ChassisState.m_forwardVec;

		float pitchTorqueMag = Vector3.Dot(forward, m_torqueDid);
		
		Vector3 counterTorque = new Vector3();
		
		counterTorque.x = -yawTorqueMag * avgNormal.x - pitchTorqueMag * forward.x;
		counterTorque.y = -yawTorqueMag * avgNormal.y - pitchTorqueMag * forward.y;
		counterTorque.z = -yawTorqueMag * avgNormal.z - pitchTorqueMag * forward.z;
					 
		rigidbody.AddTorque(counterTorque * timeStep, ForceMode.Impulse);
	}

	/// <summary>
	/// Airborne, only flight control and stripping run. Grounded, it strips forces, then adds a
	/// lateral counterforce, a yaw torque toward the lean-implied turn rate, roll correction and
	/// yaw alignment to velocity.
	/// </summary>
	public void applyBikeAction(float timeStep)
	{	
		//This is based on number of wheels touching the floor, not force magnitude, since
		//this will not be zero for a car on the ground.
		
		int numWheelsOnGround = m_VehicleState.m_wheelsOnGroundCtr;
		
		// Flight control is worked out again below only while airborne, so it is cleared first.
		m_flightControl.m_force = Vector3.zero;
		m_flightControl.m_torque = Vector3.zero;
		
		if (numWheelsOnGround == 0)
		{
			m_flightControl.UpdateFlightControl(timeStep, ref m_ChassisState, ref m_Input);
			 
			stripForcesForBike(timeStep);
		}
		else
		{
			stripForcesForBike(timeStep);
			
			Vector3 right = m_VehicleState.m_flatRight;
			Vector3 normal = m_VehicleState.m_avgNormal;
			
			//Apply lateral counterforce
			float forceMag;
			
			float maxYawAssist = 1.5f;

			// 1.5 times the average tyre compression force of wheels 0 and 1.
			forceMag = maxYawAssist * 0.5f * (m_Wheel[0].getTyreCompressForce() + m_Wheel[1].getTyreCompressForce());
			
			//deceleration correction
			float vel = Vector3.Dot(m_ChassisState.m_vel, right); //should implicitly be zero at rest

			// 2·tan(lean), clamped below to ±1.5: a lean of 0.5 rad gives 1.09.
			float leanResult = 2.0f * Mathf.Tan(m_steering.getLeanResult());
			
			float sgn;
			
			// Ramps from 0 to 1 as lateral speed goes from 0 to 0.05, so 0.025 gives 0.5 and the
			// counterforce fades near rest.
			if (Mathf.Abs(vel) < 0.050f)
			{
				sgn = Mathf.Abs(vel) / 0.050f;
			}
			else
			{
				sgn = 1.0f;
			}

			Vector3 tempSide = new Vector3();

			if (vel > 0)
			{
				tempSide = -sgn * forceMag * right;
			}
			else
			{
				tempSide = sgn * forceMag * right;
			}

			//Logic change Nov 3rd to stop ping ponging
			if (leanResult < -maxYawAssist)
			{
				leanResult = -maxYawAssist;
			}
			else if (leanResult > maxYawAssist)
			{
				leanResult = maxYawAssist;
			}

			tempSide -= right * leanResult * forceMag;

			rigidbody.AddForce(tempSide * timeStep, ForceMode.Impulse);
	
			//First assemble the expected yaw component of the turn
			float speed = m_ChassisState.m_speed;
			float yawVel = Vector3.Dot(normal, m_ChassisState.m_angVel);
			
			float expectedYaw;
			
			if (Mathf.Abs(speed) < 0.1f)
			{
				expectedYaw = yawVel;
			}
			else
			{
				// Turn rate implied by lean, leanResult·g/speed: 1.09 at speed 10 gives 1.07.
				expectedYaw = leanResult * 9.81f / speed;
			}
			//Account for direction of travel
			bool dirChange = false;
			if (Vector3.Dot(m_ChassisState.m_vel, m_ChassisState.m_forwardVec) < 0)
			{
				expectedYaw *= -1;
				dirChange = true;
			}				
			//Bias the scale by velocity
			if (m_ChassisState.m_speed < 10.0f)
			{
				// Scales linearly from 0 at speed 0.1 to 1 at speed 10, so speed 5 gives 0.495;
				// above 10 it is fixed at 1.25.
				expectedYaw *= (m_ChassisState.m_speed - 0.1f) / 9.9f;
			}
			else
			{
				expectedYaw *= 1.25f;
			}
			
			//Cancel out for stationairity
			if (m_ChassisState.m_speed < 0.1f)
			{
				expectedYaw = 0.0f;
			}
			
			//Scale the expected yaw up by the slip of the second wheel when travelling forwards
			if (!dirChange)
			{
				float slipRatio = m_Wheel[1].getSlipRatio();
				if (slipRatio > 0.1f)
				{
					float slipScale;
					if (slipRatio < 1.0f)
					{
						// Grows from 1 at slip 0.1 to 3 at slip 1.0, so 0.55 gives 2.
						slipScale = 1.0f + 2.0f * ((slipRatio - 0.1f) / 0.9f);
					}
					else
					{
						slipScale = 3.0f;
					}
					slipScale = Mathf.Min(slipScale, 3.0f);
					expectedYaw *= slipScale;
				}
			}
			
        	float currYawIntentErr = expectedYaw - yawVel;
			// Proportional gain of 2000 on the yaw-rate error about the averaged normal.
			float cornerTorqueMag = currYawIntentErr * 2000.0f;
			
			Vector3 tempTorque = new Vector3();
			
			tempTorque = normal * cornerTorqueMag;
			
			rigidbody.AddTorque(tempTorque * timeStep, ForceMode.Impulse);
			
			//Roll counter torque
			
			//Similar to bike countersteer except depends on angle of lean and angular velocity about the forward vector
			
			float antiRollAngle = -0.1f;
			float antiRollRate = -0.5f;
			float antiRollTorqueMag = 0.0f;
			float dirScalar = 20000.0f;
			
			// Target lean minus current roll from asin(right.y). Error 0.1 with no roll rate gives
			// -0.05·20000 = -1000, scaled by how far the normal is from the forward axis.
			float currLeanErr = m_steering.getLeanResult() - Mathf.Asin(m_ChassisState.m_rightVec.y);
			float rollVel = m_ChassisState.m_rollVel;
			
			float upDotNormal = 1.0f - Mathf.Abs(Vector3.Dot(normal, m_ChassisState.m_forwardVec));
			
			antiRollTorqueMag = currLeanErr * antiRollRate + rollVel * antiRollAngle;
			
			tempTorque = m_ChassisState.m_forwardVec * antiRollTorqueMag * dirScalar * upDotNormal;
			
			rigidbody.AddTorque(tempTorque * timeStep, ForceMode.Impulse);

			//Yaw torque to align with velocity;
			
			float yawAntiRollAngle = -1.0f;
			float yawAntiRollRate = -0.1f;
			float yawAntiRollMaxMag = 5000;
			float yawAntiRollMinSpeed = 0.01f;
			
			// Angle between velocity and heading. Below speed 0.01, the torque shrinks linearly
			// toward zero.
			float currYawErr = Mathf.Asin(Vector3.Dot(m_ChassisState.m_velDir, m_ChassisState.m_rightVec));
			float currYawSpeed = m_ChassisState.m_yawVel;
			speed = m_ChassisState.m_speed;
			
			antiRollTorqueMag = currYawErr * yawAntiRollAngle + currYawSpeed * yawAntiRollRate;
			
			if (speed < yawAntiRollMinSpeed)
			{
				antiRollTorqueMag *= speed/yawAntiRollMinSpeed;
			}
			
			tempTorque = normal * antiRollTorqueMag * yawAntiRollMaxMag;
			
			rigidbody.AddTorque(tempTorque * timeStep, ForceMode.Impulse);
		}
	}
}
