/*
 * Models one vehicle wheel as a ray-cast spring with a slip-based grip force and a spinning rotor.
 * Hub position, velocity, angular velocity and orientation are set first; precalc then places the
 * top and bottom tyre points, and calcCompression casts between them to fill m_collision with the
 * deepest contact. calculateForce turns that contact into a world-space force plus m_gripTorque
 * and m_angVelSurfaceMatch. updatewheelvelocities then integrates spin from drive, down, brake and
 * grip torque. m_collision persists between steps, so a cached pass can reuse the last contact
 * plane instead of ray casting again.
 */
using UnityEngine;

public class Wheel  : Rotatable
{
	private const float PI_WOO = 3.1415927f;
	private const float TWO_PI_WOO = 6.2831855f;
	private const float FOUR_PI_WOO = 12.566371f;
	private const float PI_OVER_TWO_WOO = 1.5707964f;
	private const float PI_OVER_FOUR_WOO = 0.7853982f;
	private const float RADTODEG_WOO = 57.295776f;
	private const float DEGTORAD_WOO = 0.017453292f;




	/// <summary>
	/// Set only by Init; while it stays 0, every torque in updatewheelvelocities leaves the spin
	/// unchanged.
	/// </summary>
	public float m_invMomentInertia;

	/// <summary>
	/// Columns 0 and 1 are copied into m_axis and m_up by setHubOrient.
	/// </summary>
	public Matrix4x4 m_hubOrient;
	public Rigidbody attachedRigidBody;
	public float m_damping = 30000f;
	public  float m_springConst = 100000f;
	public  float m_mass = 2f;
	public  float m_momentInertia = 4f;
	public  float m_radius = 0.4f;
	public  float m_maxSpringForce = 40000f;
	public  float m_maxGripSpringForce = 15000f;
	public  float m_vehicleSpeed = 0f;
	public  float m_frictionCoef = 1.8f;
	public  bool m_wheelPresent = true;

	public  Vector3 m_axis = new Vector3(1f, 0f, 0f);
	public  Vector3 m_up = new Vector3(0f, 1f, 0f);
	public  Vector3 m_hubPos = new Vector3(0f, 0f, 0f);
	public  Vector3 m_hubVel = new Vector3(0f, 0f, 0f);
	public  Vector3 m_hubAngVel = new Vector3(0f, 0f, 0f);
	public  float m_steerRatio = 0f;
	public  float m_Ackerman = 0f;
	public  Vector3 m_tyreLowest = new Vector3(0f, 0f, 0f);
	public  Vector3 m_tyreHighest = new Vector3(0f, 0f, 0f);


	public  Vector3 m_contactVel = new Vector3(0f, 0f, 0f);
	public  Vector3 m_planarVel = new Vector3(0f, 0f, 0f);
	public  float m_slipRatio = 1f;
	public  float m_slipAngle = 0f;
	public  float m_lateralSlip = 0f;
	public  float m_longSlip = 0f;
	public  float m_angle = 0f;
	public  float m_normalVel = 0f;
	public  float m_load = 0f;
	/// <summary>
	/// Current contact, kept across steps; in cached mode its normal and point form the plane that
	/// raycastCollision tests against.
	/// </summary>
	public  WheelCollision m_collision = new WheelCollision();
	public  Vector3 m_force = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Spin rate at which the tyre would roll without slipping. calculateForce writes it, and
	/// updatewheelvelocities uses it as the limit that grip torque may drive the spin to.
	/// </summary>
	public  float m_angVelSurfaceMatch = 0f;
	public  float m_planarSlip = 0f;
	public  float m_compressForce = 0f;
	public  float m_gripTorque = 0f;
	public  float m_driveTorque = 0f;
	public  float m_downTorque = 0f;
	public  float m_brakingTorque = 0f;
	/// <summary>
	/// Static, so shared by every wheel; used instead of the instance radius, spring and damping
	/// when m_wheelPresent is false.
	/// </summary>
	public  static float m_missingWheelRadius = 0.2f;
	public  static float m_missingWheelSpringConst = 100000f;
	public  static float m_missingWheelDamping = 20000f;
	public  int m_collisionFilter = 0;


	/// <summary>
	/// Scratch contact for castRayTest, so a ray that penetrates less deeply never overwrites
	/// m_collision.
	/// </summary>
	private WheelCollision tempWheelColl = new WheelCollision();
	private Vector3 contactVel = new Vector3();
	private Vector3 hubToContact = new Vector3();
	private Vector3 contactVelNoAxialVel = new Vector3();
	private Vector3 vForce = new Vector3();

	private Vector3 fromToPlane = new Vector3();
	private Vector3 toToPlane = new Vector3();
	private Vector3 contactTo = new Vector3();

	private Vector3 velCollision = new Vector3();
	private Vector3 angVelCollision = new Vector3();
	private Vector3 relposCollision = new Vector3();

	private Vector3 totalAngVel = new Vector3();
	private Vector3 totalAngVelCrosshubToContact = new Vector3();
	private Vector3 hubangvelTohubtoContact = new Vector3();
	private Vector3 tempCross = new Vector3();

	private Vector3 planeVel = new Vector3();
	private Vector3 planeVelNorm = new Vector3();
	private Vector3 gripForce = new Vector3();
	private Vector3 hubtoforce = new Vector3();

	private float differentialSlipRatio = 0f;
	private float differentialSlipRatio2 = 0f;

	private float tanSlipAngle = 0f;
	private Vector3 lateralVec = new Vector3();
	private Vector3 forwardVec = new Vector3();

	private float mass = 20f;
	private float radius = 0.34f;
	private float width = 0.2f;
	private float RollingFrictionCoefficient = 0.018f;
	private float gripCoefficent = 1f;
	private float maxSteeringAngle = 28f;

	private float[] aFMonster=new float[]{1.4f,-55,2000,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.06f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] bFMonster=new float[]{1.5f,25,2300,23.3f,370,0.1f,0,0.055f,-0.024f,0.014f,0.26f};
	private float[] aRMonster=new float[]{1.4f,-55,2000,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.06f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] bRMonster=new float[]{1.5f,25,2300,23.3f,370,0.1f,0,0.055f,-0.024f,0.014f,0.26f};


	private float[] aFSim=new float[]{1.5f,-40,1500,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.15f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] bFSim=new float[]{1.5f,-80,1950,23.3f,390,0.05f,0,0.055f,-0.024f,0.014f,0.26f};
	private float[] aRSim=new float[]{1.4f,-55,1850,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.06f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] bRSim=new float[]{1.5f,-110,1700,23.3f,370,0.1f,0,0.055f,-0.024f,0.014f,0.26f};

	private float[] aFDrift=new float[]{1.45f,-96,2345,475,21,0.013f,-0.34f,0.14f,0.019f,-0.019f,-0.18f,-11,-0.021f,0.98f,-2.4f};
	private float[] bFDrift=new float[]{1.65f,-190,2145,23.3f,700,0f,0.0068f,0.055f,-0.024f,0.014f,0.26f,-86.0f,350f};
	private float[] aRDrift=new float[]{1.45f,-96,2450,475,21,0.013f,-0.34f,0.14f,0.019f,-0.019f,-0.18f,-11,-0.021f,0.98f,-2.4f};
	private float[] bRDrift=new float[]{1.65f,-190,2145,23.3f,700,0f,0.0068f,0.055f,-0.024f,0.014f,0.26f,-86.0f,350f};


	private float[] aF205=new float[]{1.5f,-40,1500,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.15f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] bF205=new float[]{1.5f,-80,1950,23.3f,390,0.05f,0,0.055f,-0.024f,0.014f,0.26f};
	private float[] aR205=new float[]{1.4f,-55,1550,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.06f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] bR205=new float[]{1.5f,-110,1700,23.3f,370,0.1f,0,0.055f,-0.024f,0.014f,0.26f};

	private float[] aFDrift_old=new float[]{1.3f,-35,1300,2200,10,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.15f,-11,-0.29f,17.8f,-2.4f};
	private float[] bFDrift_old=new float[]{1.3f,-70,1450,23.3f,400,0.05f,0,0.055f,-0.024f,0f,0,0,0};
	private float[] aRDrift_old=new float[]{1.3f,-35,1300,2200,10,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.15f,-11,-0.29f,17.8f,-2.4f};
	private float[] bRDrift_old=new float[]{1.35f,-70,1400,23.3f,400,0.05f,0,0.055f,-0.024f,0f,0,0,0};

	private float anglenormal=0f;
	private float cosAngleNormal=0f;

	private float[] a = new float[]{1.5f,-40,1600,2600,8.7f,0.014f,-0.24f,1f,-0.03f,-0.0013f,-0.06f,-8.5f,-0.29f,17.8f,-2.4f};
	private float[] b = new float[]{1.5f,-80,1950,23.3f,390,0.05f,0,0.055f,-0.024f,0.014f,0.26f};


	private float deltaRatio1=0f;
	private float deltaRatio2=0f;
	private float deltaRatio3=0f;
	private float deltaRatio4=0f;
	private float deltaAngle=0f;
	private float normalForceFactor=0f;

	private Vector3 wheelMotionDirection = new Vector3();

	private int slipRes;
	private float lateralSlipVelo=0f;
	private float longitunalSlipVelo=0f;
	private float dampingslipAngle=0f;
	private float dampingslipRatio=0f;
	private float ca;
	private float cb;

	private float[] slipRatio_hat;
	private float[] slipAngle_hat;
	private Vector3 force = new Vector3();
	private Vector3 worldForce = new Vector3();
	private Vector3 pippo = new Vector3();
	private Vector3 pluto = new Vector3();
	private Vector3 totalForce = new Vector3();
	private Vector3 pos = new Vector3();
	private Vector3 modelPosition = new Vector3();

	private float originalRotation=0f;
	private float frontRearRep=0f;
	private float Fx=0f;
	private float Fy=0f;

	private float RollingResistance=0;
	private float m_gripCoefficent=0f;
	private float[] c;



	public float calculateForce_sr_max = 10;

	public static float DegToRad (float degrees){
		return degrees * DEGTORAD_WOO;
	}

	/// <summary>
	/// Copies tuning from init and derives the inverse inertia; a zero moment of inertia makes it
	/// infinite. The axis, up, hub and vehicle speed values in init are not read.
	/// </summary>
	public void Init (Wheel_Init_SDK init){
		m_damping =  init.m_damping;
		m_springConst =  init.m_springConst;
		m_mass =  init.m_mass;
		m_momentInertia =  init.m_momentInertia;
		m_invMomentInertia = 1.0f / m_momentInertia;
		
		
		m_radius =  init.m_radius;
		m_maxSpringForce =  init.m_maxSpringForce;
		m_maxGripSpringForce =  init.m_maxGripSpringForce;
		
		m_frictionCoef =  init.m_frictionCoef;
		m_steerRatio =  init.m_steerRatio;
		m_Ackerman =  init.m_Ackerman;
	}

	//WheelRot
	public override float getAngVel ()
	{	return this.m_angVel;}

	public override float getUpTorque ()
	{	return this.m_gripTorque;}

	public override void setDriveTorque (float torque)
	{	this.m_driveTorque = torque;}

	public override void setDownTorque (float torque)
	{	this.m_downTorque = torque;}

	public override float getMomInertia ()
	{	return this.m_momentInertia;}


	//VehicleWheel
	public void setHubAngVel (Vector3 hubAngVel)
	{	this.m_hubAngVel = hubAngVel;}

	public void setHubPos (Vector3 hubPos)
	{	this.m_hubPos = hubPos;}

	public void setHubVel (Vector3 hubVel)
	{	this.m_hubVel = hubVel;}

	public void setHubOrient  (Matrix4x4 hubOrient)
	{	m_hubOrient = hubOrient;
		m_up = hubOrient.GetColumn(1);
		m_axis = hubOrient.GetColumn(0);
	}

	public void setBrakeTorque (float torque)
	{	m_brakingTorque = torque;}

	public float getDriveTorque ()
	{ 	return m_driveTorque;}

	public void setVehicleSpeed (float sp)
	{	m_vehicleSpeed = sp;}



	public Vector3 getAxis ()
	{	return m_axis;}

	public Vector3 getUp ()
	{	return m_up;}

	public Vector3 getVelocity ()
	{	return m_hubVel;}

	public Vector3 getContactPatchVel ()
	{	return m_contactVel;}

	public float getSlipRatio ()
	{	return m_slipRatio;}

	public float getSlipAngle ()
	{	return m_slipAngle;}

	public float getLateralSlip ()
	{	return m_lateralSlip;}

	public float getLongSlip ()
	{	return m_longSlip;}

	public Vector3 getHubPos ()
	{	return m_hubPos;}

	public void getForce(ref Vector3 force)
	{	force = m_force;}

	public void getForcePos(ref Vector3 forcePos)
	{	forcePos = m_collision.m_contactPos;}

	/// <summary>
	/// WheelCollision is a class, so this hands out the wheel's own contact object; changes the
	/// caller makes to it change the wheel's contact.
	/// </summary>
	public void getCollision (ref WheelCollision collision)
	{	collision = m_collision;}

	public float getSteerRatio ()
	{	return m_steerRatio;}

	public float getAckerman ()
	{	return m_Ackerman;}

	public float getAngle ()
	{	return m_angle;}

	public float getPlanarSlip ()
	{	return m_planarSlip;}

	public float getTyreCompressForce ()
	{	return m_compressForce;}




	/// <summary>
	/// Places the tyre's top and bottom points on the line through the hub at right angles to the
	/// axis. It must follow setHubPos and setHubOrient, and calcCompression casts between the two
	/// points.
	/// </summary>
	public void precalc () {
		// axis × (axis × up) is the part of −up at right angles to the axis, so the point lies
		// below the hub. Example: hub (0,1,0), up (0,1,0), axis (1,0,0) and radius 0.4 give lowest
		// (0,0.6,0) and highest (0,1.4,0).
		m_tyreLowest = Vector3.Cross(m_axis, Vector3.Cross(m_axis, m_up));
		m_tyreLowest.Normalize();
		if (m_wheelPresent) {
			m_tyreLowest *= m_radius;
		} else {
			m_tyreLowest *= m_missingWheelRadius;
		}

		m_tyreHighest = m_tyreLowest * -1f;
		m_tyreHighest += m_hubPos;
		m_tyreLowest += m_hubPos;
	}

	/// <summary>
	/// Returns whether the segment from→to meets ground. In cached mode no ray is cast: the result
	/// is true only when from and to lie strictly on opposite sides of the plane through
	/// collision's point and normal, and collision is left unchanged.
	/// </summary>
	public bool raycastCollision(ref WheelCollision collision, Vector3 from, Vector3 to, int collisionFilter, bool cached){
		if (cached)
		{
			fromToPlane = collision.m_contactPos - from;
			toToPlane = collision.m_contactPos - to;

			float fromT = Vector3.Dot(fromToPlane, collision.m_normal);
			float toT = Vector3.Dot(toToPlane, collision.m_normal);

			// Example: fromT 0.3 and toT −0.1 give a negative product, so the segment crosses; an
			// end lying exactly on the plane gives 0 and counts as a miss.
			if (fromT * toT < 0f)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		//--------------
		//if not cached:
		Vector3 forward = to - from;
		float rayLength = forward.magnitude;
		forward.Normalize();

		// Only colliders on layers 10 and 11 are hit.
		int mask = 1 << 10 | 1 << 11;

		RaycastHit [] hits = Physics.RaycastAll(from, forward, rayLength, mask);

		float nearestHitMag = 10000;
		int nearest = -1;
		// Picks the nearest hit whose collider does not belong to this wheel's own rigidbody; with
		// equal distances, the later hit wins because of <=.
		for (int i = 0; i < hits.Length; ++i)
		{
			RaycastHit hit = hits[i];
			if ((hit.collider.attachedRigidbody != attachedRigidBody) && (hit.distance <= nearestHitMag))
			{
				nearest = i;
				nearestHitMag = hit.distance;
			}
		}

		if (nearest != -1)
		{

			// ----------
			// OriginalVersion
			collision.m_normal = hits[nearest].normal;
			// Surface friction is set to a constant, not taken from the collider.
			collision.m_frictionCoef = 1.05f;
			collision.m_contactPos = hits[nearest].point;

			// Surface velocity at the contact is the hit body's linear velocity plus its angular
			// velocity crossed with the offset from the hit transform's position; a collider
			// without a rigidbody gives zero.
			relposCollision = collision.m_contactPos - hits[nearest].transform.position;
			if (hits[nearest].rigidbody)
			{
				angVelCollision = hits[nearest].rigidbody.angularVelocity;
			}
			else
				angVelCollision = Vector3.zero;

			collision.m_velocity = Vector3.Cross(angVelCollision, relposCollision);
			if (hits[nearest].rigidbody){
				velCollision = hits[nearest].rigidbody.velocity;
			}
			else
				velCollision = Vector3.zero;

			collision.m_velocity += velCollision;
			//----------

			return true;
		}

		// No hit leaves collision untouched.
		return false;
	}

	/// <summary>
	/// Casts one segment and merges it into collision only when it penetrates deeper than the depth
	/// already stored, so repeated calls keep the deepest contact.
	/// </summary>
	public void castRayTest(ref WheelCollision collision,  Vector3 from,  Vector3 to, bool cached)
	{
		if (cached)
		{
			// In cached mode the temp copy carries the old plane into raycastCollision, which
			// tests against it instead of casting.
			tempWheelColl.m_compression = collision.m_compression;
			tempWheelColl.m_contactPos = collision.m_contactPos;
			tempWheelColl.m_frictionCoef = collision.m_frictionCoef;
			tempWheelColl.m_normal = collision.m_normal;
			tempWheelColl.m_phkBody = collision.m_phkBody;
			tempWheelColl.m_velocity = collision.m_velocity;
		}

		bool hitted = raycastCollision(ref tempWheelColl, from, to, m_collisionFilter, cached);

		if (hitted)
		{
			contactTo = tempWheelColl.m_contactPos - to;
			// Depth is how far the segment end lies behind the surface along the normal. Example:
			// normal up, contact at y 0.7 and end at y 0.6 give depth 0.1.
			float depth = Vector3.Dot(tempWheelColl.m_normal, contactTo);

			// Strict >, so once compression is reset to 0, a contact at or beyond the end point
			// adds nothing.
			if (depth > collision.m_compression)
			{
				collision.m_contactPos = tempWheelColl.m_contactPos;
				collision.m_frictionCoef = tempWheelColl.m_frictionCoef;
				collision.m_normal = tempWheelColl.m_normal;
				collision.m_phkBody = tempWheelColl.m_phkBody;
				collision.m_velocity = tempWheelColl.m_velocity;
				collision.m_compression = depth;
			}
		}
	}

	/// <summary>
	/// Stores the deepest penetration of the tyre into the ground in m_collision; needs precalc
	/// first.
	/// </summary>
	public void calcCompression(bool cached, bool bike)
	{
		// A fresh pass clears the old contact, leaving an upward normal and a point far below, so
		// a miss leaves compression 0.
		if (!cached)
		{
			m_collision.m_phkBody = null;
			m_collision.m_compression = 0f;
			m_collision.m_normal = new Vector3(0f,1f,0f);
			m_collision.m_contactPos = new Vector3(0f,-100000f,0f);
			m_collision.m_velocity = Vector3.zero;
		}
	

		// Reset even in cached mode, so only penetrations found in this call count.
		m_collision.m_compression = 0f;	
		castRayTest(ref m_collision, m_tyreHighest, m_tyreLowest, cached);
		

		// Bikes add eleven rays from the hub to the rim, at _angle×5 through _angle×10 in half
		// steps. _angle is about π/5, so the rays sweep in the forward/up plane from backward (π)
		// through straight down (1.5π) to forward (2π) in 18° steps.
		if (bike)
		{
			Vector3 forward;
			Vector3 rayEnd;
			forward = new Vector3();
			rayEnd = new Vector3();
			forward = Vector3.Cross(m_axis, m_up);

			float _angle = 0.628318f;

			float calc_angle = _angle * 5f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 5.5f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 6f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 6.5f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 7f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 7.5f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 8f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 8.5f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 9f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 9.5f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);

			calc_angle = _angle * 10f;
			rayEnd = m_hubPos + m_radius * (forward * Mathf.Cos(calc_angle) + m_up * Mathf.Sin(calc_angle));
			castRayTest(ref m_collision, m_hubPos, rayEnd, cached);
		}
	}

	/// <summary>
	/// Turns m_collision into the world-space force on the hub: a damped spring along the contact
	/// normal plus a grip force in the contact plane opposing sliding.
	/// </summary>
	public Vector3 calculateForce(){
		contactVel = Vector3.zero;
		hubToContact = Vector3.zero;
		contactVelNoAxialVel = Vector3.zero;
		vForce = Vector3.zero;
		
		// Velocity of the tyre point at the contact relative to the ground: hub velocity plus
		// (spin about the axle plus hub spin) crossed with the hub-to-contact offset, minus the
		// ground's velocity.
		totalAngVel = m_axis * m_angVel + m_hubAngVel;
		hubToContact = m_collision.m_contactPos - m_hubPos;
		
		totalAngVelCrosshubToContact = Vector3.Cross(totalAngVel, hubToContact);
		contactVel = m_hubVel  + totalAngVelCrosshubToContact - m_collision.m_velocity;
		
		hubangvelTohubtoContact = Vector3.Cross(m_hubAngVel, hubToContact);
		// The same without the wheel's own spin and without the ground's velocity; used for
		// damping, the rolling-speed target and the forward speed in the slip ratio.
		contactVelNoAxialVel = m_hubVel + hubangvelTohubtoContact;
		
		tempCross = Vector3.Cross(contactVelNoAxialVel, hubToContact);

		// Spin that would cancel the contact's motion is ((v × r)·axis)/|r|². Example: v (0,0,10),
		// r (0,−0.4,0) and axis (1,0,0) give 4/0.16 = 25 rad/s, i.e. 10 m/s over a 0.4 m radius.
		m_angVelSurfaceMatch = Vector3.Dot(tempCross, m_axis);
		m_angVelSurfaceMatch /= hubToContact.sqrMagnitude;
		
		float springForce;
		if (m_wheelPresent) {
			springForce = m_collision.m_compression * m_springConst;
		} else {
			springForce = m_collision.m_compression * m_missingWheelSpringConst;
		}

		
		
		float damp;
		float normalVel;
		// Damping acts only while compressed and opposes motion along the normal. Example:
		// compression 0.1, spring 100000, normal speed −0.5 and damping 30000 give 10000 + 15000 =
		// 25000.
		if (m_collision.m_compression > 0f)
		{
			normalVel = Vector3.Dot(contactVelNoAxialVel, m_collision.m_normal);
			if (m_wheelPresent){
				damp = -m_damping * normalVel;
			} else {
				damp = -m_missingWheelDamping * normalVel;
			}
			springForce += damp;
		}

		// Negative totals become 0, so the ground never pulls the wheel down.
		if (springForce < 0f) {
			springForce = 0f;
		} else if (m_wheelPresent && springForce > m_maxSpringForce) {
			springForce = m_maxSpringForce;
		} else if (m_wheelPresent && springForce > m_missingWheelSpringConst) {
			springForce = m_missingWheelSpringConst;
		}
		
		
		m_compressForce = springForce;
		vForce = m_collision.m_normal * springForce;
		
		// Contact velocity with its normal part removed, i.e. the sliding velocity along the
		// ground.
		planeVel = contactVel - Vector3.Dot( m_collision.m_normal,contactVel) * m_collision.m_normal;
		
		m_contactVel = contactVel;
		m_planarVel = planeVel;
		
		planeVelNorm = planeVel;
		
		float planeSpeed = planeVel.magnitude;
		// With no sliding, the grip branch is skipped, and slip, grip torque and planar slip keep
		// their previous values.
		if (planeSpeed > 0f)
		{
			planeVelNorm.Normalize();
			
			// Lateral is the axle direction flattened into the contact plane; forward is normal ×
			// axis, at right angles to it in that plane.
			lateralVec = (m_axis - Vector3.Dot(m_collision.m_normal, m_axis) * m_collision.m_normal);
			lateralVec.Normalize();
			
			forwardVec = Vector3.Cross(m_collision.m_normal, m_axis);
			forwardVec.Normalize();
			
			float lateralComponent = Vector3.Dot(lateralVec, planeVelNorm);
			lateralComponent = Mathf.Clamp(lateralComponent, -1f, 1f);
			
			// Slip angle comes from the sideways share of the unit sliding direction; the clamp
			// keeps Asin defined despite rounding.
			float slipAngle = Mathf.Asin(lateralComponent);
			
			float tyreCorrAngle;
			// Lateral grip ramps linearly up to full at 15°; for example, 7.5° gives 0.5.
			if (Mathf.Abs(slipAngle) > DegToRad(15f))
			{
				tyreCorrAngle = 1f;
			}
			else
			{
				tyreCorrAngle = Mathf.Abs(slipAngle) / DegToRad(15f);
			}
			
			
			float planeVelNorm_force = Vector3.Dot(contactVelNoAxialVel, forwardVec);
			
			float slipRatio;
			// Slip ratio compares rim speed with forward ground speed, and zero forward speed
			// gives 100000. Example: spin 25, radius 0.4 and forward speed −10 (forward is normal
			// × axis) give |(−10+10)/−10| = 0.
			if (planeVelNorm_force != 0)
			{
				slipRatio = Mathf.Abs((-m_angVel*m_radius - planeVelNorm_force) / planeVelNorm_force);
			}
			else
			{
				slipRatio = 100000f;
			}
			m_slipRatio = slipRatio;
			m_slipAngle = slipAngle;
			m_lateralSlip = Vector3.Dot(lateralVec, m_hubVel);
			m_longSlip = Vector3.Dot(forwardVec, planeVel);
			
			
			float latSlip = lateralComponent * tyreCorrAngle;
			
			float longSlip = Vector3.Dot(forwardVec, planeVelNorm);
			
			// Grip opposes the sliding direction; its longitudinal part is full strength, and its
			// lateral part is scaled by the ramp.
			gripForce = -forwardVec * longSlip * 1f - lateralVec * latSlip * 1f;
			
			// Below 0.1 m/s, grip fades linearly to zero; for example, 0.05 m/s halves it.
			if (planeSpeed < 0.1f)
			{
				gripForce *= planeSpeed / 0.1f;
			}
			

			// This cap limits only the load used for grip; the normal force already added keeps
			// the uncapped value.
			if (springForce > m_maxGripSpringForce)
			{
				springForce = m_maxGripSpringForce;
			}


			// Example: a load of 25000 capped to 15000, with tyre friction 1.8 and surface
			// friction 1.05, scales the unit grip to 28350 N.
			gripForce *= ((springForce * m_frictionCoef) * m_collision.m_frictionCoef);
			
			vForce += gripForce;

			m_planarSlip = planeSpeed;

			// Axial part of the torque that the total force exerts about the hub;
			// updatewheelvelocities reads it as m_gripTorque.
			hubtoforce = Vector3.Cross(hubToContact, vForce);
			m_gripTorque = Vector3.Dot(hubtoforce, m_axis);
		}

		m_force = vForce;
		return vForce;

	}

	/// <summary>
	/// Integrates wheel spin over dt from drive, down, grip and brake torques, then advances the
	/// rotation angle. It uses m_gripTorque and m_angVelSurfaceMatch from the latest
	/// calculateForce.
	/// </summary>
	public void updatewheelvelocities(float dt)
	{
		float old = 0;
		float objective = 0;
		
		m_angVel += m_driveTorque * dt * m_invMomentInertia;
		
		
		// Spin after drive torque, kept so the grip and brake step can be undone or limited.
		old = m_angVel;//guardamos el valor para lo del objetivo.
		
		
		// Down torque may only oppose grip torque, and never by more than its size. A same-sign
		// value is set to 0, and a larger opposite one is cut to −gripTorque, so the sum becomes
		// 0.
		if (m_gripTorque * m_downTorque > 0f)
		{
			m_downTorque = 0f;
		}
		//esto es precaucion por si la gripTorque y la brake torque se van en distintas direcciones.
		else if (Mathf.Abs(m_gripTorque) < Mathf.Abs(m_downTorque))
		{
			m_downTorque = -m_gripTorque;
		}
		
		float totalTorque = m_gripTorque + m_downTorque;
		
		// When net torque outweighs the brake, braking opposes the current spin, and spins within
		// ±0.00001 get none. The step is then capped so grip cannot carry spin past rolling speed:
		// if spin was already past it, the step is undone; otherwise it stops at
		// m_angVelSurfaceMatch.
		if (Mathf.Abs(totalTorque) > m_brakingTorque)
		{
			if (m_angVel > 0.00001f)
			{
				objective = -m_brakingTorque;
			}
			else if (m_angVel < -0.00001f)
			{
				objective = m_brakingTorque;
			}
			
			m_angVel += ((totalTorque + objective) * dt * m_invMomentInertia);
			
			
			if (totalTorque >= 0f)
			{
				if (old > m_angVelSurfaceMatch)
				{
					m_angVel = old;
				}
				else if (m_angVel > m_angVelSurfaceMatch)
				{
					m_angVel = m_angVelSurfaceMatch;
				}
			}
			else if (old < m_angVelSurfaceMatch)
			{
				m_angVel = old;
			}
			else if (m_angVel < m_angVelSurfaceMatch)
			{
				m_angVel = m_angVelSurfaceMatch;
			}
			
		}
		else
		{
			
			
			// Otherwise the brake can hold the wheel. After net and braking torque, any sign
			// change or zero relative to the saved spin ends at 0, which also keeps a wheel that
			// entered this branch at 0 from moving. Example: saved spin 2 stepping to −0.5 becomes
			// 0.
			m_angVel += (totalTorque * dt  * m_invMomentInertia);
			
			if (m_angVel > 0.00001f)
			{
				objective = -m_brakingTorque;
			}
			else if (m_angVel < -0.00001f)
			{
				objective = m_brakingTorque;
			}
			
			m_angVel += (objective * dt  * m_invMomentInertia);
			
			if ((old * m_angVel) <= 0f)
			{
				m_angVel = 0f;
			}
		}
		
		// The angle wraps by at most one turn per call, keeping it near 0 to 2π.
		m_angle += dt * m_angVel;
		
		if (m_angle > TWO_PI_WOO)
		{
			m_angle -= TWO_PI_WOO;
		}
		else if (m_angle < 0f)
		{
			m_angle += TWO_PI_WOO;
		}
		
	}
}
