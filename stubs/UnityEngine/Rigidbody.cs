// Stand-in for UnityEngine.Rigidbody, ForceMode and RigidbodyConstraints (Unity 4). Forces and
// torques added with ForceMode.Force pile up until the physics step (Physics.Simulate) integrates
// them once; impulses change the velocities at once. Angular motion goes through the inertia
// tensor in the body's own frame, about the centre of mass. Position and rotation are the
// transform's.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126,
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		/// Principal moments in the body's axes, kept as assigned.
		public Vector3 inertiaTensor = Vector3.one;
		/// In the body's local space, from the transform's origin.
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;
		public int solverIterationCount = 6;

		internal Vector3 m_force;
		internal Vector3 m_torque;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Impulse)
				velocity += force / mass;
			else
				m_force += force;
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (mode == ForceMode.Impulse)
				angularVelocity += AngularAcceleration(torque);
			else
				m_torque += torque;
		}

		/// The world angular acceleration a world torque gives: I^-1 applied in the body's frame.
		Vector3 AngularAcceleration(Vector3 torque)
		{
			Quaternion r = transform.rotation;
			Vector3 t = Quaternion.Inverse(r) * torque;
			return r * new Vector3(t.x / inertiaTensor.x, t.y / inertiaTensor.y, t.z / inertiaTensor.z);
		}

		/// One physics step of dt: gravity and the gathered forces change the velocities, then the
		/// centre of mass moves and the body turns about it.
		internal void Step(float dt)
		{
			Vector3 force = m_force, torque = m_torque;
			m_force = m_torque = Vector3.zero;
			if (constraints == RigidbodyConstraints.FreezeAll)
			{
				velocity = angularVelocity = Vector3.zero;
				return;
			}
			velocity += (Physics.gravity + force / mass) * dt;
			angularVelocity += AngularAcceleration(torque) * dt;

			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 centre = t.position + rot * centerOfMass + velocity * dt;
			float turn = angularVelocity.magnitude * dt;
			if (turn > 1E-09f)
				rot = (Quaternion.AngleAxis(turn * Mathf.Rad2Deg, angularVelocity) * rot).Normalized();
			t.rotation = rot;
			t.position = centre - rot * centerOfMass;
		}
	}
}
