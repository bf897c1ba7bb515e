/*
 * Follows a vehicle along a racing line held by a ValtaToSplineData found by tag. Each frame it
 * caches the nearest point, a speed-scaled look-ahead point, their fractions of the loop, the
 * spline orientation and target speed there, and the usable width ahead. The getters only return
 * these cached values, so they hold defaults until the first Update that has spline data.
 */
using UnityEngine;

public class AI_GetNearestSplinePoint : MonoBehaviour {

	public Spline spline;
	public Transform target;
	public float offset;
	public Vector3 nearestPoint;
	public float nearestParam;
	public Vector3 nearestPointAHead;
	public float nearestParamAHead;
	private float distanceFromStart;
	
	[Range(0, 5)]
	public int iterations = 5;
	public float diff = 1f;
	public WrapMode wMode = WrapMode.Loop;
	private Vehicle m_Vehicle;
	private bool firstTime = true;
	private float customSpeed;
	private Quaternion orientationAHead;
	public float m_splineOffsetTarget;
	/// <summary>
	/// Minus one means no index has been found yet, so the next update searches the whole line
	/// rather than a window around the last index.
	/// </summary>
	private int nearestIndex = -1;
    public ValtaToSplineData wwSplineData;
	private Vector2 width;
	
	// Use this for initialization
	void Awake () {
	}

    void Start()
    {
        m_Vehicle = gameObject.GetComponent<LogicInputOutput>().VehicleObject.GetComponent<Vehicle>();

        GameObject go = GameObject.FindGameObjectWithTag("RacingSplineValtaTo");
        if (go)
        {
            wwSplineData = go.GetComponent<ValtaToSplineData>();
            nearestIndex = wwSplineData.GetNearestIndex(m_Vehicle.transform.position);
        }
    }
	
	
	void OnDestroy() {
		spline = null;
        wwSplineData = null;
	}
	
	public Vector3 GetNearestPointAhead() {
		return nearestPointAHead;
	}

    public Vector3 GetDirection()
    {
		return nearestPointAHead - nearestPoint;
	}

	public Vector3 GetNearestPoint() {
		return nearestPoint;
	}
		
	public float GetCustomSpeed() {
		return customSpeed;
	}
	
	public Quaternion GetOrientationSpline() {
		return orientationAHead;
	}
	
	public float GetDistanceFromStart() {
		return distanceFromStart;	
	}
	
	public int GetSplineLength() {
        return wwSplineData.GetLength();
	}

	// Update is called once per frame
	void Update () {
        if (wwSplineData && m_Vehicle)
        {
            GetNearestPointsForSteering(m_Vehicle.transform.position, 10);
        }
	}
	
	public Vector2 GetWidth() {
		return width;	
	}
	
	void FixedUpdate () {
	}
	
	void GetNearestPointsForSteering(Vector3 position, float speed) {
        if (wwSplineData)
        {
            if (nearestIndex == -1)
            {
                nearestIndex = wwSplineData.GetNearestIndex(position);
            }
            else
            {
                nearestIndex = wwSplineData.GetNearestIndex(position, nearestIndex - 10, nearestIndex + 10);
            }

            float vehicleSpeed = m_Vehicle.m_vehicle.m_ChassisState.m_speed;
            float minLookAhead = 18f;
            // Look-ahead in spline points is 0.45 per unit of chassis speed, with a floor of 18:
            // speed 20 gives 9, which is raised to 18, and speed 60 gives 27.
            float addDist = vehicleSpeed * 0.45f;
            if (addDist < minLookAhead)
            {
                addDist = minLookAhead;
            }

            int finalDestPos = nearestIndex + (int)addDist;
            // Wraps past the end of the loop with one subtraction: with 1000 points, nearest index
            // 990 and look-ahead 27, index 1017 becomes 17. This holds only while the look-ahead
            // stays below the point count.
            if (finalDestPos >= wwSplineData.GetLength())
            {
                finalDestPos -= wwSplineData.GetLength();
            }

            nearestPointAHead = wwSplineData.GetPosition(finalDestPos);
            nearestPoint = wwSplineData.GetPosition(nearestIndex);
            orientationAHead = wwSplineData.GetOrientation(nearestIndex);

            int totalLength = wwSplineData.GetLength();

            // These are fractions of the loop in [0, 1): index 990 of 1000 gives 0.99. LogicInfo
            // reads nearestParam to build race progress.
            nearestParam = (float)nearestIndex / totalLength;
            nearestParamAHead = (float)finalDestPos / totalLength;

            // Target speed is sampled five points ahead of the car and wrapped like the look-ahead
            // index. customSpeed keeps only the z component of the returned vector.
            int speedIndex = nearestIndex + 5;
            if (speedIndex >= wwSplineData.GetLength())
            {
                speedIndex -= wwSplineData.GetLength();
            }

            Vector3 speedData = wwSplineData.GetCurvatureSpeedAndSmoothSpeed(speedIndex);
            customSpeed = speedData.z;
            // GetMinWidth fills width by reference over the look-ahead span. Each component then
            // loses a 3-unit margin and is floored at zero, so (5, 2) becomes (2, 0).
            wwSplineData.GetMinWidth(nearestIndex, (int)addDist, ref width);
            float margin = 3;
            width.x -= margin;
            width.y -= margin;
            if (width.x < 0)
                width.x = 0;
            if (width.y < 0)
                width.y = 0;
        }
	}
	
	private void NormalizeQuaternion( ref Quaternion q ){
     	float sum = 0 ;
     	for( int i = 0 ; i < 4 ; ++i )
        	sum += q[i]*q[i] ;
     	
     	float magnitudeInverse = 1 / Mathf.Sqrt( sum ) ;
     	for( int i = 0 ; i < 4 ; ++i )
        	q[i] *= magnitudeInverse ;
   	}
	
	/// <summary>
	/// Returns the sine of the heading error to targetT after it is shifted by m_splineOffsetTarget
	/// along the spline's right axis. The vector to that target has its spline-up component
	/// removed, and its projection on the car's right is divided by its length.
	/// </summary>
	float GetSineAngle(Vector3 currentT, Vector3 targetT, Vector3 up, Vector3 right, Vector3 forward) {
  		//Get orientation from spline
	    Vector3 lineRight = orientationAHead * Vector3.right;
	    Vector3 lineUp = orientationAHead * Vector3.up;
	    Vector3 offsetFromLine = lineRight * m_splineOffsetTarget;
     	
     	Vector3 offsetTarget = targetT + offsetFromLine;

     	Vector3 toTarget = offsetTarget - currentT;
        float ortho = -Vector3.Dot(toTarget, lineUp);
        Vector3 orthoVect = ortho * lineUp;
		Vector3 projectedTarget = offsetTarget + orthoVect;
		
	    Vector3 toProjected = projectedTarget - currentT;

        float distance = toProjected.magnitude;
        float lateral = Vector3.Dot(toProjected, right);
        float sineAngle = lateral / distance;
		
       	Vector3 targetToCar = currentT - offsetTarget;
        
        float sidewaysDist = Vector3.Dot(targetToCar, lineRight);
		
		//sfirstTime is to stop a massive gap between splineOffset between car position and target spline offset
		if (firstTime) {
			// On the first call only, the offset is seeded from the car's sideways distance to the
			// target, clamped to [-1.5, 2], so 3.4 becomes 2.
			firstTime = false;
			m_splineOffsetTarget = Mathf.Clamp(sidewaysDist, -1.5f, 2);
		}
		
	    //NegVect lineCross go opposite direction of spline because you are currently heading in the same
		//direction as the spline, so need to be countered

	    return sineAngle;
	}
	
	/// <summary>
	/// Returns Atan2, in radians, of the negated dot of forward with the spline's right axis
	/// against the dot of forward with targetT1 to targetT2. That segment is first shifted by 0.15
	/// of the car's sideways offset from targetT2, so a 2-unit offset moves it 0.3 units.
	/// </summary>
	float GetSineAngle2(Vector3 currentT, Vector3 targetT1, Vector3 targetT2, Vector3 up, Vector3 right, Vector3 forward) {
		Vector3 direction = targetT2 - targetT1;
		Vector3 crossDirection = orientationAHead * Vector3.right * direction.magnitude;
		
		//control offset of ideal path by multiplying angle by another direction
		Vector3 newCrossDir = crossDirection.normalized;
		
		Vector3 aheadToCar = (currentT - targetT2);
		float sideways = Vector3.Dot(aheadToCar, newCrossDir);
		newCrossDir *= (0.15f * sideways);
		
		direction -= newCrossDir;
		
		//want to see where the target is relative so negate both vectors
		float yS = -Vector3.Dot(forward, crossDirection);
		float x = Vector3.Dot(forward, direction);

		float angle = Mathf.Atan2(yS, x);

		//NegVect lineCross go opposite direction of spline because you are currently heading in the same
		//direction as the spline, so need to be countered
		return angle;
	}
	
	public int GetNearestIndexPoint() {
		return nearestIndex;
	}
}
