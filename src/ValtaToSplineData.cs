/*
 * Samples a centre spline into a closed loop of racing-line points and precomputes per-point data
 * from it. CreateSplineData starts at the point nearest the "StartEnd" object, samples position
 * and orientation with a fixed parameter step, and then fills curvature with grip-limited speed, a
 * braking-smoothed speed, and distances to the left and right edge splines, in that order. The
 * lists are only appended to. After that, the getters read them by a shared point index. The range
 * searches wrap past the last index back to 0 because the line is treated as a loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValtaToSplineData : MonoBehaviour {

	public bool drawInEditor = false;

	private float progressBar = 0f;

	/// <summary>
	/// The four lists are parallel, so entry i of each describes the same sampled point.
	/// </summary>
	public List<Vector3> m_racingLinePoints = new List<Vector3>();
	public List<Quaternion> m_racingLineOrientation = new List<Quaternion>();
	/// <summary>
	/// x is signed curvature, y is the grip-limited speed in m/s, and z is that speed after braking
	/// smoothing.
	/// </summary>
	public List<Vector3> m_racingLineCurvatureSpeedSmoothSpeed = new List<Vector3>();
	/// <summary>
	/// x is the distance to the left edge spline and y is the distance to the right one.
	/// </summary>
	public List<Vector2> m_racingLineWidth = new List<Vector2>();

	public int debudDrawLength = 10;

	/// <summary>
	/// Passed as the friction coefficient. With 1, speed is sqrt(9.81/|curvature|) and braking
	/// deceleration is -9.81.
	/// </summary>
	float grip_Coeff = 1f;

	private GameObject startendObj;

	void Start()
	{
		startendObj = GameObject.Find("StartEnd");
	}

	/// <summary>
	/// CreateSplineData repeats this lookup itself, so it doesn't rely on Awake or Start having
	/// run.
	/// </summary>
	void Awake()
	{
		startendObj = GameObject.Find("StartEnd");
	}

	/// <summary>
	/// After this the lists are null, so any getter called later throws.
	/// </summary>
	void OnDestroy()
	{
		m_racingLinePoints.Clear();
		m_racingLinePoints = null;
		m_racingLineOrientation.Clear();
		m_racingLineOrientation = null;
		m_racingLineCurvatureSpeedSmoothSpeed.Clear();
		m_racingLineCurvatureSpeedSmoothSpeed = null;
		m_racingLineWidth.Clear();
		m_racingLineWidth = null;
		startendObj = null;
	}

	public int GetLength()
	{
		return m_racingLinePoints.Count;
	}

	public Vector3 GetPosition(int index)
	{
		return m_racingLinePoints[index];
	}

	public Quaternion GetOrientation(int index)
	{
		return m_racingLineOrientation[index];
	}

	public Vector3 GetCurvatureSpeedAndSmoothSpeed(int index)
	{
		return m_racingLineCurvatureSpeedSmoothSpeed[index];
	}

	/// <summary>
	/// Compares squared distances to avoid square roots. Strict &lt; keeps the lowest index on
	/// ties, and an empty list returns -1.
	/// </summary>
	public int GetNearestIndex(Vector3 position)
	{
		float minDist = float.MaxValue;
		int minIndex = -1;

		for(int i = 0; i < m_racingLinePoints.Count; i++)
		{
			Vector3 point = m_racingLinePoints[i];
			Vector3 vec = position - point;
			float distSq = vec.sqrMagnitude;
			if(distSq < minDist){
				minDist = distSq;
				minIndex = i;
			}
		}

		return minIndex;
	}

	/// <summary>
	/// End is exclusive. Only one wrap is applied to each bound. With 100 points, start -5 and end
	/// 10 become 95 and 10, so the else branch scans 95..99 and then 0..9. If start equals end
	/// after wrapping, the whole loop is scanned.
	/// </summary>
	public int GetNearestIndex(Vector3 position, int startRange, int endRange)
	{
		float minDist = float.MaxValue;
		int minIndex = -1;

		if( startRange < 0 ){
			startRange += m_racingLinePoints.Count;
		}

		if( endRange >= m_racingLinePoints.Count ){
			endRange -= m_racingLinePoints.Count;
		}

		if (startRange < endRange) {
			for (int i = startRange; i < endRange; i++) {
				Vector3 point = m_racingLinePoints [i];
				Vector3 vec = position - point;
				float distSq = vec.sqrMagnitude;
				if (distSq < minDist) {
					minDist = distSq;
					minIndex = i;
				}
			}
		} else {
			for (int i = startRange; i < m_racingLinePoints.Count; i++) {
				Vector3 point = m_racingLinePoints [i];
				Vector3 vec = position - point;
				float distSq = vec.sqrMagnitude;
				if (distSq < minDist) {
					minDist = distSq;
					minIndex = i;
				}
			}

			for (int i = 0; i < endRange; i++) {
				Vector3 point = m_racingLinePoints [i];
				Vector3 vec = position - point;
				float distSq = vec.sqrMagnitude;
				if (distSq < minDist) {
					minDist = distSq;
					minIndex = i;
				}
			}
		}

		return minIndex;
	}

	/// <summary>
	/// count is the number of points scanned from index on, wrapped once past the end. With 100 widths,
	/// index 95 and count 10 scan 95..99 and 0..4. If no point is scanned, both results stay
	/// float.MaxValue.
	/// </summary>
	public void GetMinWidth(int index, int count, ref Vector2 minWidth)
	{
		int endIndex = index + count;
		// When endIndex equals index (count 0 or count equal to the list size), the else branch
		// scans the whole loop.
		if( endIndex >= m_racingLineWidth.Count ){
			endIndex -= m_racingLineWidth.Count;
		}

		float minX = float.MaxValue;
		float minY = float.MaxValue;

		if (index < endIndex) {
			for (int i = index; i < endIndex; i++) {
				minX = Mathf.Min (m_racingLineWidth [i].x, minX);
				minY = Mathf.Min (m_racingLineWidth [i].y, minY);
			}
		} else {
			for (int i = index; i < m_racingLineWidth.Count; i++) {
				minX = Mathf.Min (m_racingLineWidth [i].x, minX);
				minY = Mathf.Min (m_racingLineWidth [i].y, minY);
			}
			for (int i = 0; i < endIndex; i++) {
				minX = Mathf.Min (m_racingLineWidth [i].x, minX);
				minY = Mathf.Min (m_racingLineWidth [i].y, minY);
			}
		}

		minWidth.x = minX;
		minWidth.y = minY;
	}

	public Vector2 GetWidth(int index)
	{
		return m_racingLineWidth[index];
	}

	public void CreateSplineData(Spline spline, Spline leftSpline, Spline rightSpline)
	{
		startendObj = GameObject.Find("StartEnd");

		// Unity's object truth test means all three splines and the StartEnd object must exist,
		// otherwise nothing is built.
		if( spline && leftSpline && rightSpline && startendObj)
		{
			// For the spline to create the new Spline line, that will make the debug line show properly
			spline.UpdateSpline ();
			leftSpline.UpdateSpline ();
			rightSpline.UpdateSpline ();

			Debug.Log("Creating ValtaToSplineData function");

			Vector3 startPosition = startendObj.transform.position;
			float startParam = spline.GetClosestPointParam (startPosition, 15, 0f, 1f, 0.01f);

			float paramStep = spline.ConvertDistanceToNormalizedParameter( 1f );
			float normalizedParam = startParam;
			// The first loop samples from the start parameter up to 1, and the second from one
			// step up to one step before the start. With start 0.4 and step 0.01 that is
			// 0.40..0.99, then 0.01..0.38. A start of 0 makes wrapEnd negative, so the second loop
			// is skipped.
			float wrapEnd = normalizedParam;
			while( normalizedParam < 1f){
				Vector3 pos = spline.GetPositionOnSpline( normalizedParam );
				Quaternion orien = spline.GetOrientationOnSpline( normalizedParam );

				m_racingLinePoints.Add( pos );
				m_racingLineOrientation.Add( orien );

				normalizedParam += paramStep;
				progressBar = normalizedParam;
			}
			normalizedParam = paramStep;
			wrapEnd -= paramStep;
			while( normalizedParam < wrapEnd ){
				Vector3 pos = spline.GetPositionOnSpline( normalizedParam );
				Quaternion orien = spline.GetOrientationOnSpline( normalizedParam );

				m_racingLinePoints.Add( pos );
				m_racingLineOrientation.Add( orien );

				normalizedParam += paramStep;
			}
			progressBar = 0f;

			// The order matters: smoothing reads the y and z values that curvature adds, and both
			// it and the width pass read the point list.
			CalculateCurvatureOfSpline();
			progressBar = 0f;
			CalculateSmoothedSpeedOfSpline();

			CalculateWidthData(leftSpline, rightSpline);
		}
	}

	/// <summary>
	/// Signed curvature 1/R of the circle through three points. The offset of the middle point from
	/// the chord is measured along the horizontal normal chord × up, and 2h/(c²+h²) equals 1/R. For
	/// (-1,0,0), (0,0,1), (1,0,0): c=1, h=1, giving 1.
	/// </summary>
	float CalculateCurvature(Vector3 point1, Vector3 point2, Vector3 point3){//line1 = point1 -> point3;
		Vector3 distVec = point3-point1;
		Vector3 referenceVector = Vector3.up;
		Vector3 normalVec = Vector3.Cross(distVec, referenceVector);
		normalVec.Normalize();
		float halfChord = distVec.magnitude/2;
		float offset = Vector3.Dot(point2-point1, normalVec);
		float curvature = (offset/(halfChord*halfChord + offset*offset))*2f;
		return curvature;
	}

	/// <summary>
	/// Grip limit v = sqrt(μ·g·R). The curvature floor keeps straights finite: with μ=1 that gives
	/// about 9904 m/s, while curvature 1 gives about 3.13.
	/// </summary>
	float CalculateSpeedMPS(float curvature, float co_eff = 2f, float gravity = 9.81f){
		float absCurvature = Mathf.Max(Mathf.Abs(curvature), 0.0000001f);
		return Mathf.Sqrt(gravity*co_eff/absCurvature);
	}

	float CalculateSpeedMPSCamber2(float curvature, float camber, float co_eff, float gravity){
		float absCurvature = Mathf.Max(Mathf.Abs(curvature), 0.0000001f);
		float R = 1.0f/absCurvature;

		float camberInDeg = camber*57.29578f;//convert to degrees
		float maxSpeedMSSq = R*gravity*(Mathf.Sin(camberInDeg)-co_eff*Mathf.Cos(camberInDeg))/(Mathf.Cos(camberInDeg)+co_eff*Mathf.Sin(camberInDeg));
		float maxSpeedMS = Mathf.Sqrt(maxSpeedMSSq);
		return maxSpeedMS;
	}

	float CalculateSpeedMPSCamber(float curvature, float camber, float co_eff, float gravity){
		float absCurvature = Mathf.Max(Mathf.Abs(curvature), 0.0000001f);
		float R = 1.0f/absCurvature;
		float speed = 0.0f;
		float speed1 = Mathf.Sqrt(Mathf.Abs((Mathf.Tan(camber)+co_eff/(1-(co_eff*Mathf.Tan(camber))))*R*gravity));
		float speed2 = Mathf.Sqrt(Mathf.Abs((Mathf.Tan(camber)-co_eff/(1+(co_eff*Mathf.Tan(camber))))*R*gravity));
		float speed3 = Mathf.Sqrt(gravity*co_eff/absCurvature);

		if (curvature < 0f) {
			if (camber < 0f) {
				speed = Mathf.Min (speed1, speed2);
				speed = Mathf.Min (speed, speed3);
			} else {
				speed = Mathf.Max (speed1, speed2);
				speed = Mathf.Max (speed, speed3);
			}
		} else {
			if (camber < 0f) {
				speed = Mathf.Max (speed1, speed2);
				speed = Mathf.Max (speed, speed3);
			} else {
				speed = Mathf.Min (speed1, speed2);
				speed = Mathf.Min (speed, speed3);
			}
		}
		return speed;
	}

	void DebugOutputSpeedData()
	{
	}

	/// <summary>
	/// Each point's curvature through its neighbours, wrapping round the loop, and the speed the
	/// grip allows there. The smoothed speed starts as that speed.
	/// </summary>
	void CalculateCurvatureOfSpline()
	{
		Debug.Log ("///////////////////////////////////////////////////////////////////////////////////////");
		int count = m_racingLinePoints.Count;
		for (int i = 0; i < count; i++)
		{
			// Neighbours wrap, so point 0 uses the last point. Adding count keeps the index
			// non-negative.
			Vector3 previous = m_racingLinePoints[(i + count - 1) % count];
			Vector3 next = m_racingLinePoints[(i + 1) % count];
			float curvature = CalculateCurvature(previous, m_racingLinePoints[i], next);
			float speed = CalculateSpeedMPS(curvature, grip_Coeff);
			m_racingLineCurvatureSpeedSmoothSpeed.Add(new Vector3(curvature, speed, speed));
			progressBar = (float)i / count;
		}
	}

	/// <summary>
	/// Lowers each point's smoothed speed until braking can reach every slower point ahead in the
	/// distance to it.
	/// </summary>
	void CalculateSmoothedSpeedOfSpline()
	{
		int count = m_racingLineCurvatureSpeedSmoothSpeed.Count;
		float decelleration = -grip_Coeff * 9.81f;
		// With both speeds 0 the formula leaves only the error term, so margin is 6.
		float margin = BrakingDistance(0f, 0f, decelleration);
		for (int i = 0; i < count; i++)
		{
			Vector3 data = m_racingLineCurvatureSpeedSmoothSpeed[i];
			float distance = 0f;
			// Looks ahead until the distance covered exceeds the stopping distance from the
			// current smoothed speed. Lowering z inside the loop shortens this horizon.
			for (int k = 1; k < count && distance < BrakingDistance(data.z, 0f, decelleration); k++)
			{
				int j = (i + k) % count;
				distance += (m_racingLinePoints[j] - m_racingLinePoints[(j + count - 1) % count]).magnitude;
				float slower = m_racingLineCurvatureSpeedSmoothSpeed[j].y;
				// Reads the raw speed y of later points, not their smoothed z, so the result
				// doesn't depend on processing order.
				if (slower < data.z && BrakingDistance(data.z, slower, decelleration) > distance)
				{
					// Sets the highest speed that still brakes to the slower speed within distance
					// minus margin (v² = vf² − 2a·d). It only ever lowers z. For slower 10 and
					// distance 16, v = sqrt(100 + 19.62·10) ≈ 17.21.
					data.z = Mathf.Sqrt(slower * slower - 2f * decelleration * Mathf.Max(distance - margin, 0f));
				}
			}
			m_racingLineCurvatureSpeedSmoothSpeed[i] = data;
			progressBar = (float)i / count;
		}
	}

	void OnDrawGizmos()
	{
		DrawSplineData();
	}

	void DrawSplineData()
	{
		if (!drawInEditor)
			return;
		// Clamping to Count-1 keeps i+1 in range, and an empty list gives -1, so nothing is drawn.
		int count = Mathf.Min(debudDrawLength, m_racingLinePoints.Count - 1);
		for (int i = 0; i < count; i++)
		{
			Debug.DrawLine(m_racingLinePoints[i], m_racingLinePoints[i + 1], Color.green);
		}
	}

	void OnDrawGizmosSelected()
	{
		DrawSplineData();
	}

	float MSTOMPH(float a)
	{
		return a*2.2374146f;
	}

	float MPHTOMS(float a)
	{
		return a*0.446f;
	}

	/// <summary>
	/// Kinematic distance (vf²−vi²)/(2a) plus a fixed error term. Deceleration is negative, so
	/// slowing down gives a positive distance, and the tiny term avoids dividing by zero. For 20→0
	/// at -9.81: 400/19.62 + 6 ≈ 26.39.
	/// </summary>
	float BrakingDistance(float vi, float vf, float decelleration, float error = 6f)
	{
		float dist = (vf*vf - vi*vi)/((2*decelleration) + 0.000001f) + error;
		return dist;
	}

	/// <summary>
	/// Each point's distance to the left (x) and right (y) edge of the track.
	/// </summary>
	void CalculateWidthData(Spline leftSpline, Spline rightSpline)
	{
		foreach (Vector3 point in m_racingLinePoints)
		{
			// Distances are unsigned straight-line lengths to the nearest found point on each
			// edge.
			m_racingLineWidth.Add(new Vector2(DistanceToSpline(point, leftSpline), DistanceToSpline(point, rightSpline)));
		}
	}

	float DistanceToSpline(Vector3 point, Spline spline)
	{
		// Uses the same closest-parameter search arguments as the start lookup, so accuracy
		// depends on that search.
		float param = spline.GetClosestPointParam(point, 15, 0f, 1f, 0.01f);
		return (spline.GetPositionOnSpline(param) - point).magnitude;
	}

}
