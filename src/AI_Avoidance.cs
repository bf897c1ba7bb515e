/*
 * Steers a computer-driven car around rival cars by shifting the sideways offset its steering
 * component keeps from the track spline. Rival cars arrive by message and are stored in parallel
 * lists. For non-player cars, each Update runs PreCalc, which measures every rival inside a window
 * along the track and files the nearest into slots: ahead, ahead-left, ahead-right, alongside left
 * or right, and behind. AvoidVehicles packs the filled ahead and alongside slots into a five-bit
 * code, and AvoidanceAction maps that code to moves, often by calling itself for simpler codes
 * after closing a side of the centre-ahead car. Moves end in SetTargetOffset, which eases the
 * offset part of the way to a target; when only m_returnToLine is left set, ReturnToLine eases it
 * back toward zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lives on a child of the car's root object: Start and the message handler both go through
/// transform.parent, to find the car's other components and to recognise the car's own
/// announcement.
/// </summary>
public class AI_Avoidance : MonoBehaviour
{
    /// <summary>
    /// Components found under the same parent in Start. Unity runs Start before the first Update,
    /// so the per-frame code can read them, but a message arriving between OnEnable and Start only
    /// touches the lists.
    /// </summary>
    AI_GetNearestSplinePoint m_aiSpline = null;
    LogicInfo m_LogicInfo;
    LogicInputOutput m_inputOutputLObj;
    AI_Steering m_steering = null;
    /// <summary>
    /// Three parallel lists that ListVehiclesMessageHandler fills together, so index i in each
    /// refers to the same rival car.
    /// </summary>
    List<GameObject> listCompetitorsObjects;
    List<LogicInfo> listCompetitorsLogicInfo;
    List<Vehicle> listCompetitorsVehicles;
    /// <summary>
    /// Set by branches that see no threat or give up on a pass. ReturnToLine acts only if it is
    /// still true after AvoidVehicles, and every SetTargetOffset call clears it, so the last branch
    /// to set or clear it in a frame wins.
    /// </summary>
    private bool m_returnToLine;
    /// <summary>
    /// Easing time given to SetTargetOffset on the way back to the line; UpdateAvoidance and
    /// ReturnToLine overwrite it before each use, so the starting value of 6 is never used for a
    /// move.
    /// </summary>
    private float m_returnToLineSeconds = 6.0f;
    /// <summary>
    /// Target offset for ReturnToLine. Nothing in this class writes it, so it stays 0, meaning no
    /// sideways shift from the spline.
    /// </summary>
    private float m_returnToOffset = 0.0f;
    /// <summary>
    /// Last target and last offset written by SetTargetOffset. Each call reloads the current value
    /// from the steering component, so these carry nothing from one call to the next.
    /// </summary>
    private float m_TargetOffset = 0.0f;
    private float m_CurrentTargetOffset = 0.0f;


    //EACH CAR
    AvoidCar m_InfrontDirectly = new AvoidCar();
    /// <summary>
    /// Per-frame slots, together with m_InfrontDirectly, reset at the start of PreCalc. Each slot
    /// holds a copy of the nearest rival in its region. m_Infront also carries the left and right
    /// constraint flags that AvoidanceAction sets before it calls AvoidInfront.
    /// </summary>
    AvoidCar m_Infront = new AvoidCar();
    AvoidCar m_InfrontLeft = new AvoidCar();
    AvoidCar m_InfrontRight = new AvoidCar();
    AvoidCar m_AlongsideLeft = new AvoidCar();
    AvoidCar m_AlongsideRight = new AvoidCar();
    AvoidCar m_Behind = new AvoidCar();
    /// <summary>
    /// Scratch record, refilled for each rival in PreCalc and then copied field by field into a
    /// slot, so no slot ever points at the scratch object itself.
    /// </summary>
    AvoidCar m_Test = new AvoidCar();


    /// <summary>
    /// Degree and radian helpers used by the cone tests in PreCalc.
    /// </summary>
    private static float DEGTORAD(float a) { return a * Mathf.Deg2Rad; }
    private static float RADTODEG(float a) { return a * Mathf.Rad2Deg; }

    /// <summary>
    /// The lists are built here and not in Start because Unity runs Awake before OnEnable, and the
    /// listener registered in OnEnable can deliver cars before Start runs.
    /// </summary>
    void Awake() {
        listCompetitorsObjects = new List<GameObject>();
        listCompetitorsLogicInfo = new List<LogicInfo>();
        listCompetitorsVehicles = new List<Vehicle>();
    }
    // Use this for initialization
    void Start()
    {
        // GetComponentInChildren on the parent searches the parent itself and all its descendants,
        // so components on this object's siblings are found too.
        m_aiSpline = transform.parent.GetComponentInChildren<AI_GetNearestSplinePoint>();
        m_LogicInfo = transform.parent.GetComponentInChildren<LogicInfo>();
        m_inputOutputLObj = transform.parent.GetComponent<LogicInputOutput>();
        m_steering = transform.parent.GetComponentInChildren<AI_Steering>();
    }

    public void OnEnable()
    {
        // Subscribes only while enabled. OnDisable removes the same handler, so a disabled
        // component stops collecting rivals, and the ones already in the lists stay there.
        Messenger<GameObject>.AddListener(Config.LIST_VEHICLES_MESSAGE, ListVehiclesMessageHandler);
    }
    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener(Config.LIST_VEHICLES_MESSAGE, ListVehiclesMessageHandler);
    }

    /// <summary>
    /// Unity calls OnDisable before OnDestroy, so the listener is already gone by the time the
    /// lists are cleared and nulled here, and a late announcement cannot reach a null list.
    /// </summary>
    void OnDestroy()
    {
        m_aiSpline = null;
        m_LogicInfo = null;
        m_inputOutputLObj = null;
        m_steering = null;
        listCompetitorsObjects.Clear();
        listCompetitorsLogicInfo.Clear();
        listCompetitorsVehicles.Clear();
        listCompetitorsObjects = null;
        listCompetitorsLogicInfo = null;
        listCompetitorsVehicles = null;
        m_InfrontDirectly = null;
        m_Infront = null;
        m_InfrontLeft = null;
        m_InfrontRight = null;
        m_AlongsideLeft = null;
        m_AlongsideRight = null;
        m_Behind = null;
        m_Test = null;
    
    }

    /// <summary>
    /// Handles each announced car. This component's own car, its parent object, is skipped so it
    /// never avoids itself. Every other car is appended to all three lists at once, which keeps
    /// their indices aligned; there is no duplicate check, so a car announced twice is stored twice
    /// and scanned twice each frame.
    /// </summary>
    void ListVehiclesMessageHandler(GameObject car)
    {
        if (gameObject.transform.parent.gameObject.Equals(car))
        {
            return;
        }
        listCompetitorsObjects.Add(car);
        listCompetitorsLogicInfo.Add(car.GetComponentInChildren<LogicInfo>());
        // Reaches the Vehicle through LogicInputOutput.VehicleObject, so an announced car needs a
        // LogicInputOutput on its root object as well as a LogicInfo somewhere below it.
        listCompetitorsVehicles.Add(car.GetComponent<LogicInputOutput>().VehicleObject.GetComponent<Vehicle>());
    }


    /// <summary>
    /// Signed gap from sample to testSample on a looped track whose positions run over a lap of
    /// length 1, wrapped into the range -0.5 to 0.5 so the shorter way round the loop wins. A
    /// positive result means testSample is ahead. Example: testSample 0.05 and sample 0.95 give
    /// -0.9; that is below -0.5, so 1 is added and the result is 0.1, which puts the other car a
    /// tenth of a lap ahead, just across the start line.
    /// </summary>
    float DistanceInfrontBehindF(float testSample, float sample)
    {
        float dist = testSample;
        dist = dist - sample;
        float wrapSample = 1;
        float wrapThreshold = 0.5f;

        // For inputs inside 0 to 1 the raw difference lies between -1 and 1, so one wrap is
        // enough; the second step only matters when an input lies outside that range and the
        // difference goes past 1.5.
        if (dist > wrapThreshold)
        {
            dist -= wrapSample;
            if (dist > wrapThreshold)
            {
                dist -= wrapSample;
            }
        }

        // If dist is a large -ve number, then wrap it round into the range we want 
        if (dist < -wrapThreshold)
        {
            dist += wrapSample;
            if (dist < -wrapThreshold)
            {
                dist += wrapSample;
            }
        }

        return (dist);
    }

    //Scan list of competitors and find out which are ahead and which are alongside, etc.
    void PreCalc()
    {
        // The slots are cleared before the scan so each frame's classification starts fresh. The
        // Set methods call IsValid to tell a filled slot from an empty one, and the scratch record
        // is also reset before each rival.
        m_InfrontDirectly.Reset();
        m_Infront.Reset();
        m_InfrontLeft.Reset();
        m_InfrontRight.Reset();
        m_AlongsideLeft.Reset();
        m_AlongsideRight.Reset();
        m_Behind.Reset();
        m_Test.Reset();
        // Our own chassis position, speed and axes are read once and reused for every rival in the
        // loop.
        float myPosOnSpline = m_LogicInfo.GetPosOnSpline();
        Vector3 chassisStatePos = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_pos;
        float chassisStateSpeed = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_speed;
        Vector3 forwardVec = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_forwardVec;
        Vector3 rightVec = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_rightVec;
        foreach (LogicInfo item in listCompetitorsLogicInfo)
        {
            float theirPosOnSpline = item.GetPosOnSpline();
            // A wrapped fraction of a lap times the spline length gives a signed distance along
            // the track. Example: with a length of 2000, a wrapped 0.1 becomes 200, which falls
            // outside the window below.
            float distInfrontBehind = DistanceInfrontBehindF(theirPosOnSpline,myPosOnSpline)*m_aiSpline.GetSplineLength();
            m_Test.Reset();
            // Only rivals from 40 behind to 75 ahead are classified. All others are skipped for
            // this frame, so no slot ever holds a car more than 75 ahead along the spline.
            if (distInfrontBehind > -40f && distInfrontBehind < 75f)
            {
                m_Test.m_splineZDist = distInfrontBehind;
                m_Test.m_LogicInfo = item;
                AI_Steering theirSteering = item.transform.gameObject.GetComponentInChildren<AI_Steering>();
                // The sideways gap is the difference of the two spline offsets and is negative
                // when the rival's offset is smaller than ours. m_actualSplineXDist keeps the
                // rival's own offset so that avoidance targets can be placed relative to it.
                float distFromMyLine = theirSteering.GetDistToSpline() - m_steering.GetDistToSpline();
                m_Test.m_splineXDist = distFromMyLine;
                m_Test.m_actualSplineXDist = theirSteering.GetDistToSpline();
                Vector2 minAndMaxWidthToWall = item.GetWidth();
                float theirOffset = theirSteering.GetDistToSpline();
                // Room between the rival and each edge of the track, clamped so it is never
                // negative. Example: GetWidth of (6, 6) with a rival offset of 2 gives left =
                // |min(-8, 0)| = 8 and right = max(4, 0) = 4; a rival offset of 7 gives right = 0.
                float leftDistThem = Mathf.Abs(Mathf.Min(-minAndMaxWidthToWall.x - theirOffset, 0));
                float rightDistThem = Mathf.Max(minAndMaxWidthToWall.y - theirOffset, 0);
                m_Test.m_leftDistance = leftDistThem;
                m_Test.m_rightDistance = rightDistThem;

                // World-space projections onto our own forward and right axes, independent of the
                // spline: worldZDist is how far the rival is ahead along our heading, and
                // worldXDist is its sideways gap with the sign flipped.
                Vector3 toVector = item.GetVehicle().m_vehicle.m_ChassisState.m_pos - chassisStatePos;
                float theirSpeed = item.GetVehicle().m_vehicle.m_ChassisState.m_speed;
                // Positive when we are faster. splinePrediction divides the along-track gap by it
                // to get a rough time to close: 30 ahead while we are 10 faster gives 3. A car
                // ahead that is pulling away gives a negative time, and equal speeds give an
                // infinite one.
                float relativeSpeed = chassisStateSpeed - theirSpeed;
                float worldZDist = Vector3.Dot(forwardVec, toVector);
                float worldXDist = -Vector3.Dot(rightVec, toVector); //for some reason I have to negative this to make it work!
                float splinePrediction = distInfrontBehind / relativeSpeed;
                // One fixed size is stored for every rival; the real dimensions of the rival
                // vehicle are not read.
                float approxAvoidCarLength = 5f;
                float approxAvoidCarWidth = 3.5f;
                m_Test.m_splinePredition = splinePrediction;
                m_Test.m_relativeSpeed = relativeSpeed;
                m_Test.m_vehicleLength = approxAvoidCarLength;
                m_Test.m_vehicleWidth = approxAvoidCarWidth;
                m_Test.m_worldXDist = worldXDist;
                m_Test.m_worldZDist = worldZDist;
                AvoidCar.WHERE where = AvoidCar.WHERE.NONE;

                // Cars ahead on the spline are AHEAD if they lie inside a 30 degree cone around
                // our heading. Outside the cone they count as ALONGSIDE only while they are less
                // than 7 ahead along the track, and as AHEAD otherwise. Example: 5 ahead at 50
                // degrees off our heading is ALONGSIDE, and 10 ahead at 50 degrees is AHEAD. A gap
                // of exactly 0 takes the behind branch.
                if (distInfrontBehind > 0)
                {
                    //check if it is dead ahead, towards 60 degrees around ahead
                    float aheadMaxAngle = DEGTORAD(30f);
                    Vector3 toDirection = toVector;
                    toDirection.Normalize();
                    // Acos of the dot product with the unit direction gives the angle between our
                    // heading and the rival, from 0 to pi.
                    float angleToThem = Mathf.Acos(Vector3.Dot(forwardVec, toDirection));
                    if (Mathf.Abs(angleToThem) < aheadMaxAngle)
                    {
                        where = AvoidCar.WHERE.AHEAD;
                    }
                    else
                        if (distInfrontBehind < 7f)
                        {//assume alongside btw 25f instead of 60 allowing them to creep past
                            where = AvoidCar.WHERE.ALONGSIDE;
                        }
                        else
                        {
                            where = AvoidCar.WHERE.AHEAD;
                        }
                }
                else
                {// Check if it is behind, ie. 180ish degree difference to forward
                    // Cars behind on the spline are BEHIND if they lie more than 155 degrees from
                    // our heading. Otherwise they count as ALONGSIDE while they are less than 6
                    // back along the track, and as BEHIND farther back.
                    float behindMinAngle = DEGTORAD(155f);
                    Vector3 toDirection = toVector;
                    toDirection.Normalize();
                    float angleToThem = Mathf.Acos(Vector3.Dot(forwardVec, toDirection));
                    if (Mathf.Abs(angleToThem) > behindMinAngle)
                    {
                        where = AvoidCar.WHERE.BEHIND;
                    }
                    else
                        if (distInfrontBehind > -6f)
                        { //assume alongside btw 155 and 205 allowing them to creep past
                            where = AvoidCar.WHERE.ALONGSIDE;
                        }
                        else
                        {
                            where = AvoidCar.WHERE.BEHIND;
                        }
                }
                // The switch hands the scratch record to exactly one Set method, which copies it
                // into a slot only if it beats that slot's current occupant. The branches above
                // never produce NONE for a car inside the window.
                m_Test.m_AheadBehindAlongside = where;
                switch (where)
                {
                    case AvoidCar.WHERE.AHEAD:
                        SetAhead(m_Test);
                        break;
                    case AvoidCar.WHERE.ALONGSIDE:
                        SetAlongside(m_Test);
                        break;
                    case AvoidCar.WHERE.BEHIND:
                        SetBehind(m_Test);
                        break;
                    case AvoidCar.WHERE.NONE:
                        break;
                    default:
                        break;
                }//end switch
            } //end outside loop 
        }//end foreach loop
    }//end precalc

    /// <summary>
    /// Files an AHEAD record into up to two slots. m_InfrontDirectly tests the world sideways
    /// distance and keeps the smallest worldZDist. Separately, the spline sideways gap sends the
    /// record to m_Infront when it is under 3.65 in size, to m_InfrontLeft below -3.65, or to
    /// m_InfrontRight above 3.65, and each of these keeps the smallest splineZDist. A gap of
    /// exactly plus or minus 3.65 goes to none of the three. Example: a gap of -5 at 20 ahead
    /// replaces an InfrontLeft car that is 30 ahead.
    /// </summary>
    private void SetAhead(AvoidCar avoidV)
    {
        if (avoidV.m_AheadBehindAlongside == AvoidCar.WHERE.AHEAD)
        {
            //Get carwidth construct 
            float carWidthConstruct = 3.65f; //half carwidth +0.5 ie 1.5+0.5 = 2 + safetymargin 0.5 + 1.15 ( bit are added to the value)

            if (Mathf.Abs(avoidV.m_worldXDist) < carWidthConstruct)
            {
                if (m_InfrontDirectly.IsValid())
                {
                    if (avoidV.m_worldZDist < m_InfrontDirectly.m_worldZDist)
                    {
                        // The field-by-field copy keeps the slot a separate object from m_Test,
                        // which is reset and reused for the next rival; every slot update below
                        // follows the same pattern.
                        m_InfrontDirectly.m_RouteIndex = avoidV.m_RouteIndex;
                        m_InfrontDirectly.m_splineZDist = avoidV.m_splineZDist;
                        m_InfrontDirectly.m_splineXDist = avoidV.m_splineXDist;
                        m_InfrontDirectly.m_worldZDist = avoidV.m_worldZDist;
                        m_InfrontDirectly.m_worldXDist = avoidV.m_worldXDist;
                        m_InfrontDirectly.m_relativeSpeed = avoidV.m_relativeSpeed;
                        m_InfrontDirectly.m_splinePredition = avoidV.m_splinePredition;
                        m_InfrontDirectly.m_linearPrediction = avoidV.m_linearPrediction;
                        m_InfrontDirectly.m_vehicleLength = avoidV.m_vehicleLength;
                        m_InfrontDirectly.m_vehicleWidth = avoidV.m_vehicleWidth;
                        m_InfrontDirectly.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                        m_InfrontDirectly.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                        m_InfrontDirectly.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                        m_InfrontDirectly.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                        m_InfrontDirectly.m_leftDistance = avoidV.m_leftDistance;
                        m_InfrontDirectly.m_rightDistance = avoidV.m_rightDistance;
                        m_InfrontDirectly.m_LogicInfo = avoidV.m_LogicInfo;
                        m_InfrontDirectly.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                    }
                }
                else//first
                {
                    // The first AHEAD candidate of the frame fills the empty slot with no
                    // comparison.
                    m_InfrontDirectly.m_RouteIndex = avoidV.m_RouteIndex;
                    m_InfrontDirectly.m_splineZDist = avoidV.m_splineZDist;
                    m_InfrontDirectly.m_splineXDist = avoidV.m_splineXDist;
                    m_InfrontDirectly.m_worldZDist = avoidV.m_worldZDist;
                    m_InfrontDirectly.m_worldXDist = avoidV.m_worldXDist;
                    m_InfrontDirectly.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_InfrontDirectly.m_splinePredition = avoidV.m_splinePredition;
                    m_InfrontDirectly.m_linearPrediction = avoidV.m_linearPrediction;
                    m_InfrontDirectly.m_vehicleLength = avoidV.m_vehicleLength;
                    m_InfrontDirectly.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_InfrontDirectly.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_InfrontDirectly.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_InfrontDirectly.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_InfrontDirectly.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_InfrontDirectly.m_leftDistance = avoidV.m_leftDistance;
                    m_InfrontDirectly.m_rightDistance = avoidV.m_rightDistance;
                    m_InfrontDirectly.m_LogicInfo = avoidV.m_LogicInfo;
                    m_InfrontDirectly.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }
            }
            // This split uses the spline gap, not the world one. Negative means the rival's spline
            // offset is below ours, and that is what decides the left slot.
            if (Mathf.Abs(avoidV.m_splineXDist) < carWidthConstruct)
            {
                if (m_Infront.IsValid())
                {
                    // Nearer along the track replaces; an equal distance keeps the car found
                    // earlier in the list order.
                    if (avoidV.m_splineZDist < m_Infront.m_splineZDist)
                    {
                        m_Infront.m_RouteIndex = avoidV.m_RouteIndex;
                        m_Infront.m_splineZDist = avoidV.m_splineZDist;
                        m_Infront.m_splineXDist = avoidV.m_splineXDist;
                        m_Infront.m_worldZDist = avoidV.m_worldZDist;
                        m_Infront.m_worldXDist = avoidV.m_worldXDist;
                        m_Infront.m_relativeSpeed = avoidV.m_relativeSpeed;
                        m_Infront.m_splinePredition = avoidV.m_splinePredition;
                        m_Infront.m_linearPrediction = avoidV.m_linearPrediction;
                        m_Infront.m_vehicleLength = avoidV.m_vehicleLength;
                        m_Infront.m_vehicleWidth = avoidV.m_vehicleWidth;
                        m_Infront.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                        m_Infront.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                        m_Infront.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                        m_Infront.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                        m_Infront.m_leftDistance = avoidV.m_leftDistance;
                        m_Infront.m_rightDistance = avoidV.m_rightDistance;
                        m_Infront.m_LogicInfo = avoidV.m_LogicInfo;
                        m_Infront.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                    }
                }
                else//first
                {
                    m_Infront.m_RouteIndex = avoidV.m_RouteIndex;
                    m_Infront.m_splineZDist = avoidV.m_splineZDist;
                    m_Infront.m_splineXDist = avoidV.m_splineXDist;
                    m_Infront.m_worldZDist = avoidV.m_worldZDist;
                    m_Infront.m_worldXDist = avoidV.m_worldXDist;
                    m_Infront.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_Infront.m_splinePredition = avoidV.m_splinePredition;
                    m_Infront.m_linearPrediction = avoidV.m_linearPrediction;
                    m_Infront.m_vehicleLength = avoidV.m_vehicleLength;
                    m_Infront.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_Infront.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_Infront.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_Infront.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_Infront.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_Infront.m_leftDistance = avoidV.m_leftDistance;
                    m_Infront.m_rightDistance = avoidV.m_rightDistance;
                    m_Infront.m_LogicInfo = avoidV.m_LogicInfo;
                    m_Infront.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }
            }
            else if (avoidV.m_splineXDist < -carWidthConstruct)
            {
                if (m_InfrontLeft.IsValid())
                {
                    if (avoidV.m_splineZDist < m_InfrontLeft.m_splineZDist)
                    {
                        m_InfrontLeft.m_RouteIndex = avoidV.m_RouteIndex;
                        m_InfrontLeft.m_splineZDist = avoidV.m_splineZDist;
                        m_InfrontLeft.m_splineXDist = avoidV.m_splineXDist;
                        m_InfrontLeft.m_worldZDist = avoidV.m_worldZDist;
                        m_InfrontLeft.m_worldXDist = avoidV.m_worldXDist;
                        m_InfrontLeft.m_relativeSpeed = avoidV.m_relativeSpeed;
                        m_InfrontLeft.m_splinePredition = avoidV.m_splinePredition;
                        m_InfrontLeft.m_linearPrediction = avoidV.m_linearPrediction;
                        m_InfrontLeft.m_vehicleLength = avoidV.m_vehicleLength;
                        m_InfrontLeft.m_vehicleWidth = avoidV.m_vehicleWidth;
                        m_InfrontLeft.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                        m_InfrontLeft.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                        m_InfrontLeft.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                        m_InfrontLeft.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                        m_InfrontLeft.m_leftDistance = avoidV.m_leftDistance;
                        m_InfrontLeft.m_rightDistance = avoidV.m_rightDistance;
                        m_InfrontLeft.m_LogicInfo = avoidV.m_LogicInfo;
                        m_InfrontLeft.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                    }
                }
                else//first
                {
                    m_InfrontLeft.m_RouteIndex = avoidV.m_RouteIndex;
                    m_InfrontLeft.m_splineZDist = avoidV.m_splineZDist;
                    m_InfrontLeft.m_splineXDist = avoidV.m_splineXDist;
                    m_InfrontLeft.m_worldZDist = avoidV.m_worldZDist;
                    m_InfrontLeft.m_worldXDist = avoidV.m_worldXDist;
                    m_InfrontLeft.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_InfrontLeft.m_splinePredition = avoidV.m_splinePredition;
                    m_InfrontLeft.m_linearPrediction = avoidV.m_linearPrediction;
                    m_InfrontLeft.m_vehicleLength = avoidV.m_vehicleLength;
                    m_InfrontLeft.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_InfrontLeft.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_InfrontLeft.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_InfrontLeft.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_InfrontLeft.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_InfrontLeft.m_leftDistance = avoidV.m_leftDistance;
                    m_InfrontLeft.m_rightDistance = avoidV.m_rightDistance;
                    m_InfrontLeft.m_LogicInfo = avoidV.m_LogicInfo;
                    m_InfrontLeft.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }
            }
            else if (avoidV.m_splineXDist > carWidthConstruct)
            {
                if (m_InfrontRight.IsValid())
                {
                    if (avoidV.m_splineZDist < m_InfrontRight.m_splineZDist)
                    {
                        m_InfrontRight.m_RouteIndex = avoidV.m_RouteIndex;
                        m_InfrontRight.m_splineZDist = avoidV.m_splineZDist;
                        m_InfrontRight.m_splineXDist = avoidV.m_splineXDist;
                        m_InfrontRight.m_worldZDist = avoidV.m_worldZDist;
                        m_InfrontRight.m_worldXDist = avoidV.m_worldXDist;
                        m_InfrontRight.m_relativeSpeed = avoidV.m_relativeSpeed;
                        m_InfrontRight.m_splinePredition = avoidV.m_splinePredition;
                        m_InfrontRight.m_linearPrediction = avoidV.m_linearPrediction;
                        m_InfrontRight.m_vehicleLength = avoidV.m_vehicleLength;
                        m_InfrontRight.m_vehicleWidth = avoidV.m_vehicleWidth;
                        m_InfrontRight.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                        m_InfrontRight.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                        m_InfrontRight.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                        m_InfrontRight.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                        m_InfrontRight.m_leftDistance = avoidV.m_leftDistance;
                        m_InfrontRight.m_rightDistance = avoidV.m_rightDistance;
                        m_InfrontRight.m_LogicInfo = avoidV.m_LogicInfo;
                        m_InfrontRight.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                    }
                }
                else//first
                {
                    m_InfrontRight.m_RouteIndex = avoidV.m_RouteIndex;
                    m_InfrontRight.m_splineZDist = avoidV.m_splineZDist;
                    m_InfrontRight.m_splineXDist = avoidV.m_splineXDist;
                    m_InfrontRight.m_worldZDist = avoidV.m_worldZDist;
                    m_InfrontRight.m_worldXDist = avoidV.m_worldXDist;
                    m_InfrontRight.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_InfrontRight.m_splinePredition = avoidV.m_splinePredition;
                    m_InfrontRight.m_linearPrediction = avoidV.m_linearPrediction;
                    m_InfrontRight.m_vehicleLength = avoidV.m_vehicleLength;
                    m_InfrontRight.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_InfrontRight.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_InfrontRight.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_InfrontRight.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_InfrontRight.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_InfrontRight.m_leftDistance = avoidV.m_leftDistance;
                    m_InfrontRight.m_rightDistance = avoidV.m_rightDistance;
                    m_InfrontRight.m_LogicInfo = avoidV.m_LogicInfo;
                    m_InfrontRight.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }
            }
        }
    }

    /// <summary>
    /// Keeps the nearest car behind. Gaps behind are negative, so the larger value wins: a car at
    /// -10 replaces one at -30. The behind slot takes no part in the avoidance code.
    /// </summary>
    private void SetBehind(AvoidCar avoidV)
    {
        if (avoidV.m_AheadBehindAlongside == AvoidCar.WHERE.BEHIND)
        {
            if (m_Behind.IsValid())
            {
                if (avoidV.m_splineZDist > m_Behind.m_splineZDist)
                {
                    m_Behind.m_RouteIndex = avoidV.m_RouteIndex;
                    m_Behind.m_splineZDist = avoidV.m_splineZDist;
                    m_Behind.m_splineXDist = avoidV.m_splineXDist;
                    m_Behind.m_worldZDist = avoidV.m_worldZDist;
                    m_Behind.m_worldXDist = avoidV.m_worldXDist;
                    m_Behind.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_Behind.m_splinePredition = avoidV.m_splinePredition;
                    m_Behind.m_linearPrediction = avoidV.m_linearPrediction;
                    m_Behind.m_vehicleLength = avoidV.m_vehicleLength;
                    m_Behind.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_Behind.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_Behind.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_Behind.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_Behind.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_Behind.m_leftDistance = avoidV.m_leftDistance;
                    m_Behind.m_rightDistance = avoidV.m_rightDistance;
                    m_Behind.m_LogicInfo = avoidV.m_LogicInfo;
                    m_Behind.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }
            }
            else //first
            {
                m_Behind.m_RouteIndex = avoidV.m_RouteIndex;
                m_Behind.m_splineZDist = avoidV.m_splineZDist;
                m_Behind.m_splineXDist = avoidV.m_splineXDist;
                m_Behind.m_worldZDist = avoidV.m_worldZDist;
                m_Behind.m_worldXDist = avoidV.m_worldXDist;
                m_Behind.m_relativeSpeed = avoidV.m_relativeSpeed;
                m_Behind.m_splinePredition = avoidV.m_splinePredition;
                m_Behind.m_linearPrediction = avoidV.m_linearPrediction;
                m_Behind.m_vehicleLength = avoidV.m_vehicleLength;
                m_Behind.m_vehicleWidth = avoidV.m_vehicleWidth;
                m_Behind.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                m_Behind.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                m_Behind.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                m_Behind.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                m_Behind.m_leftDistance = avoidV.m_leftDistance;
                m_Behind.m_rightDistance = avoidV.m_rightDistance;
                m_Behind.m_LogicInfo = avoidV.m_LogicInfo;
                m_Behind.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
            }
        }
    }

    /// <summary>
    /// Splits ALONGSIDE records by the sign of worldXDist: negative goes to m_AlongsideLeft, and
    /// zero or positive goes to m_AlongsideRight. Each side keeps the rival whose worldXDist is
    /// closest to zero, the nearest one sideways. Example: -1.5 replaces -3 on the left, and 2
    /// replaces 4 on the right.
    /// </summary>
    private void SetAlongside(AvoidCar avoidV)
    {
        if (avoidV.m_AheadBehindAlongside == AvoidCar.WHERE.ALONGSIDE)
        {
            if (avoidV.m_worldXDist < 0)
            {
                if (m_AlongsideLeft.IsValid())
                {
                    if (avoidV.m_worldXDist > m_AlongsideLeft.m_worldXDist)
                    {
                        m_AlongsideLeft.m_RouteIndex = avoidV.m_RouteIndex;
                        m_AlongsideLeft.m_splineZDist = avoidV.m_splineZDist;
                        m_AlongsideLeft.m_splineXDist = avoidV.m_splineXDist;
                        m_AlongsideLeft.m_worldZDist = avoidV.m_worldZDist;
                        m_AlongsideLeft.m_worldXDist = avoidV.m_worldXDist;
                        m_AlongsideLeft.m_relativeSpeed = avoidV.m_relativeSpeed;
                        m_AlongsideLeft.m_splinePredition = avoidV.m_splinePredition;
                        m_AlongsideLeft.m_linearPrediction = avoidV.m_linearPrediction;
                        m_AlongsideLeft.m_vehicleLength = avoidV.m_vehicleLength;
                        m_AlongsideLeft.m_vehicleWidth = avoidV.m_vehicleWidth;
                        m_AlongsideLeft.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                        m_AlongsideLeft.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                        m_AlongsideLeft.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                        m_AlongsideLeft.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                        m_AlongsideLeft.m_leftDistance = avoidV.m_leftDistance;
                        m_AlongsideLeft.m_rightDistance = avoidV.m_rightDistance;
                        m_AlongsideLeft.m_LogicInfo = avoidV.m_LogicInfo;
                        m_AlongsideLeft.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                    }
                }
                else
                {
                    m_AlongsideLeft.m_RouteIndex = avoidV.m_RouteIndex;
                    m_AlongsideLeft.m_splineZDist = avoidV.m_splineZDist;
                    m_AlongsideLeft.m_splineXDist = avoidV.m_splineXDist;
                    m_AlongsideLeft.m_worldZDist = avoidV.m_worldZDist;
                    m_AlongsideLeft.m_worldXDist = avoidV.m_worldXDist;
                    m_AlongsideLeft.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_AlongsideLeft.m_splinePredition = avoidV.m_splinePredition;
                    m_AlongsideLeft.m_linearPrediction = avoidV.m_linearPrediction;
                    m_AlongsideLeft.m_vehicleLength = avoidV.m_vehicleLength;
                    m_AlongsideLeft.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_AlongsideLeft.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_AlongsideLeft.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_AlongsideLeft.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_AlongsideLeft.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_AlongsideLeft.m_leftDistance = avoidV.m_leftDistance;
                    m_AlongsideLeft.m_rightDistance = avoidV.m_rightDistance;
                    m_AlongsideLeft.m_LogicInfo = avoidV.m_LogicInfo;
                    m_AlongsideLeft.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }

            }
            else
            {
                if (m_AlongsideRight.IsValid())
                {
                    if (avoidV.m_worldXDist < m_AlongsideRight.m_worldXDist)
                    {
                        m_AlongsideRight.m_RouteIndex = avoidV.m_RouteIndex;
                        m_AlongsideRight.m_splineZDist = avoidV.m_splineZDist;
                        m_AlongsideRight.m_splineXDist = avoidV.m_splineXDist;
                        m_AlongsideRight.m_worldZDist = avoidV.m_worldZDist;
                        m_AlongsideRight.m_worldXDist = avoidV.m_worldXDist;
                        m_AlongsideRight.m_relativeSpeed = avoidV.m_relativeSpeed;
                        m_AlongsideRight.m_splinePredition = avoidV.m_splinePredition;
                        m_AlongsideRight.m_linearPrediction = avoidV.m_linearPrediction;
                        m_AlongsideRight.m_vehicleLength = avoidV.m_vehicleLength;
                        m_AlongsideRight.m_vehicleWidth = avoidV.m_vehicleWidth;
                        m_AlongsideRight.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                        m_AlongsideRight.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                        m_AlongsideRight.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                        m_AlongsideRight.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                        m_AlongsideRight.m_leftDistance = avoidV.m_leftDistance;
                        m_AlongsideRight.m_rightDistance = avoidV.m_rightDistance;
                        m_AlongsideRight.m_LogicInfo = avoidV.m_LogicInfo;
                        m_AlongsideRight.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                    }
                }
                else
                {
                    m_AlongsideRight.m_RouteIndex = avoidV.m_RouteIndex;
                    m_AlongsideRight.m_splineZDist = avoidV.m_splineZDist;
                    m_AlongsideRight.m_splineXDist = avoidV.m_splineXDist;
                    m_AlongsideRight.m_worldZDist = avoidV.m_worldZDist;
                    m_AlongsideRight.m_worldXDist = avoidV.m_worldXDist;
                    m_AlongsideRight.m_relativeSpeed = avoidV.m_relativeSpeed;
                    m_AlongsideRight.m_splinePredition = avoidV.m_splinePredition;
                    m_AlongsideRight.m_linearPrediction = avoidV.m_linearPrediction;
                    m_AlongsideRight.m_vehicleLength = avoidV.m_vehicleLength;
                    m_AlongsideRight.m_vehicleWidth = avoidV.m_vehicleWidth;
                    m_AlongsideRight.m_actualSplineXDist = avoidV.m_actualSplineXDist;
                    m_AlongsideRight.m_actualSplineZDist = avoidV.m_actualSplineZDist;
                    m_AlongsideRight.m_leftConstraintSet = avoidV.m_leftConstraintSet;
                    m_AlongsideRight.m_rightConstraintSet = avoidV.m_rightConstraintSet;
                    m_AlongsideRight.m_leftDistance = avoidV.m_leftDistance;
                    m_AlongsideRight.m_rightDistance = avoidV.m_rightDistance;
                    m_AlongsideRight.m_LogicInfo = avoidV.m_LogicInfo;
                    m_AlongsideRight.m_AheadBehindAlongside = avoidV.m_AheadBehindAlongside;
                }
            }

        }
    }

    /// <summary>
    /// Player cars are skipped entirely. The order matters: PreCalc must refill the slots before
    /// AvoidVehicles reads them, the flag is cleared so only this frame's decisions can ask for a
    /// return, and ReturnToLine runs last so it acts only if the flag is still set after all
    /// avoidance calls.
    /// </summary>
    private void UpdateAvoidance()
    {
        if (!m_inputOutputLObj.m_isPlayer)
        {
            PreCalc();
            // This value is replaced inside ReturnToLine before it is used.
            m_returnToLineSeconds = 12f;
            m_returnToLine = false;
            AvoidVehicles();
            ReturnToLine();
        }
    }

    /// <summary>
    /// Builds a bit code from the five ahead and alongside slots: InfrontLeft 1, Infront 2,
    /// InfrontRight 4, AlongsideLeft 8, AlongsideRight 16. Example: a car straight ahead plus one
    /// alongside on the right gives 2 + 16 = 18. m_Behind and m_InfrontDirectly take no part, so a
    /// frame with only those filled gives code 0 and a return to the line.
    /// </summary>
    private void AvoidVehicles()
    {
        int state = 0;
        if (m_InfrontLeft.IsValid())
        {
            state++;
        }
        if (m_Infront.IsValid())
        {
            state += 2;
        }
        if (m_InfrontRight.IsValid())
        {
            state += 4;
        }
        if (m_AlongsideLeft.IsValid())
        {
            state += 8;
        }
        if (m_AlongsideRight.IsValid())
        {
            state += 16;
        }
        AvoidanceAction(state);
    }

    /// <summary>
    /// Maps the bit code to moves. Codes with several bits mostly hand off to simpler codes through
    /// recursion, and every call goes to a smaller code, so the recursion always ends. Before
    /// handing off to code 2, a caller may set m_Infront's left or right constraint so that
    /// AvoidInfront will not pass on that side. Several calls can each move the offset in one
    /// frame; each SetTargetOffset starts again from the steering's current offset.
    /// </summary>
    private void AvoidanceAction(int situation)
    {
        switch (situation)
        {
            // Nothing ahead or alongside, so drift back to the spline.
            case 0:
                m_returnToLine = true;
                break;
            case 1:                
                // Each guard only logs; execution goes on in either case.
                if (!m_InfrontLeft.IsValid()) { Debug.LogError("case 1"); }
                // The trigger distance is drawn again on every call, so a car between 10 and 20
                // ahead may trigger on some frames and not on others. A relativeSpeed above 0
                // means we are faster and closing in.
                float triggerDistLeft = UnityEngine.Random.Range(10f, 20f);
                if (m_InfrontLeft.m_relativeSpeed > 0 || m_InfrontLeft.m_splineZDist < triggerDistLeft)
                {//start to avoid as this relative speed is down, or 10m away
                    AvoidInfrontLeft(m_InfrontLeft);
                }
                else
                { //save fuel, continue same speed, we're fast enough
                    // This flag is the only effect of this branch; the offset moves only when
                    // ReturnToLine runs at the end of the frame.
                    m_returnToLine = true;
                }
                break;
            case 2:
                if (!m_Infront.IsValid()) { Debug.LogError("case 2"); }
                // The centre car goes to AvoidInfront, which decides whether a pass is needed yet.
                if (m_Infront.m_splineZDist < 90f)
                {//assume we're interested
                    AvoidInfront(m_Infront);
                }
                else
                {//90m away, lets turn back to the line, drive normal until closer
                    m_returnToLine = true;
                }
                break;
            case 3:
                if (!m_Infront.IsValid() && !m_InfrontLeft.IsValid()) { Debug.LogError("case 3"); }
                // A left-ahead car that is nearer than the centre car and closer than 16 is
                // handled first. If it is also within 4.5 of our line on the left, the centre car
                // may not be passed on the left; otherwise that side is opened again. In every
                // branch the centre car is handled last.
                if (m_InfrontLeft.m_splineZDist < m_Infront.m_splineZDist && m_InfrontLeft.m_splineZDist < 16)
                {//effectively same as infront-left as car infront is too far away                    
                    if (m_InfrontLeft.m_splineXDist > -4.5f)
                    {
                        AvoidanceAction(1);
                        m_Infront.m_leftConstraintSet = true;
                    }
                    else
                    {
                        m_Infront.m_leftConstraintSet = false;
                    }
                }
                AvoidanceAction(2);
                break;
            case 4:
                if (!m_InfrontRight.IsValid()) { Debug.LogError("case 4"); }
                float triggerDistRight = UnityEngine.Random.Range(10f, 20f); 
                if (m_InfrontRight.m_relativeSpeed > 0 || m_InfrontRight.m_splineZDist < triggerDistRight)
                {//start to avoid as this relative speed is down, or 10m away
                    AvoidInfrontRight(m_InfrontRight);
                }
                else
                { //save fuel, continue same speed, we're fast enough
                    m_returnToLine = true;
                }
                break;
            case 5:
                if (!m_InfrontLeft.IsValid() && !m_InfrontRight.IsValid()) { Debug.LogError("case 5"); }
                // When both side cars are within 15, the one with a closing time between 0 and 5
                // is preferred, and the shorter time wins if both qualify, with equal times going
                // right. If neither qualifies, the car nearer along the track wins, with ties
                // going left. When the two are not both this close, only the nearer one is handled
                // and only if it is under 15; equal distances do nothing.
                if (m_InfrontLeft.m_splineZDist < 15f && m_InfrontRight.m_splineZDist < 15f)
                {
                    if (m_InfrontLeft.m_splinePredition > 0f && m_InfrontLeft.m_splinePredition < 5f && m_InfrontRight.m_splinePredition > 0f && m_InfrontRight.m_splinePredition < 5f)//both infront
                    {
                        if (m_InfrontLeft.m_splinePredition < m_InfrontRight.m_splinePredition)
                        {
                            AvoidanceAction(1);
                        }
                        else
                        {
                            AvoidanceAction(4);
                        }
                    }
                    else if (m_InfrontLeft.m_splinePredition > 0f && m_InfrontLeft.m_splinePredition < 5f)
                    {//only left infront
                        AvoidanceAction(1);
                    }
                    else if (m_InfrontRight.m_splinePredition > 0f && m_InfrontRight.m_splinePredition < 5f)
                    {//only right infront
                        AvoidanceAction(4);
                    }
                    else
                        if (m_InfrontLeft.m_splineZDist <= m_InfrontRight.m_splineZDist)
                    {
                        AvoidanceAction(1);
                    }
                    else
                    {
                        AvoidanceAction(4);
                    }
                }
                else
                    if (m_InfrontLeft.m_splineZDist < m_InfrontRight.m_splineZDist)
                {//effectively same as infront-left as car infront is too far away
                    if (m_InfrontLeft.m_splineZDist < 15)
                    {
                        AvoidanceAction(1);
                    }
                }
                else
                    if (m_InfrontLeft.m_splineZDist > m_InfrontRight.m_splineZDist)
                {//effectively same as infront-right as car infront is too far away
                    if (m_InfrontRight.m_splineZDist < 15)
                    {
                        AvoidanceAction(4);
                    }
                }
                break;
            case 6:
                if (!m_Infront.IsValid() && !m_InfrontRight.IsValid()) { Debug.LogError("case 6"); }
                // Mirror of code 3 for the right side: a near right-ahead car that is less than
                // 4.5 to our right closes the right side for the centre car, and then the centre
                // car is handled.
                if (m_InfrontRight.m_splineZDist < m_Infront.m_splineZDist && m_InfrontRight.m_splineZDist < 16)
                {//effectively same as infront-left as car infront is too far away
                    if (m_InfrontRight.m_splineXDist < 4.5f)
                    {
                        m_Infront.m_rightConstraintSet = true;
                        AvoidanceAction(4);
                    }
                    else
                    {
                        m_Infront.m_rightConstraintSet = false;
                    }
                }
                AvoidanceAction(2);
                break;
            case 7:
                if (!m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_InfrontLeft.IsValid()) { Debug.LogError("case 7"); }
                // Uses 15 as the cut-off for the side cars. If both sides are far, only the centre
                // car matters. If one side is close, code 6 or code 3 pairs that side with the
                // centre car. If both are close, code 5 handles the sides, each close side within
                // 4.5 sideways closes that side for the centre car, and code 2 runs last.
                if (m_InfrontLeft.m_splineZDist > 15)
                {
                    if (m_InfrontRight.m_splineZDist > 15)
                    {
                        AvoidanceAction(2);
                    }
                    else
                    {
                        AvoidanceAction(6);
                    }
                }
                else
                    if (m_InfrontRight.m_splineZDist > 15)
                {
                    if (m_InfrontLeft.m_splineZDist > 15)
                    {
                        AvoidanceAction(2);
                    }
                    else
                    {
                        AvoidanceAction(3);
                    }
                }
                else
                {
                    AvoidanceAction(5);
                    if (m_InfrontRight.m_splineXDist < 4.5f)
                    {
                        m_Infront.m_rightConstraintSet = true;
                    }
                    if (m_InfrontLeft.m_splineXDist > -4.5f)
                    {
                        m_Infront.m_leftConstraintSet = true;
                    }
                    AvoidanceAction(2);
                }
                break;
            case 8:
                if (!m_AlongsideLeft.IsValid()) { Debug.LogError("case 8"); }
                // A car alongside on the left and nothing else: AvoidAlongsideLeft decides whether
                // to shift right.
                AvoidAlongsideLeft(m_AlongsideLeft);
                break;
            case 9:
                if (!m_InfrontLeft.IsValid() && !m_AlongsideLeft.IsValid()) { Debug.LogError("case 9"); }
                AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                break;
            case 10:
                if (!m_AlongsideLeft.IsValid() && !m_Infront.IsValid()) { Debug.LogError("case 10"); }
                // A left car more than 5 to the side is ignored. Otherwise the offset is first
                // moved away from it, and then the centre car is handled with the left side
                // closed; the second move reads the steering offset again after the first one's
                // SetOffset.
                if (m_AlongsideLeft.m_splineXDist < -5f)
                {
                    AvoidanceAction(2);//ignore car on the left
                }
                else
                {
                    AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                    m_Infront.m_leftConstraintSet = true;
                    AvoidanceAction(2);//and constraint left
                }
                break;
            case 11:
                if (!m_InfrontLeft.IsValid() && !m_Infront.IsValid() && !m_AlongsideLeft.IsValid()) { Debug.LogError("case 11"); }
                // A left car within 5 is moved away from first, with left closed for code 3's
                // centre car. A farther one is ignored and code 3 handles the two cars ahead.
                if (m_AlongsideLeft.m_splineXDist > -5f)
                {//can't avoid alongsideleft, too close
                    AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                    m_Infront.m_leftConstraintSet = true;
                    AvoidanceAction(3); //do best with rest, avoid rightside, constraint left                    
                }
                else
                {
                    //avoid the left-Infront, there is space to avoid alongside                    
                    AvoidanceAction(3);
                }
                break;
            case 12:
                if (!m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid()) { Debug.LogError("case 12"); }
                // With the left car more than 5 away, only the right-ahead car is handled;
                // otherwise only the alongside car is, and the right-ahead car is ignored this
                // frame.
                if (m_AlongsideLeft.m_splineXDist < -5f)
                {//there is space to avoid on alongsideleft, but really there is no concern with alongside, maybe future increase in speed
                    AvoidanceAction(4); //do best with allowed route                    
                }
                else
                {
                    AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                }
                break;
            case 13:
                if (!m_InfrontLeft.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid()) { Debug.LogError("case 13"); }
                // A left car within 5 takes priority over both side-ahead cars; otherwise code 5
                // chooses between those two.
                if (m_AlongsideLeft.m_splineXDist > -5f)
                {
                    AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                }
                else
                {
                    AvoidanceAction(5);
                }
                break;
            case 14:
                if (!m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid()) { Debug.LogError("case 14"); }
                // Same pattern as code 10, with code 6 handling the centre and right-ahead pair.
                if (m_AlongsideLeft.m_splineXDist < -5f)
                {
                    AvoidanceAction(6);
                }
                else
                {
                    AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                    m_Infront.m_leftConstraintSet = true;
                    AvoidanceAction(6);
                }
                break;
            case 15:
                if (!m_InfrontLeft.IsValid() && !m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid()) { Debug.LogError("case 15"); }
                // Same pattern as code 14, with code 7 covering all three cars ahead.
                if (m_AlongsideLeft.m_splineXDist < -5f)
                {
                    AvoidanceAction(7);
                }
                else
                {
                    AvoidanceAction(8);//Route onto right. Already Avoiding on right so carry that on.
                    m_Infront.m_leftConstraintSet = true;
                    AvoidanceAction(7);
                }
                break;
            case 16:
                if (!m_AlongsideRight.IsValid()) { Debug.LogError("case 16"); }
                // A car alongside on the right and nothing else: AvoidAlongsideRight decides
                // whether to shift left.
                AvoidAlongsideRight(m_AlongsideRight);
                break;
            case 17:
                if (!m_InfrontLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 17"); }
                // A right car within 5 of our line takes priority; otherwise only the left-ahead
                // car is considered.
                if (m_AlongsideRight.m_splineXDist < 5f) //key:AlongsiderRight
                {
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                }
                else
                {
                    AvoidanceAction(1);
                }
                break;
            case 18:
                if (!m_Infront.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 18"); }
                // Mirror of code 10: a right car more than 5 out is ignored; otherwise move away
                // from it and close the right side for the centre car.
                if (m_AlongsideRight.m_splineXDist > 5f)
                {//AlongsideRIGHT //rejoin very quickly after this
                    AvoidanceAction(2);
                }
                else
                {
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                    m_Infront.m_rightConstraintSet = true; //In-front is line-of-sight thats blocked
                    AvoidanceAction(2);
                }
                break;
            case 19:
                if (!m_InfrontLeft.IsValid() && !m_Infront.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 19"); }
                // The same test as code 18, with code 3 handling the left-ahead and centre pair.
                if (m_AlongsideRight.m_splineXDist > 5f)
                {//AlongsideRIGHT
                    AvoidanceAction(3);
                }
                else
                {
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                    m_Infront.m_rightConstraintSet = true; //In-front is line-of-sight thats blocked
                    AvoidanceAction(3);
                }
                break;
            case 20:
                if (!m_InfrontRight.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 20"); }
                // A right car within 5 takes priority over the right-ahead car.
                if (m_AlongsideRight.m_splineXDist < 5f) //key:AlongsiderRight
                {
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                }
                else
                {
                    AvoidanceAction(4); 
                }
                break;
            case 21:
                if (!m_InfrontLeft.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 21"); }
                // A right car within 5 takes priority over both side-ahead cars; otherwise code 5
                // chooses between them.
                if (m_AlongsideRight.m_splineXDist < 5f) //key:AlongsiderRight
                {
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                }
                else
                {
                    AvoidanceAction(5);
                }
                break;
            case 22:
                if (!m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 22"); }
                // When the alongside-right car is 5 m or more off, only the two cars ahead are
                // handled.
                if (m_AlongsideRight.m_splineXDist < 5f) //key:AlongsiderRight
                {
                    // While the right car is close, the centre car may not be passed on its right.
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                    m_Infront.m_rightConstraintSet = true;
                    AvoidanceAction(6);
                }
                else
                {
                    AvoidanceAction(6);
                }
                break;
            case 23:
                if (!m_InfrontLeft.IsValid() && !m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 23"); }
                // Same pattern as code 22, with code 7 covering all three cars ahead.
                if (m_AlongsideRight.m_splineXDist < 5f) //key:AlongsiderRight
                {
                    AvoidanceAction(16);//Route onto left. Already Avoiding on left (due to alongsideRight) so carry that on.
                    m_Infront.m_rightConstraintSet = true;
                    AvoidanceAction(7);
                }
                else
                {
                    AvoidanceAction(7);
                }
                break;
            case 24:
                if (!m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 24"); }
                // Cars on both sides: only the one nearer our line sideways gets a reaction, and
                // only when it is within 6; equal distances go to the right-hand check. Example:
                // left at -2 and right at 5 handles the left car and shifts us right.
                if (Mathf.Abs(m_AlongsideLeft.m_splineXDist) < Mathf.Abs(m_AlongsideRight.m_splineXDist))
                {
                    if (m_AlongsideLeft.m_splineXDist > -6f)
                    {
                        AvoidanceAction(8);
                    }
                }
                else
                {
                    if (m_AlongsideRight.m_splineXDist < 6f)
                    {
                        AvoidanceAction(16);
                    }
                }
                break;
            case 25:
                if (!m_InfrontLeft.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 25"); }
                // Codes 25, 28 and 29 leave out their side-ahead cars and are treated as code 24;
                // codes 27, 30 and 31 leave out theirs and are treated as code 26.
                AvoidanceAction(24); //bumblebee
                break;
            case 26:
                if (!m_Infront.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 26"); }
                // With both alongside cars more than 5.5 out, only the centre car counts.
                // Otherwise code 24 reacts to the nearer side and both sides are closed for the
                // centre car. AvoidInfront's rules for a centre car within 0.5 of our line do not
                // read the constraint flags, so a pass can still be chosen in that case.
                if (m_AlongsideLeft.m_splineXDist < -5.5f && m_AlongsideRight.m_splineXDist > 5.5f)
                {
                    AvoidanceAction(2);//alongsides ok
                }
                else
                {
                    AvoidanceAction(24);//bumblebee
                    m_Infront.m_leftConstraintSet = true;
                    m_Infront.m_rightConstraintSet = true;
                    AvoidanceAction(2);//try to pass the infront-center
                }
                break;
            case 27:
                if (!m_InfrontLeft.IsValid() && !m_Infront.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 27"); }
                AvoidanceAction(26); //bumblebee
                break;
            case 28:
                if (!m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 28"); }
                AvoidanceAction(24);
                break;
            case 29:
                if (!m_InfrontLeft.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 29"); }
                AvoidanceAction(24); //bumblebee
                break;
            case 30:
                if (!m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 30"); }
                AvoidanceAction(26);
                break;
            case 31:
                if (!m_InfrontLeft.IsValid() && !m_Infront.IsValid() && !m_InfrontRight.IsValid() && !m_AlongsideLeft.IsValid() && !m_AlongsideRight.IsValid()) { Debug.LogError("case 31"); }
                AvoidanceAction(26);
                break;
            // Five bits cannot give a code above 31.
            default:
                break;
        }
    }


    /// <summary>
    /// Uses a slower ease the farther we are from the spline: under 1 gives 5 seconds, under 2
    /// gives 10, under 3 gives 15, under 4 gives 20, and 25 beyond that. Example: 2.5 off gives 15
    /// seconds and a factor of 2.5 / 225, about 0.011, in SetTargetOffset, so an offset of 3 moves
    /// about 0.033 toward zero this frame.
    /// </summary>
    private void ReturnToLine()
    {
        if (m_returnToLine)
        {
            float dist = m_steering.GetDistToSpline();//offset distance to spline
            if (Mathf.Abs(dist) < 1f)
            {
                m_returnToLineSeconds = 5f;
            }
            else if (Mathf.Abs(dist) < 2f)
            {
                m_returnToLineSeconds = 10f;
            }
            else if (Mathf.Abs(dist) < 3f)
            {
                m_returnToLineSeconds = 15f;
            }
            else if (Mathf.Abs(dist) < 4f)
            {
                m_returnToLineSeconds = 20f;
            }
            else
            {
                m_returnToLineSeconds = 25f;
            }
            // Only the size of -dist matters, because SetTargetOffset takes its absolute value.
            SetTargetOffset(m_returnToOffset, -dist, m_returnToLineSeconds);
        }
    }

    /// <summary>
    /// Calculate the % of distance to travel to the new target offset based on time.
    /// </summary>
    /// <param name="targetoffset">The new calculated offset</param>
    /// <param name="currentTargetDist">The current distance from the offset</param>
    /// <param name="secs">The seconds to do the avoidance of the car</param>
    void SetTargetOffset(float targetoffset, float currentTargetDist, float secs)
    {


        //S = 1/2 (Vi+Vf) T  Velocity of Starting, Velocity at End, Time to make the motion
        //D = Vi + 0.5 at^2  Distance to travel, Velocity of Starting, 
        //AccelerationFormula a=  2 (Vt-Vi) / T^2 
        float accelerationFormula = Mathf.Abs(currentTargetDist) / (secs * secs);
        // Each call moves the offset by a fraction of the remaining gap. The fraction is
        // |currentTargetDist| / secs², kept between 0.0001 and 1, and at 1 the offset jumps
        // straight to the target. Example: a gap of 2 over 0.75 seconds gives 3.56, clamped to 1.
        // secs is squared, so a negative time acts like a positive one. The step is taken per call
        // and is not scaled by frame time.
        accelerationFormula = Mathf.Clamp(accelerationFormula, 0.0001f, 1f);
        m_TargetOffset = targetoffset;
        // The starting point is the steering component's current offset, not the stored field, so
        // offsets written elsewhere during the frame are the ones carried forward.
        m_CurrentTargetOffset = m_steering.GetOffset();

        float v1Distance = m_CurrentTargetOffset;
        float diffDistance = Mathf.Abs(m_CurrentTargetOffset - m_TargetOffset);

        // Steps toward the target from either side and stops on it without overshooting. Example:
        // offset 1, target 4 and fraction 0.5 give a step of 1.5, ending at 2.5. When the offset
        // already equals the target, the else branch steps by 0 and lands on the target.
        if (m_CurrentTargetOffset < m_TargetOffset)
        {
            float d1Distance = accelerationFormula * diffDistance;
            v1Distance += d1Distance;
            if (v1Distance >= m_TargetOffset)
            {
                v1Distance = m_TargetOffset;
            }
        }
        else
        {
            float d1Distance = accelerationFormula * diffDistance;
            v1Distance -= d1Distance;
            if (v1Distance <= m_TargetOffset)
            {
                v1Distance = m_TargetOffset;
            }
        }
        //Apply the offset TO the steering spline
        m_CurrentTargetOffset = v1Distance;
        m_steering.SetOffset(v1Distance);
        // Any move that writes an offset cancels a pending return to the line, unless a later
        // branch in the same frame sets the flag again.
        m_returnToLine = false;
    }


    
    /// <summary>
    /// Decides whether and which way to pass the centre-ahead car. A sphere sweep, radius 2 for
    /// each car over a 5 second horizon, estimates the time to contact. Under 8.5 seconds, or when
    /// the car is under 12 ahead along the track, a side is chosen and the target is set 3 beyond
    /// the rival's own offset. If no side is chosen, the car returns to the line.
    /// </summary>
    private void AvoidInfront(AvoidCar pAvoidCar)
    {
        bool goLeft = false;
        bool goRight = false;
        
        //Pre Calculate any Predictions
        float predictionFindPointX = pAvoidCar.m_splinePredition;
        // Also stored on the slot as m_linearPrediction. SphereSphereSweep shows a worked example
        // of the value.
        float predictionCalcSlideAndFindPointX = Prediction(pAvoidCar,5f,2f,2f);
        pAvoidCar.m_linearPrediction = predictionCalcSlideAndFindPointX;
        if (predictionCalcSlideAndFindPointX > 0 && predictionCalcSlideAndFindPointX < 8.5f)
        {
            // A rival left of our line, with a negative gap, is passed on its right if it has 2.5
            // of room there and the right side is not closed; a rival on the right is handled the
            // same way on the other side. Failing that, a rival within 0.5 of our line is passed
            // on whichever side has more room, at least 2.5, without checking the flags. Example:
            // gap -0.3, right room 1 and left room 4 fail the first rule and pass on the left.
            if (pAvoidCar.m_splineXDist < 0 && pAvoidCar.m_rightDistance >= 2.5f && !pAvoidCar.m_rightConstraintSet)
            {
                goRight = true;
            }            
            else if (pAvoidCar.m_splineXDist > 0 && pAvoidCar.m_leftDistance >= 2.5f && !pAvoidCar.m_leftConstraintSet)
            {
                goLeft = true;
            }            
            else if(Mathf.Abs(pAvoidCar.m_splineXDist) < 0.5f && pAvoidCar.m_leftDistance >= 2.5f && pAvoidCar.m_leftDistance > pAvoidCar.m_rightDistance)
            {
                goLeft = true;
            }
            else if (Mathf.Abs(pAvoidCar.m_splineXDist) < 0.5f && pAvoidCar.m_rightDistance >= 2.5f && pAvoidCar.m_rightDistance > pAvoidCar.m_leftDistance)
            {
                goRight = true;
            }           
            else
            {
                //Unable, rejoin line. Way too close to be safe
            }
        }
        else if (pAvoidCar.m_splineZDist < 12)
        {
            // The easing time is the spline closing time if it is positive, and 5 otherwise. When
            // the rival is within 5 ahead and 1.25 sideways in world space, it is cut to 0.1,
            // giving a fraction of |gap| / 0.01. Any gap of 0.01 or more clamps that to 1, so the
            // offset jumps at once.
            if (pAvoidCar.m_splinePredition > 0)
            {
                predictionFindPointX = pAvoidCar.m_splinePredition;
            } 
            else
            {
                predictionFindPointX = 5f;
            }
            if (Mathf.Abs(pAvoidCar.m_worldZDist) < 5 && Mathf.Abs(pAvoidCar.m_worldXDist) < 1.25f) 
            {
                predictionFindPointX = Mathf.Min(predictionFindPointX, 0.1f);
            }     
            if (pAvoidCar.m_splineXDist < 0 && pAvoidCar.m_rightDistance >= 2.5f && !pAvoidCar.m_rightConstraintSet)
            {
                goRight = true;
            }
            else if (pAvoidCar.m_splineXDist > 0 && pAvoidCar.m_leftDistance >= 2.5f && !pAvoidCar.m_leftConstraintSet)
            {
                goLeft = true;
            }
            else if (Mathf.Abs(pAvoidCar.m_splineXDist) < 0.5f && pAvoidCar.m_leftDistance >= 2.5f && pAvoidCar.m_leftDistance > pAvoidCar.m_rightDistance)
            {
                goLeft = true;
            }
            else if (Mathf.Abs(pAvoidCar.m_splineXDist) < 0.5f && pAvoidCar.m_rightDistance >= 2.5f && pAvoidCar.m_rightDistance > pAvoidCar.m_leftDistance)
            {
                goRight = true;
            }
            else
            {
                //Unable, rejoin line. Way too close to be safe
            }
        }
        float distFromCenter;
        float steeringDistance = 3f;
        if (goLeft)
        {            
            // The target is 3 below the rival's own offset, so a rival at offset 1 sends us to -2.
            // The easing uses the current sideways gap to the rival as its distance.
            distFromCenter = pAvoidCar.m_actualSplineXDist - steeringDistance;
            float dist = Math.Abs(pAvoidCar.m_splineXDist);
            SetTargetOffset(distFromCenter, dist, predictionFindPointX);
        }
        else
        if (goRight)
        {
            distFromCenter = pAvoidCar.m_actualSplineXDist + steeringDistance;
            float dist = Math.Abs(pAvoidCar.m_splineXDist);
            SetTargetOffset(distFromCenter, dist, predictionFindPointX);
        }
        else
        {
            m_returnToLine = true;
        }
    }
    /// <summary>
    /// Acts only when the left-ahead car sits more than 3 below our line, by asking for a return to
    /// the line. Otherwise the offset is left alone and m_returnToLine keeps whatever an earlier
    /// call set.
    /// </summary>
    private void AvoidInfrontLeft(AvoidCar pAvoidCar)
    {
        
        if (pAvoidCar.m_splineXDist < -3f) //as its quite far from the line already dont correct it
        {
            m_returnToLine = true;
        }
        else
        {
            //No changes, we'll stay on line standard drive ourselves
        }
    }

    /// <summary>
    /// Mirror of AvoidInfrontLeft: a right-ahead car more than 3 above our line only asks for a
    /// return to the line.
    /// </summary>
    private void AvoidInfrontRight(AvoidCar pAvoidCar)
    {
        if (pAvoidCar.m_splineXDist > 3f)//as its quite far from the line already dont correct it
        {
            m_returnToLine = true;
        }
        else
        {
            //No changes, we'll stay on line standard drive ourselves
        }
    }
    //This is where they are neither a car directly in front of us, just screaming down the opposite lane.
    private void AvoidAlongsideLeft(AvoidCar pAvoidCar)
    {
        // A left car within 4.5 sideways moves our target to 4.5 above its own offset, eased over
        // 0.75 seconds. Any gap of 0.5625 or more makes the fraction 1, so the shift is immediate.
        // Example: rival offset -2 with gap -1.5 targets 2.5, and 1.5 / 0.5625, about 2.7, clamps
        // to 1.
        float halfcarLength = 4.5f;
        if (Math.Abs(pAvoidCar.m_splineXDist) < halfcarLength)
        {
            float distFromCenter = pAvoidCar.m_actualSplineXDist + halfcarLength;
            float dist = Math.Abs(pAvoidCar.m_splineXDist);
            SetTargetOffset(distFromCenter, dist, 0.75f);
        }

        else
        {
            //No changes, we'll stay on line standard drive ourselves
            m_returnToLine = true;
        }

    }
    private void AvoidAlongsideRight(AvoidCar pAvoidCar)
    {
        // Mirror of AvoidAlongsideLeft: the target is 4.5 below the right car's offset. A car 4.5
        // or more away sideways only asks for a return to the line.
        float halfcarLength = 4.5f;
        if (Math.Abs(pAvoidCar.m_splineXDist) < halfcarLength)
        {
            float distFromCenter = pAvoidCar.m_actualSplineXDist - halfcarLength;
            float dist = Math.Abs(pAvoidCar.m_splineXDist);
            SetTargetOffset(distFromCenter, dist, 0.75f);
        }
        else
        {
            m_returnToLine = true;
            //No changes, we'll stay on line standard drive ourselves
        }
    }

    void Update()
    {
        // Runs the whole scan-and-steer cycle once per frame.
        UpdateAvoidance();
    }
    /// <summary>
    /// Nudges the offset directly. It finds the nearest rival ahead within 40 along the track,
    /// compares sideways positions, and slides the offset by 1 unit per second, clamped to plus or
    /// minus 3.
    /// </summary>
    private void UpdateOriginal()
    {
        if (!m_inputOutputLObj.m_isPlayer)
        {
            float posOnSpline = m_LogicInfo.GetPosOnSpline();
            // The search starts at 40, so a rival counts only if it is ahead and closer than that;
            // -1 means none was found.
            int closestIndex = -1;
            //find the one in front closest
            float closestDist = 40.0f;
            int i = 0;
            //Dont go after the closest one in front, instead go after the next one in line. Thats why we want a match up
            //Such as 15 infront, 25infront, 45 infront, we check if we are 5m behind within the infront ones, so we head up to the one at 25m
            //If we were downtieing the 25, as they got less then 10m away, we now tailgate the second card and wait for it to draw away before we advance

            foreach (LogicInfo item in listCompetitorsLogicInfo)
            {//get all the ones that are infront and within 40m ahead
                float itemOnSpline = item.GetPosOnSpline();
                float dist = DistanceInfrontBehindF(itemOnSpline, posOnSpline) * m_aiSpline.GetSplineLength();
                if (dist > 0 && dist < closestDist)
                {//if its closer this time then store it away
                    closestDist = dist;
                    closestIndex = i;
                }
                i++;
            }

            //We found the closest one.
            if (closestIndex != -1)
            {
                // The index comes from the foreach order of this same list, so ElementAt returns
                // the rival that was measured.
                LogicInfo logicThem = listCompetitorsLogicInfo.ElementAt(closestIndex);
                AI_Steering steeringThem = logicThem.transform.gameObject.GetComponentInChildren<AI_Steering>();
                // Positive when our distance to the spline is larger than the rival's.
                float lineDifference = m_steering.GetDistToSpline() - steeringThem.GetDistToSpline();//dist from other cars offset steering and dist offset of me
                float steeringOffset = m_steering.GetOffset();
                // If we are nearly on the same line, under 0.85 apart, and not tailgating, more
                // than 4 ahead, the offset moves away from the side the rival is on. Otherwise,
                // when the lines are within 3 of each other, the offset moves in the direction of
                // lineDifference's sign. At 60 frames per second each step is about 0.017.
                if (Mathf.Abs(lineDifference) < 0.85f && closestDist > 4f)
                {//if we're within reasonable distance of eachother, closer than 4 is tailgate proximity so we wont adjust.
                    if (steeringThem.GetDistToSpline() < 0)
                    { ///on the right side so go left offset over and leave space
                        steeringOffset += 1f * Time.deltaTime;
                        steeringOffset = Mathf.Clamp(steeringOffset, -3f, 3f);
                        m_steering.SetOffset(steeringOffset);
                    }
                    else
                    {
                        steeringOffset -= 1f * Time.deltaTime;
                        steeringOffset = Mathf.Clamp(steeringOffset, -3f, 3f);
                        m_steering.SetOffset(steeringOffset);
                    }
                }
                else if (lineDifference > -3f && lineDifference < 0f)
                {
                    steeringOffset -= 1f * Time.deltaTime;
                    steeringOffset = Mathf.Clamp(steeringOffset, -3f, 3f);
                    m_steering.SetOffset(steeringOffset);
                }
                else if (lineDifference < 3f && lineDifference > 0f)
                {
                    steeringOffset += 1f * Time.deltaTime;
                    steeringOffset = Mathf.Clamp(steeringOffset, -3f, 3f);
                    m_steering.SetOffset(steeringOffset);
                }
                else
                {

                    //Just follow the line, not interest to us, perhaps faster though, value of auto-accel
                }
            }
        }
    }
    /// <summary>
    /// Predicts how long until our collision sphere and the other vehicle's touch.
    /// </summary>
    /// <param name="pAvoid">The vehicle to check against</param>
    /// <param name="tTime">How long to predict until</param>
    /// <param name="radiusA">Radius of our collision sphere</param>
    /// <param name="radiusB">Radius of other collision sphere</param>
    /// <returns></returns>
    float Prediction(AvoidCar pAvoid, float tTime, float radiusA, float radiusB)
    {
        float time = 0;
        float time2 = 0;
        // Each car moves along its forward vector by speed times tTime, and heights are dropped so
        // the test is flat. Example: 20 per second over 5 seconds moves us 100.
        float ourSpeed = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_speed;
        float otherSpeed = pAvoid.m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_speed;
        Vector3 forwardSpeed = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_forwardVec * (tTime * ourSpeed); //drive this further across world in 1 second
        Vector3 forwardSpeedOther = pAvoid.m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_forwardVec * (tTime * otherSpeed);
        forwardSpeed.y = 0;
        forwardSpeedOther.y = 0;
        //world
        Vector3 posOurVehicle = m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_pos;
        Vector3 posOtherVehicle = pAvoid.m_LogicInfo.GetVehicle().m_vehicle.m_ChassisState.m_pos; posOtherVehicle.y = 0;
        posOurVehicle.y = 0;
        Vector3 endOurVehicle = posOurVehicle + forwardSpeed;
        Vector3 endOtherVehicle = posOtherVehicle + forwardSpeedOther;
        SphereSphereSweep(radiusA, posOurVehicle, endOurVehicle, radiusB, posOtherVehicle, endOtherVehicle, ref time, ref time2, tTime);
        // Negative contact times become 1000, which the 0 to 8.5 window in AvoidInfront rejects.
        if (time < 0) { time = 1000;//aparently moving away so make them large
        }
        // Returns seconds until contact, 0.01 when the cars already overlap, or 1000 when no
        // contact is found.
        return time;
    }

    /// <summary>
    /// Solves a·u² + b·u + c = 0. A negative discriminant returns false and leaves u0 and u1
    /// untouched. For a positive a, u0 takes the plus root and is the larger of the two.
    /// </summary>
    bool QuadraticFormula(float a, float b, float c, ref float u0, ref float u1)
    {
        // From http://en.wikipedia.org/wiki/Quadratic_equation    
        float result = b * b - 4.0f * a * c;
        if (result >= 0.0f)
        {
            float sqrt = Mathf.Sqrt(result);
            float inv = 1.0f / (2.0f * a);
            u0 = (-b + sqrt) * inv;
            u1 = (-b - sqrt) * inv;
            return true;
        }
        return false;
    }

    void SphereSphereSweep(float ra, Vector3 A0, Vector3 A1, float rb, Vector3 B0, Vector3 B1, ref float u0, ref float u1, float tTime)
    {
        // VA and VB are displacements over the whole sweep, not per-second velocities. The gap
        // between the centres equals ra + rb when |AB + u·VAB|² = rab², which expands to a·u² +
        // b·u + (|AB|² - rab²) = 0, with u running from 0 to 1 across the sweep.
        Vector3 VA = A1 - A0; //our speed vector
        Vector3 VB = B1 - B0; //their speed vector
        Vector3 AB = B0 - A0; //dist between the two
        Vector3 VAB = VB - VA; //Velocity delta or relative speed
        float rab = ra + rb;
        //Calculates the coefficient of the quadratic equation 
        float a = Vector3.Dot(VAB, VAB);
        float b = 2.0f * Vector3.Dot(VAB, AB);
        // c here is rab squared; the constant term passed to the solver is c2.
        float c = (rab * rab);
        float cd = Vector3.Dot(AB, AB);
        float c2 = cd - c;
        // The cars already touch at the start, so both outputs get 0.01, which is not scaled by
        // tTime.
        if (cd <= c)
        {
            u0 = 0.01f;
            u1 = 0.01f;
            return;
        }
        // intersection exists?
        if (QuadraticFormula(a, b, c2, ref u0, ref u1))
        {
            // Actually masking the issue here, not too much of a hack tho      
            if (u0 > u1)
            {
                u0 = u1;
            }
            // The smaller root is the first touch, and multiplying by tTime turns the fraction of
            // the sweep into seconds. Example: rival 10 ahead, we travel 100 and it travels 50
            // over 5 seconds, radii 2 each: a = 2500, b = -1000, c2 = 100 - 16 = 84, roots 0.28
            // and 0.12, so 0.12 × 5 = 0.6 seconds, the time to close a gap of 6 at 10 per second.
            u0 = u0 * tTime;
            return;
        }
        u0 = 1000f; //weve tried predicting it and its not likely to touch a vehicle , so just make it 1000seconds away
    }


}
