/*
 * Holds one ground contact from Wheel's ray casts: normal, point, surface velocity, friction and
 * compression depth.
 */
using UnityEngine;

public class WheelCollision {
	public Vector3 m_normal = new Vector3(0f, 0f, 0f);
	public Vector3 m_contactPos = new Vector3(0f, 0f, 0f);
	public Vector3 m_velocity = new Vector3(0f, 0f, 0f);
	public Rigidbody m_phkBody;
	public float m_frictionCoef = 0f;
	public float m_compression = 0f;
}
