/*
 * Wraps a VehicleSDK physics object in a Unity component. Awake copies the inspector VehicleInit
 * data into SDK init structures and calls Init, then finds the camera, lights, bloom settings,
 * skidmark object and sound controllers. Update pushes input flags and steps the SDK, checks for
 * tunnels every 0.1 s and counts how long the vehicle has had few wheels down. FixedUpdate adds a
 * message-driven drag impulse, runs the SDK physics step and moves the wheel models. LateUpdate
 * lays skidmarks and smoke, and collision contacts drive an automatic reset that sets the SDK
 * reset input.
 */
using UnityEngine;

/// <summary>
/// Needs a Rigidbody on the same object, because Awake sets its inertia tensor and hands it to the
/// SDK before anything else runs.
/// </summary>
public class Vehicle : MonoBehaviour
{
	
	// public vars
	public bool	m_EnableSkidMarks;
	public bool m_EnableTrailMarks;
	/// <summary>
	/// When true, the sound controller starts with false and the "dragForce" message and drag
	/// impulse are ignored.
	/// </summary>
	public bool m_AI;
	/// <summary>
	/// Source data for InitSDK. Its per-wheel arrays must have at least as many entries as
	/// m_wheelInit.
	/// </summary>
	public VehicleInit	m_VehicleInit;

	
	/// <summary>
	/// Filled with the spawn position in Awake. SetReset changes only the SDK copy, not this field.
	/// </summary>
	public Vector3		m_resetPosition;
	/// <summary>
	/// The wheel models are only moved when this array's length equals the SDK wheel count.
	/// OnDestroy also needs it to be assigned.
	/// </summary>
	public Transform[]	m_WheelTransforms;
	/// <summary>
	/// Replaced in Awake by the main camera's SmoothFollow whenever a camera with the MainCamera
	/// tag exists.
	/// </summary>
	public SmoothFollow m_mainCameraSmoothFollowScript;
	
	// private vars
	
	[SerializeField]
	private Skidmarks m_skidmarks;
	 
	/// <summary>
	/// Index of the last skidmark segment for each wheel, where -1 means no skid is running. All
	/// four skid arrays are indexed by wheel, so the SDK wheel count must not exceed four.
	/// </summary>
	private int[] 		m_lastSkid = new int[4];
    /// <summary>
    /// The last smoke emit point and time for each wheel. They let a continuing skid fill in puffs
    /// between frames.
    /// </summary>
    private Vector3[] 	m_lastEmitPosition = new Vector3[4];
    private float[] 	m_lastEmitTime = new float[4];
    /// <summary>
    /// Time gathered since a wheel's last skid segment. Segments are spaced at least 0.02 s apart.
    /// </summary>
    private float[] 	m_skidmarkTime = new float[4];
	/// <summary>
	/// Impulse strength along the forward vector. A value of zero turns the drag off.
	/// </summary>
	private float 		m_dragForce = 0.0f;

	private VehicleSoundController 	m_sound;
	private VehicleNewSoundController 	m_soundNew;
	/// <summary>
	/// Comes from the instantiated skidmark clone. UpdateSkidMarks uses it without a null check, so
	/// the prefab must contain one.
	/// </summary>
	private ParticleEmitter m_skidSmoke;
	
	
	public VehicleSDK		m_vehicle = new VehicleSDK();
	public float m_startResetTime = 4f;
	/// <summary>
	/// Armed once the vehicle is clearly driving. Nothing in this class clears it, so it stays set
	/// afterwards.
	/// </summary>
	private bool canReset = false;
	/// <summary>
	/// Copied into the SDK every Update, so a change at runtime takes effect on the next frame.
	/// </summary>
	public bool m_useAccelBoost;
	public bool m_useBrakeBoost;

	/// <summary>
	/// Filled field by field in InitSDK and passed once to m_vehicle.Init.
	/// </summary>
	Vehicle_Init_SDK		m_vehicleInitSDK = new Vehicle_Init_SDK();
	public Vector3 m_InertiaTensor = new Vector3(2000f, 7000, 2000);
	/// <summary>
	/// Holds the result of the last tunnel test, so bloom and sound change only when the vehicle
	/// enters or leaves a tunnel.
	/// </summary>
	bool lastInTunnel = false;
	
	GameObject sunlight2;
	
	GameObject sunlight1;
	/// <summary>
	/// The camera's FastBloom. It is only fetched when the camera follows this vehicle, so it stays
	/// null for other vehicles.
	/// </summary>
	FastBloom fb;
	GameObject cam;
	BloomSettings fastBloomSettings;
	/// <summary>
	/// Time of the next tunnel raycast. It is pushed 0.1 s ahead after each test.
	/// </summary>
	float nextTunnelTestTime = 0.1f;
	/// <summary>
	/// Seconds in a row with two or fewer wheels on the ground. Update builds it up, and once it
	/// reaches 3 s AutoResetUpsideDown starts pushing the vehicle.
	/// </summary>
	float potentialStuckTime;
	
    // mesh renderers of this vehicle that cast or receive shadows.
    private System.Collections.Generic.List<MeshRenderer> m_shadowedRenderers = new System.Collections.Generic.List<MeshRenderer>();
	
    void Awake()
    {	
       	// OnDestroy removes a new delegate for the same method. C# delegates with the same target
       	// and method compare equal, so the removal matches this registration.
       	Messenger<float>.AddListener("dragForce", new Callback<float>(DragForceHandler));
		cam = GameObject.FindGameObjectWithTag("MainCamera");
        if (cam)
			m_mainCameraSmoothFollowScript = cam.GetComponent<SmoothFollow>();
		// Set before InitSDK, so the SDK receives a rigidbody that already has its inertia.
		rigidbody.inertiaTensor = m_InertiaTensor;
		sunlight2 = GameObject.Find("_Sunlight2");
		sunlight1 = GameObject.Find("_Sunlight");
		GameObject fsettings = GameObject.Find("BloomSettings");
		if(fsettings)
			fastBloomSettings = fsettings.GetComponent<BloomSettings>();
		
        InitSDK();
		// Takes the spawn pose as the first reset pose, so a reset before any SetReset call
		// returns the vehicle to where it started.
		m_resetPosition.Set(transform.position.x,transform.position.y,transform.position.z);
		m_vehicle.m_resetPosition = m_resetPosition;
		// The spawn rotation goes with it, so a reset before any SetReset is a valid pose.
		m_vehicle.m_resetRotation = transform.rotation;
		
	    if(m_EnableSkidMarks)
		{
			// m_skidmarks starts as the inspector prefab and is replaced by a clone, so each
			// vehicle gets its own skidmark object.
			m_skidmarks = Instantiate(m_skidmarks,Vector3.zero,Quaternion.identity) as Skidmarks;
			
			// Initialize skidmark arrays
			for (int i = 0; i < m_lastSkid.Length; i++)
			{
				// Starting at -1 makes the first AddSkidMark for a wheel begin a new strip instead
				// of joining segment 0.
				m_lastSkid[i] = -1;
			}
			
			m_skidSmoke = m_skidmarks.GetComponentInChildren<ParticleEmitter>();
		}
		m_sound = GetComponent<VehicleSoundController>();
		if (m_sound)
			m_sound.Startup(!m_AI);
		m_soundNew = GetComponentInChildren<VehicleNewSoundController>();
		
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in renderers)
        {
            // if this MeshRenderer either casts or receives shadows, add it to our list of shadowed Renderers
            if (mr.castShadows || mr.receiveShadows)
                m_shadowedRenderers.Add(mr);
        }
		
		potentialStuckTime = 0.0f;
	}
	
	/// <summary>
	/// Applies the outdoor bloom values at start, but only when the camera follows this vehicle.
	/// Clearing fb afterwards makes CheckForTunnel fetch it again.
	/// </summary>
	void Start()
	{
		if (m_mainCameraSmoothFollowScript)
		{
			if(m_mainCameraSmoothFollowScript.target == gameObject.transform)
			{
				fb = cam.GetComponent<FastBloom>();
			}
			if(fb && fastBloomSettings)
			{
				fb.threshhold = fastBloomSettings.OutdoorThreshold;
				fb.intensity = fastBloomSettings.OutdoorIntensity;
				fb.blurSize = fastBloomSettings.OutdoorBlurSize;
			}
			fb = null;
		}
	}
	
	/// <summary>
	/// Deep-copies the inspector config into new SDK init objects, then calls Init once at the end.
	/// Differentials, rotatables, torque curve points, suspensions and wheels get new arrays here.
	/// Gear ratios and the per-wheel offset, steer, Ackerman, rake, suspension position and brake
	/// arrays are written into arrays the SDK init object already holds, so those must be at least
	/// as long as the source data.
	/// </summary>
	void InitSDK()
	{
		int i = 0;
		m_vehicle.rigidbody = rigidbody;
		m_vehicle.transform = transform;
		
		// Init Vehicle Object:
		m_vehicleInitSDK.m_centreOfMassOffset = m_VehicleInit.m_centreOfMassOffset;
		m_vehicleInitSDK.m_collisionFilter = m_VehicleInit.m_collisionFilter;
		
		// These need to match when first initialised
		m_vehicleInitSDK.m_numWheels = m_VehicleInit.m_wheelInit.Length;
		m_vehicleInitSDK.m_numDiffs = m_VehicleInit.m_differentialInit.m_diffs.Length;
		
		m_vehicleInitSDK.m_cornerBoost = m_VehicleInit.m_cornerBoost;
		m_vehicleInitSDK.m_accelBoost = m_VehicleInit.m_accelBoost;
		m_vehicleInitSDK.m_brakeBoost = m_VehicleInit.m_brakeBoost;
		
		// Init Differential:
		m_vehicleInitSDK.m_differentialInit.m_diffs = new Differential_Init_SDK[m_vehicleInitSDK.m_numDiffs];
		for(i=0;i<m_vehicleInitSDK.m_numDiffs;++i)
		{
			m_vehicleInitSDK.m_differentialInit.m_diffs[i] = new Differential_Init_SDK();
			m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_lsdLevel = m_VehicleInit.m_differentialInit.m_diffs[i].m_lsdLevel;
			m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_numRotatables = m_VehicleInit.m_differentialInit.m_diffs[i].m_numRotatables;
			// The inner loop runs to m_numRotatables, not to the length of the source array.
			// m_rotatableInit must therefore have at least that many entries.
			int numrot = m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_numRotatables;
			m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_rotatableInit = new RotatableDiff_Init_SDK[numrot];
				
			for(int j=0;j<numrot;++j)
			{
				m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_rotatableInit[j] = new RotatableDiff_Init_SDK();
				m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_rotatableInit[j].m_index = m_VehicleInit.m_differentialInit.m_diffs[i].m_rotatableInit[j].m_index;
				m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_rotatableInit[j].m_torqueRadius = m_VehicleInit.m_differentialInit.m_diffs[i].m_rotatableInit[j].m_torqueRadius;
				m_vehicleInitSDK.m_differentialInit.m_diffs[i].m_rotatableInit[j].m_rType = m_VehicleInit.m_differentialInit.m_diffs[i].m_rotatableInit[j].m_rType;
			}
		}
		
		// Init Engine:
		m_vehicleInitSDK.m_engineInit.m_engBraking = m_VehicleInit.m_engineInit.m_engBraking;
		m_vehicleInitSDK.m_engineInit.m_maxTorque = m_VehicleInit.m_engineInit.m_maxTorque;
		m_vehicleInitSDK.m_engineInit.m_momentInertia = m_VehicleInit.m_engineInit.m_momentInertia;
		m_vehicleInitSDK.m_engineInit.m_tickover = m_VehicleInit.m_engineInit.m_tickover;
		
		m_vehicleInitSDK.m_engineInit.m_torqueCurvePoint = new AngVelTorque_SDK[m_VehicleInit.m_engineInit.m_torqueCurvePoint.Length];
		for(i=0;i<m_VehicleInit.m_engineInit.m_torqueCurvePoint.Length;++i)
		{
			m_vehicleInitSDK.m_engineInit.m_torqueCurvePoint[i] = new AngVelTorque_SDK();
			m_vehicleInitSDK.m_engineInit.m_torqueCurvePoint[i].m_angVel = m_VehicleInit.m_engineInit.m_torqueCurvePoint[i].m_angVel;
			m_vehicleInitSDK.m_engineInit.m_torqueCurvePoint[i].m_torque = m_VehicleInit.m_engineInit.m_torqueCurvePoint[i].m_torque;
		}
		
		// Init Flight Control:
		m_vehicleInitSDK.m_flightControl.m_alignTorque = m_VehicleInit.m_flightControl.m_alignTorque;
		m_vehicleInitSDK.m_flightControl.m_ExtraG = m_VehicleInit.m_flightControl.m_ExtraG;
		m_vehicleInitSDK.m_flightControl.m_pitchDamping = m_VehicleInit.m_flightControl.m_pitchDamping;
		m_vehicleInitSDK.m_flightControl.m_pitchTorque = m_VehicleInit.m_flightControl.m_pitchTorque;
		m_vehicleInitSDK.m_flightControl.m_rollDamping = m_VehicleInit.m_flightControl.m_rollDamping;
		m_vehicleInitSDK.m_flightControl.m_rollTorque = m_VehicleInit.m_flightControl.m_rollTorque;
		m_vehicleInitSDK.m_flightControl.m_yawDamping = m_VehicleInit.m_flightControl.m_yawDamping;
		m_vehicleInitSDK.m_flightControl.m_yawTorque = m_VehicleInit.m_flightControl.m_yawTorque;
		
		// Init Gearbox:
		m_vehicleInitSDK.m_gearboxInit.m_finalDrive = m_VehicleInit.m_gearboxInit.m_finalDrive;
		m_vehicleInitSDK.m_gearboxInit.m_numGears = m_VehicleInit.m_gearboxInit.m_numGears;
		// This loop runs over the source ratio array's length, not m_numGears.
		for(i=0;i<m_VehicleInit.m_gearboxInit.m_gearRatio.Length;++i)
		{
			m_vehicleInitSDK.m_gearboxInit.m_gearRatio[i] = m_VehicleInit.m_gearboxInit.m_gearRatio[i];
		}
		m_vehicleInitSDK.m_gearboxInit.m_rotatableIndex = m_VehicleInit.m_gearboxInit.m_rotatableIndex;
		m_vehicleInitSDK.m_gearboxInit.m_rType = m_VehicleInit.m_gearboxInit.m_rType;
		m_vehicleInitSDK.m_gearboxInit.m_shiftDownAngVel = m_VehicleInit.m_gearboxInit.m_shiftDownAngVel;
		m_vehicleInitSDK.m_gearboxInit.m_shiftUpAngVel = m_VehicleInit.m_gearboxInit.m_shiftUpAngVel;
		
		// Init Steering:
		m_vehicleInitSDK.m_steeringInit.m_alignForwardsPC = m_VehicleInit.m_steeringInit.m_alignForwardsPC;
		m_vehicleInitSDK.m_steeringInit.m_angVelSteerEffectScalar = m_VehicleInit.m_steeringInit.m_angVelSteerEffectScalar;
		m_vehicleInitSDK.m_steeringInit.m_angVelSteeringScalar = m_VehicleInit.m_steeringInit.m_angVelSteeringScalar;
		m_vehicleInitSDK.m_steeringInit.m_maxSteerAngle = m_VehicleInit.m_steeringInit.m_maxSteerAngle;
		m_vehicleInitSDK.m_steeringInit.m_steerRate = m_VehicleInit.m_steeringInit.m_steerRate;
		m_vehicleInitSDK.m_steeringInit.m_steerReductionHalfSpeed = m_VehicleInit.m_steeringInit.m_steerReductionHalfSpeed;	
		m_vehicleInitSDK.m_steeringInit.m_yawAssist = m_VehicleInit.m_steeringInit.m_yawAssist;
		m_vehicleInitSDK.m_steeringInit.m_yawScale = m_VehicleInit.m_steeringInit.m_yawScale;
		
		// Init Traction Control:
		m_vehicleInitSDK.m_tractionInit.m_TCLevel = m_VehicleInit.m_tractionInit.m_TCLevel;
		m_vehicleInitSDK.m_tractionInit.m_TCMaxSlip = m_VehicleInit.m_tractionInit.m_TCMaxSlip;
		m_vehicleInitSDK.m_tractionInit.m_TCMinSlip = m_VehicleInit.m_tractionInit.m_TCMinSlip;
		
		// Init Suspension:
		m_vehicleInitSDK.m_suspensionInit = new Suspension_Init_SDK[m_VehicleInit.m_suspensionInit.Length];
		for(i=0;i<m_VehicleInit.m_suspensionInit.Length;++i)
		{
			m_vehicleInitSDK.m_suspensionInit[i] = new Suspension_Init_SDK();
			m_vehicleInitSDK.m_suspensionInit[i].m_axis = m_VehicleInit.m_suspensionInit[i].m_axis;
			m_vehicleInitSDK.m_suspensionInit[i].m_compressionDamping = m_VehicleInit.m_suspensionInit[i].m_compressionDamping;
			m_vehicleInitSDK.m_suspensionInit[i].m_currLength = m_VehicleInit.m_suspensionInit[i].m_currLength;
			m_vehicleInitSDK.m_suspensionInit[i].m_maxForce = m_VehicleInit.m_suspensionInit[i].m_maxForce;
			m_vehicleInitSDK.m_suspensionInit[i].m_maxLength = m_VehicleInit.m_suspensionInit[i].m_maxLength;
			m_vehicleInitSDK.m_suspensionInit[i].m_minLength = m_VehicleInit.m_suspensionInit[i].m_minLength;
			m_vehicleInitSDK.m_suspensionInit[i].m_preload = m_VehicleInit.m_suspensionInit[i].m_preload;
			m_vehicleInitSDK.m_suspensionInit[i].m_reboundDamping = m_VehicleInit.m_suspensionInit[i].m_reboundDamping;
			m_vehicleInitSDK.m_suspensionInit[i].m_springConst = m_VehicleInit.m_suspensionInit[i].m_springConst;
			m_vehicleInitSDK.m_suspensionInit[i].m_springRate = m_VehicleInit.m_suspensionInit[i].m_springRate;
			m_vehicleInitSDK.m_suspensionInit[i].m_sprungMass = m_VehicleInit.m_suspensionInit[i].m_sprungMass;
		}
		
		// Init Wheels:
		m_vehicleInitSDK.m_wheelInit = new Wheel_Init_SDK[m_VehicleInit.m_wheelInit.Length];
		for(i=0;i<m_VehicleInit.m_wheelInit.Length;++i)
		{
			m_vehicleInitSDK.m_wheelInit[i] = new Wheel_Init_SDK();
			m_vehicleInitSDK.m_wheelInit[i].m_damping = m_VehicleInit.m_wheelInit[i].m_damping;
			m_vehicleInitSDK.m_wheelInit[i].m_frictionCoef = m_VehicleInit.m_wheelInit[i].m_frictionCoef;
			m_vehicleInitSDK.m_wheelInit[i].m_mass = m_VehicleInit.m_wheelInit[i].m_mass;
			m_vehicleInitSDK.m_wheelInit[i].m_maxGripSpringForce = m_VehicleInit.m_wheelInit[i].m_maxGripSpringForce;
			m_vehicleInitSDK.m_wheelInit[i].m_maxSpringForce = m_VehicleInit.m_wheelInit[i].m_maxSpringForce;
			m_vehicleInitSDK.m_wheelInit[i].m_momentInertia = m_VehicleInit.m_wheelInit[i].m_momentInertia;
			m_vehicleInitSDK.m_wheelInit[i].m_radius = m_VehicleInit.m_wheelInit[i].m_radius;
			m_vehicleInitSDK.m_wheelInit[i].m_springConst = m_VehicleInit.m_wheelInit[i].m_springConst;	
		}
		
		// Init Rest of Arrays
		for(i=0;i<m_VehicleInit.m_wheelInit.Length;++i)
		{
			m_vehicleInitSDK.m_wheelOffset[i] = m_VehicleInit.m_wheelOffset[i];
			m_vehicleInitSDK.m_wheelSteerRatio[i] = m_VehicleInit.m_wheelSteerRatio[i];
			m_vehicleInitSDK.m_wheelAckerman[i] = m_VehicleInit.m_wheelAckerman[i];
			m_vehicleInitSDK.m_suspensionRake[i] = m_VehicleInit.m_suspensionRake[i];
			m_vehicleInitSDK.m_suspensionPos[i] = m_VehicleInit.m_suspensionPos[i];
			m_vehicleInitSDK.m_maxBrakeTorque[i] = m_VehicleInit.m_maxBrakeTorque[i];
		}
		
		// Single values
		m_vehicleInitSDK.m_yawTorqueScalar = m_VehicleInit.m_yawTorqueScalar;
		m_vehicleInitSDK.m_internalPhysicsLoop = m_VehicleInit.m_internalPhysicsLoop;
		m_vehicleInitSDK.m_SDKPhysicsLoop = m_VehicleInit.m_SDKPhysicsLoop;
		
		// Do Init on SDK
		m_vehicle.Init(m_vehicleInitSDK);		
	}

    void OnDestroy()
    {
		// Unregisters the handler so the Messenger no longer calls into a destroyed component. The
		// rest of this method drops references.
		Messenger<float>.RemoveListener("dragForce", new Callback<float>(DragForceHandler));
		m_VehicleInit=null;
		System.Array.Clear(m_WheelTransforms, 0, m_WheelTransforms.Length);
		m_WheelTransforms = null;
		m_mainCameraSmoothFollowScript = null;
		m_skidmarks = null;
		System.Array.Clear(m_lastSkid, 0, m_lastSkid.Length);
		System.Array.Clear(m_lastEmitPosition, 0, m_lastEmitPosition.Length);
		System.Array.Clear(m_lastEmitTime, 0, m_lastEmitTime.Length);
		System.Array.Clear(m_skidmarkTime, 0, m_skidmarkTime.Length);
		m_lastSkid = null;
        m_lastEmitPosition = null;
    	m_lastEmitTime = null;
    	m_skidmarkTime = null;
		m_vehicle = null;
		m_vehicleInitSDK = null;
		m_sound = null;
		m_soundNew = null;
		m_skidSmoke = null;
		m_shadowedRenderers.Clear();
		m_shadowedRenderers = null;
		sunlight2 = null;
		sunlight1 = null;
		fb = null;
		cam = null;
		fastBloomSettings = null;
    }
	
	/// <summary>
	/// Stores the pose the SDK uses when it performs a reset.
	/// </summary>
	public void SetReset(Quaternion rotation, Vector3 pos)
	{
		m_vehicle.m_resetPosition = pos;
		m_vehicle.m_resetRotation = rotation;
	}
	
	/// <summary>
	/// Works in two phases. First it arms once two or more wheels are down and speed is above 1.
	/// After that it requests a reset whenever fewer than two wheels are down and speed is below 1.
	/// For example, a car flipped at speed 0.3 with no wheels down sets m_Reset. Nothing happens
	/// while the game is paused at timeScale 0.
	/// </summary>
	void AutoResetUpsideDown()
	{
		bool doReset = false;
	
		if (Time.timeScale > 0)
		{
			if(!canReset)
			{
				if ((m_vehicle.m_VehicleState.m_wheelsOnGroundCtr >= 2) && (m_vehicle.m_ChassisState.m_speed > 1f))
				{
					canReset = true;
					m_startResetTime = 4f;
				}
			}
			
			else
			{			
				if ((m_vehicle.m_VehicleState.m_wheelsOnGroundCtr < 2) && (m_vehicle.m_ChassisState.m_speed < 1f))
				{
					doReset = true;
				}
				
				// Two wheels down counts toward potentialStuckTime but does not trigger the push.
				// The push needs fewer than two wheels down.
				if(potentialStuckTime >= 3.0f && m_vehicle.m_VehicleState.m_wheelsOnGroundCtr < 2)
				{
					// The impulse opposes the current velocity. A velocity of (0,0,2) gives
					// (0,0,-100). It repeats on each call while the condition holds, because
					// potentialStuckTime is not reset here.
					Vector3 pushForce = m_vehicle.m_ChassisState.m_vel * -50f;	
					m_vehicle.rigidbody.AddForce(pushForce, ForceMode.Impulse);
				}
			}
			
			if(doReset)
				m_vehicle.m_Input.m_Reset = true;
		}
	}
	
	/// <summary>
	/// Unity calls this each physics step while the body touches another collider. Reset checks
	/// therefore run only while the vehicle is in contact with something.
	/// </summary>
	void OnCollisionStay(Collision collision)
	{	
		AutoResetUpsideDown();
	}
	
	/// <summary>
	/// For each wheel, adds a skidmark segment, skid sound and smoke while the wheel slides
	/// sideways. A running skid adds segments at most once every 0.02 s.
	/// </summary>
	void UpdateSkidMarks()
	{
        for (int i = 0; i < m_vehicle.m_numWheels; ++i)
        {
			// This gate only holds back a skid that is already running. A wheel with no skid is
			// tested every frame, so a new skid starts at once.
			if (m_skidmarkTime[i]<0.02f && m_lastSkid[i] != -1)
			{
				m_skidmarkTime[i]+=Time.deltaTime;
				continue;
			}
			else
			{
				m_skidmarkTime[i]=0f;
	
			    // Sideways wheel speed above 15 counts as a skid. An x of -20 gives a slippiness
			    // of 5, a skid volume of Clamp01(0.5) = 0.5, and a smoke size factor of Clamp(0.5,
			    // 0.5, 1) = 0.5.
			    float slippiness = Mathf.Abs(m_vehicle.m_VehicleState.m_wheelVelocity[i].x)-15f;
				// Using slipRatio seemed nice - however if we have bad vehicle control then has an detrimental effect.
				if (slippiness > 0.0f && m_vehicle.m_VehicleState.m_wheelOnGround[i] && m_vehicle.m_VehicleState.m_wheelSlipRatio[i] > 0.3f)
	            {
		            Vector3 pos = m_vehicle.m_VehicleState.m_wheelCollisionInfo[i].m_contactPos;
					Vector3 normal = m_vehicle.m_VehicleState.m_wheelCollisionInfo[i].m_normal;
					
					// Passing the previous segment index joins the new segment to it. The returned
					// index is stored for the next call.
					int lastSkid = m_skidmarks.AddSkidMark(pos, normal, 0.5f, m_lastSkid[i]);
					// Worked out before m_lastSkid is overwritten, because afterwards it would
					// always be true.
					bool continuingSkid = m_lastSkid[i] != -1;
		            m_lastSkid[i] = lastSkid;
			
					if (m_sound)
	                	m_sound.Skid(true, Mathf.Clamp01(slippiness * 0.1f));
					if(m_soundNew)
					{
					    m_soundNew.Skid(true, Mathf.Clamp01(slippiness * 0.1f));
				    }

					//Now do smoke.
	                // Do particle smoke
	                Vector3 emitVelocity = transform.TransformDirection(m_skidSmoke.localVelocity) + m_skidSmoke.worldVelocity;
	                // A skid that goes on from the last segment fills the way from the last emit
	                // point. A new skid emits a single puff with no interpolation, as its last emit
	                // point and time belong to an earlier skid.
	                if (continuingSkid)
	                {
	                    // Emission intensity turns time into particle counts. With intensity 10, a
	                    // last emit at 2.00 and now 2.05, distanceTime is 20 and emitTime is 20.5.
	                    // CeilToInt gives 21 - 20 = 1, so j runs 0..1 and interpolation is 0 and
	                    // then 1, which produces two puffs placed from the last emit point to pos.
	                    float intensity = Random.Range(m_skidSmoke.minEmission, m_skidSmoke.maxEmission);
	                    float distanceTime = m_lastEmitTime[i] * intensity;
						float emitTime = Time.time * intensity;
						int numParticles = Mathf.CeilToInt(emitTime) - Mathf.CeilToInt(distanceTime);
						int emitLoopTime = Mathf.CeilToInt(distanceTime);
						
						for (int j=0; j<=numParticles; j++)
						{
							float interpolation = Mathf.InverseLerp(distanceTime, emitTime, emitLoopTime + j);
							
		                    m_skidSmoke.Emit(Vector3.Lerp(m_lastEmitPosition[i], pos, interpolation) + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)),
		                                     emitVelocity + m_vehicle.m_VehicleState.m_wheelVelocity[i]*0.05f, // Offset by wheel velocity to give more movement (as currently particles just move forward only)
		                                     Random.Range(m_skidSmoke.minSize, m_skidSmoke.maxSize) * Mathf.Clamp(slippiness * 0.1f, 0.5f, 1f),
		                                     Random.Range(m_skidSmoke.minEnergy, m_skidSmoke.maxEnergy),
		                                     Color.white);
						}
	                }
	                else
	                {
	                    m_skidSmoke.Emit(pos + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)),
	                                     emitVelocity + m_vehicle.m_VehicleState.m_wheelVelocity[i]*0.05f, // Offset by wheel velocity to give more movement (as currently particles just move forward only)
	                                     Random.Range(m_skidSmoke.minSize, m_skidSmoke.maxSize) * Mathf.Clamp(slippiness * 0.1f, 0.5f, 1f),
	                                     Random.Range(m_skidSmoke.minEnergy, m_skidSmoke.maxEnergy),
	                                     Color.white);
	                }
	                // Saved only when smoke was emitted, so the next continuing skid interpolates
	                // from here.
	                m_lastEmitPosition[i] = pos;
	                m_lastEmitTime[i] = Time.time;
	            }
	            else 
	            {
					// Ends the strip so the next skid on this wheel starts fresh, and stops the
					// skid sound.
					m_lastSkid[i] = -1;
					
					if (m_sound)
	                	m_sound.Skid(false, 0);
					if(m_soundNew)
					{
				    	m_soundNew.Skid(false, 0);
					}

		        }
			}
        }
	}
	
	/// <summary>
	/// The boost flags and the tunnel state are set before m_vehicle.Update, so the SDK sees them
	/// in the same frame.
	/// </summary>
	void Update()
	{		
		m_vehicle.m_useAccelBoost = m_useAccelBoost;
		m_vehicle.m_useBrakeBoost = true;
		CheckForTunnel();
		m_vehicle.Update();
		
		if (Time.timeScale > 0)
		{
			if(m_vehicle.m_VehicleState.m_wheelsOnGroundCtr <= 2)
			{
				potentialStuckTime+=Time.deltaTime;
			}
			
			else
			{
				potentialStuckTime = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Casts a ray 100 units straight up against layer 10 (mask 1 &lt;&lt; 10). A hit means a
	/// tunnel roof is overhead. Bloom and tunnel sound change only on the frame the state flips,
	/// but the sunlights are set on every test.
	/// </summary>
	public void CheckForTunnel()
	{
		if(Time.time > nextTunnelTestTime)
		{
			bool inTunnel = false;
			
			LayerMask TunnelLayerMask = 1 << 10;
			if(Physics.Raycast(transform.position, Vector3.up, 100, TunnelLayerMask))
			{
				if(!lastInTunnel)
				{
					Tunnel(true, 0.1f);
					if(m_mainCameraSmoothFollowScript.target == gameObject.transform)
					{
						fb = cam.GetComponent<FastBloom>();
					}
					// fb is only non-null here when this vehicle is the camera's target, so other
					// vehicles change sound but not bloom.
					if(fb && fastBloomSettings)
					{
						fb.threshhold = fastBloomSettings.IndoorThreshold;
						fb.intensity = fastBloomSettings.IndoorIntensity;
						fb.blurSize = fastBloomSettings.IndoorBlurSize;
					}
				}
				inTunnel = true;
				lastInTunnel = true;
			}
			
			else
			{
				if(lastInTunnel)
				{
					Tunnel(false, 0.1f);
					if(m_mainCameraSmoothFollowScript.target == gameObject.transform)
					{
						fb = cam.GetComponent<FastBloom>();
					}
					if(fb && fastBloomSettings)
					{
						fb.threshhold = fastBloomSettings.OutdoorThreshold;
						fb.intensity = fastBloomSettings.OutdoorIntensity;
						fb.blurSize = fastBloomSettings.OutdoorBlurSize;
					}
				}
				lastInTunnel = false;
			}
			
			// Sunlights are switched only by the vehicle the camera follows.
			if (m_mainCameraSmoothFollowScript && m_mainCameraSmoothFollowScript.target == gameObject.transform)
			{
				if (inTunnel)
				{
					if (sunlight2)
					sunlight2.SetActive(true);
					if (sunlight1)
					sunlight1.SetActive(false);
				}
				else
				{
					if (sunlight2)
					sunlight2.SetActive(false);
					if (sunlight1)
					sunlight1.SetActive(true);
				}
			}
			// Limits the raycast to one every 0.1 s instead of every frame.
			nextTunnelTestTime = Time.time + 0.1f;
		}
	}
	
	/// <summary>
	/// Forwards the tunnel state and fade time to whichever sound controllers exist.
	/// </summary>
	public void Tunnel(bool inTunnel, float fadeTime)
	{
		if (m_sound)
        	m_sound.Tunnel(inTunnel, fadeTime);
		if(m_soundNew)
		{
	    	m_soundNew.Tunnel(inTunnel, fadeTime);
		}
	}
	
	/// <summary>
	/// The drag impulse is added before the SDK step so that step includes it. The wheel models are
	/// placed after the step so they match the new state.
	/// </summary>
	public void FixedUpdate()
	{
		ApplyDraggingForce();
		m_vehicle.FixedUpdate();
		SetGraphicalWheelTransform();
	}
	
	/// <summary>
	/// Runs after Update has stepped the SDK, so skidmarks use this frame's wheel state.
	/// </summary>
	public void LateUpdate()
	{
		if (m_EnableSkidMarks)
		{
			UpdateSkidMarks();
		}
	}
	
	/// <summary>
	/// If the number of wheel models differs from the SDK wheel count, none of them are moved.
	/// </summary>
	void SetGraphicalWheelTransform()
	{
		if(m_vehicle.m_numWheels == m_WheelTransforms.Length)
		{
			for(int i=0;i<m_vehicle.m_numWheels;++i)
			{	
				// Set world position of the wheel
				m_WheelTransforms[i].position = m_vehicle.m_Wheel[i].m_hubPos;
				
				// Set world rotation of the wheel
				m_WheelTransforms[i].rotation = VehicleSDK.QuaternionFromMatrix(m_vehicle.m_VehicleState.m_worldWheelTransform[i]);
			}
		}
	}
	
	/// <summary>
	/// Projects the target onto the plane through currentT at right angles to its up axis. It then
	/// returns the sine of the signed angle to that point, positive to the right. A target 3 to the
	/// right and 4 ahead gives 3 / 5 = 0.6. A target straight above or below makes the adjacent
	/// side 0, and the division gives NaN or infinity.
	/// </summary>
	private float GetSineAngle(Transform currentT, Transform targetT)
	{ 
		Vector3 targetV = targetT.position; 
		Vector3 currentV = currentT.position; 
		Vector3 localUpV = currentT.up; 
		Vector3 localRightV = currentT.right;
		Vector3 targetLocal = targetV - currentV; 
		float height = -Vector3.Dot(targetLocal, localUpV); 
		Vector3 targetFlat = targetV + height * localUpV; 
		Vector3 flatLocal = targetFlat - currentV; 
		float adjacent = flatLocal.magnitude; 
		float rightDot = Vector3.Dot(flatLocal, localRightV); 
		float sineOfAngle = rightDot / adjacent; 
		return sineOfAngle; 
	} 

    /// <summary>
    /// Adds the drag impulse along the chassis forward vector once per physics step, but only for
    /// the player and only when exactly four wheels are on the ground. A negative m_dragForce
    /// pushes backward.
    /// </summary>
    void ApplyDraggingForce()
    {
        if (!m_AI && m_dragForce != 0.0f)
        {
			int onGroundCtr = 0;
			for (int i = 0; i < m_vehicle.m_numWheels; ++i)
			{
				if (m_vehicle.m_VehicleState.m_wheelOnGround[i]) ++onGroundCtr;
			}
			
			if (onGroundCtr == 4)
			{
				Vector3 force = m_vehicle.m_ChassisState.m_forwardVec * m_dragForce;
				m_vehicle.rigidbody.AddForce(force, ForceMode.Impulse);
			}
        }
    }
  
    /// <summary>
    /// AI vehicles ignore the message, so their m_dragForce stays 0.
    /// </summary>
    void DragForceHandler(float dragForce)
    {
        if (!m_AI) {
            m_dragForce = dragForce;
        }
    }
	
}
