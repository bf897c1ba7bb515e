/*
 * Steers an AI car toward a point on a racing spline, shifted sideways by an offset. Start gathers
 * the vehicle, input, PID and spline components, and a start-race message turns on the work in
 * Update. Each frame Update reads the car's chassis frame and the spline points. GetSineAngle
 * turns these into a signed heading error and clamps the shared offset to the spline width. The
 * PID then turns that error into the steering value handed to AI_Input.
 */
using UnityEngine;

public class AI_Steering : MonoBehaviour
{
    private AI_Input        m_AI_Input;
    private Vehicle         m_Vehicle;
    private PID_Controller  m_PID;
    private AI_GetNearestSplinePoint m_aiSpline;
    private float angle = 0;
    
    private Quaternion orientationAHead;
    /// <summary>
    /// This is the wanted sideways offset from the spline, along the spline's right axis. Once
    /// GetSineAngle has run, it stays within -width.x to width.y.
    /// </summary>
    private float m_splineOffsetTarget = 0.0f;

    private float distToSpl = 0.0f;

    /// <summary>
    /// This is set only by the start-race message. Until then Update leaves the steering input
    /// untouched.
    /// </summary>
    private bool startRace = false;

    private Vector2 width;

    private bool firstTime = true;



    void Start () 
    {
        m_Vehicle = gameObject.transform.parent.GetComponent<LogicInputOutput>().VehicleObject.GetComponent<Vehicle>();
        m_AI_Input = gameObject.GetComponentInChildren<AI_Input>();
        m_PID = gameObject.GetComponentInChildren<PID_Controller>();
        m_aiSpline = gameObject.transform.parent.GetComponentInChildren<AI_GetNearestSplinePoint>();
    }

    public void OnEnable()
    {
        Messenger<float>.AddListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
    }

    public void OnDisable()
    {
        Messenger<float>.RemoveListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
    }

    void OnDestroy()
    {
        m_AI_Input = null;
        m_Vehicle = null;
        m_PID = null;
        m_aiSpline = null;
    }

    void StartRaceMessageHandler(float v)
    {
        startRace = true;
    }

    public float GetSteeringAngle()
    {
        return angle;
    }

    public float GetOffset()
    {
        return m_splineOffsetTarget;
    }

    public void SetOffset(float offset)
    {
        m_splineOffsetTarget = offset;
    }

    public float GetDistToSpline()
    {
        return distToSpl;
    }

    void Update () 
	{
        if (startRace)
        {
            Vector3 nearestPointAhead = m_aiSpline.GetNearestPointAhead();

            Vector3 nearestPoint = m_aiSpline.GetNearestPoint();

            width = m_aiSpline.GetWidth();
            orientationAHead = m_aiSpline.GetOrientationSpline();
            Vector3 forward = m_Vehicle.m_vehicle.m_ChassisState.m_forwardVec;
            Vector3 right = m_Vehicle.m_vehicle.m_ChassisState.m_rightVec;
            Vector3 up = m_Vehicle.m_vehicle.m_ChassisState.m_upVec;
            Vector3 pos = m_Vehicle.m_vehicle.m_ChassisState.m_pos;
            angle = -GetSineAngle(pos, nearestPointAhead, up, right, forward, nearestPoint);

            // The error is recorded with the frame time so the PID can work over time. Its output
            // is negated before it is applied.
            m_PID.Record(angle, Time.deltaTime);

            float output = -m_PID.GetOutput();

            m_AI_Input.SetSteering(output);
        }

	}

    void FixedUpdate()
    {
    }


    float GetSineAngle(Vector3 currentT, Vector3 targetT, Vector3 up, Vector3 right, Vector3 forward, Vector3 nearestT)
    {


        Vector3 side = orientationAHead * Vector3.right;
        Vector3 offsetFromSpline = side * m_splineOffsetTarget;

        Vector3 offsetTarget = targetT + offsetFromSpline;

        // The target's height above or below the car, along the car's up, is taken off, so the
        // target lies in the car's plane.
        float heightOffset = -Vector3.Dot(offsetTarget - currentT, up);
        Vector3 aheadPoint = offsetTarget + heightOffset * up;

        Vector3 toAheadPoint = aheadPoint - currentT;

        float distance = toAheadPoint.magnitude;

        float lateral = (Vector3.Dot(toAheadPoint, right)) ;


        // Lateral over distance is the sine of the heading error. For example, a target 10 units
        // away and 5 to the right gives 0.5, about 30 degrees, and is positive for targets on the
        // right.
        float sineAngle = lateral / distance;

        Vector3 fromNearest = (currentT - nearestT);

        // This is the car's signed distance from the nearest spline point, measured along the
        // spline's sideways axis.
        float sidewaysDist = Vector3.Dot(fromNearest, side);

        distToSpl = sidewaysDist;


        // On the first call the offset is set to where the car already sits, so it keeps its
        // starting lane instead of heading for the centre line.
        if (firstTime)
        {
            firstTime = false;
            m_splineOffsetTarget = Mathf.Clamp(sidewaysDist, -width.x, width.y);
        }

        // The clamp runs on every call, so values from SetOffset are bounded too. For example, a
        // width of (3, 4) allows offsets from -3 to 4.
        m_splineOffsetTarget = Mathf.Clamp(m_splineOffsetTarget, -width.x , width.y);

        return sineAngle;

    }

    /// <summary>
    /// Returns the Atan2 of the car's forward projected on the spline's side span and on the
    /// segment from targetT1 to targetT2. That segment is first pulled back by 15% of the car's
    /// sideways distance from targetT2.
    /// </summary>
    float GetSineAngle2(Vector3 currentT, Vector3 targetT1, Vector3 targetT2, Vector3 up, Vector3 right, Vector3 forward)
    {

        Vector3 dir = (targetT2 - targetT1);

        Vector3 sideSpan = orientationAHead * Vector3.right * dir.magnitude;
        Vector3 sideDir = sideSpan.normalized;

        Debug.DrawLine(targetT2, targetT2 + sideSpan * 10, Color.red);

        Vector3 fromTarget = currentT - targetT2;

        float sideways = Vector3.Dot(fromTarget, sideDir);

        sideDir *= 0.15f * sideways;


        dir -= sideDir;

        float dLateral =  -Vector3.Dot(forward, sideSpan);

        float dLatDot = Vector3.Dot(forward, dir);


        float angle = Mathf.Atan2(dLateral, dLatDot);

        return angle;

    }


    /// <summary>
    /// Divides all four components by their Euclidean length, giving a unit quaternion.
    /// </summary>
    void NormalizeQuaternion(ref Quaternion q)
    {
        float sum = 0;
        for (int i = 0; i < 4; ++i)
            sum += q[i] * q[i];
        float magnitudeInverse = 1 / Mathf.Sqrt(sum);
        for (int i = 0; i < 4; ++i)
            q[i] *= magnitudeInverse;
    }





}
