using UnityEngine;


/// <summary>
/// Setup data for one vehicle, filled in the Inspector. It holds settings only and runs no physics
/// itself.
/// </summary>
public class VehicleInit : MonoBehaviour 
{
	public int	m_numWheels;

	/// <summary>
	/// The per-wheel arrays start with four entries whatever m_numWheels says. Keep their lengths
	/// in step with m_wheelInit and the wheel count.
	/// </summary>
	public Vector3[] m_suspensionPos = new Vector3[4];
	public float[]	m_suspensionRake = new float[4];
	public float[]	m_wheelSteerRatio = new float[4];
	public float[]	m_wheelAckerman = new float[4];
	public float[]	m_wheelOffset = new float[4];
	public float[] m_maxBrakeTorque = new float[4];
	
	public Wheel_Init_SDK[]	m_wheelInit;
	
	public Suspension_Init_SDK[] m_suspensionInit;
	
	// * InternalPhysicsLoop is the amount of times to run the internal physics loop *
	public int		m_internalPhysicsLoop = 12;
	/// <summary>
	/// Number of differentials. It is kept separately from m_differentialInit, which holds a single
	/// setting.
	/// </summary>
	public int      m_numDiffs;
	
	// * SDKPhysicsLoop is the amount of times to run the SDK physics loop *
	public int		m_SDKPhysicsLoop = 18;
	
	// * GearboxInit holds the initialisation details of the the vehicles gearbox *
	public Gearbox_Init_SDK	m_gearboxInit;
	
	// * EngineInit holds the initialisation details of the the vehicles engine *
	public Engine_Init_SDK	m_engineInit;
		
	// * DifferentialInit_Centre is the type of differential to be used for the centre differential *
	public Main_Diff_Init_SDK	m_differentialInit;
		
	// * TractionControlInit is the type of traction control the vehicle should use *
	public Traction_Control_Init_SDK		m_tractionInit;
		
	// * SteeringInit *    
	public Steering_Init_SDK m_steeringInit;

	public FlightControl_Init_SDK m_flightControl;
	
	// * Car vs plane settings *    
	public float m_cornerBoost = 2.0f;
	public float m_accelBoost = 10.0f;
	public float m_brakeBoost = 10.0f;
    public float m_yawTorqueScalar = 0.0f;
    public int m_collisionFilter = 0;
    public int m_vehicleTypeEnum = 0;
    /// <summary>
    /// The offset is measured from the bounding-box centre, so a zero vector leaves the centre of
    /// mass at the middle of the box.
    /// </summary>
    public Vector3 m_centreOfMassOffset = new Vector3(0.0f, 0.0f, 0.0f); // centre of mass offset relative to the centre of the vehicle's bounding box

    /// <summary>
    /// Drops every reference so the setup objects and arrays stay unreachable from this component
    /// after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        m_wheelInit = null;
        m_suspensionInit = null;
		m_gearboxInit = null;
		 m_engineInit = null;
		m_differentialInit = null;
		m_tractionInit = null;
		m_steeringInit = null;
        m_flightControl = null;

        m_suspensionPos = null;
        m_suspensionRake = null;
        m_wheelSteerRatio = null;
        m_wheelAckerman = null;
        m_wheelOffset = null;
        m_maxBrakeTorque = null; 
    }
}
