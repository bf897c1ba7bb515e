// Stand-in for UnityEngine.Physics, RaycastHit, Collision and ContactPoint (Unity 4). The host calls
// Simulate once per fixed step, after FixedUpdate: every rigidbody is integrated once, then the box
// colliders are tested for overlap and the scripts get OnTriggerEnter/Exit and
// OnCollisionEnter/Stay, as Unity sends them. Overlaps push nothing apart: there is no collision
// response. Rays hit boxes (triggers too, as Unity 4 does) but not one they start inside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Physics
	{
		static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);

		/// The pairs that overlapped at the last step, by the colliders' ids.
		static Dictionary<long, Collider[]> s_pairs = new Dictionary<long, Collider[]>();

		public static Vector3 gravity
		{
			get { return s_gravity; }
			set { s_gravity = value; }
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask, null);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Cast(origin, direction, distance, layermask, hits);
			return hits.ToArray();
		}

		static bool Cast(Vector3 origin, Vector3 direction, float distance, int mask, List<RaycastHit> hits)
		{
			Vector3 dir = direction.normalized;
			bool any = false;
			foreach (BoxCollider box in Boxes())
			{
				float d;
				Vector3 normal;
				if ((mask & (1 << box.gameObject.layer)) == 0 || !RayBox(box, origin, dir, distance, out d, out normal))
					continue;
				if (hits == null)
					return true;
				hits.Add(new RaycastHit(origin + dir * d, normal, d, box));
				any = true;
			}
			return any;
		}

		/// Slab test in the box's axes; the normal is the face the ray enters by.
		static bool RayBox(BoxCollider box, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 centre, half;
			Vector3[] axes = new Vector3[3];
			box.GetWorldBox(out centre, axes, out half);
			float[] h = { half.x, half.y, half.z };
			Vector3 rel = origin - centre;
			float near = 0f, far = maxDistance;
			bool inside = true;
			normal = Vector3.zero;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(rel, axes[i]), d = Vector3.Dot(dir, axes[i]);
				inside &= Math.Abs(o) <= h[i];
				if (Math.Abs(d) < 1E-12f)
				{
					if (Math.Abs(o) > h[i])
						return false;
					continue;
				}
				float t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > near)
				{
					near = t1;
					normal = d > 0f ? -axes[i] : axes[i];
				}
				far = Math.Min(far, t2);
			}
			distance = near;
			return !inside && normal != Vector3.zero && near <= far;
		}

		/// Every box collider whose object is active.
		static List<BoxCollider> Boxes()
		{
			List<BoxCollider> found = new List<BoxCollider>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					if (c is BoxCollider && !c.m_destroyed)
						found.Add((BoxCollider)c);
				}
			}
			return found;
		}

		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Host.LiveObjects())
			{
				Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (body != null)
					body.Step(dt);
			}
			Contacts(Boxes());
		}

		/// Finds the overlapping pairs, then sends the messages (scripts may move or make objects).
		static void Contacts(List<BoxCollider> boxes)
		{
			Rigidbody[] bodies = boxes.ConvertAll(box => box.attachedRigidbody).ToArray();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			List<Action> sends = new List<Action>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					Vector3 normal;
					if (ra == rb || !Overlap(a, b, out normal))
						continue;
					long key = a.m_id < b.m_id ? ((long)a.m_id << 32) | (uint)b.m_id : ((long)b.m_id << 32) | (uint)a.m_id;
					now[key] = new Collider[] { a, b };
					bool was = s_pairs.ContainsKey(key);
					if (a.isTrigger || b.isTrigger)
					{
						if (!was)
						{
							sends.Add(() => Tell(a, "OnTriggerEnter", b));
							sends.Add(() => Tell(b, "OnTriggerEnter", a));
						}
						continue;
					}
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					string message = was ? "OnCollisionStay" : "OnCollisionEnter";
					Collision toA = new Collision(normal, vb - va), toB = new Collision(-normal, va - vb);
					sends.Add(() => Tell(a, message, toA));
					sends.Add(() => Tell(b, message, toB));
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in s_pairs)
			{
				Collider a = pair.Value[0], b = pair.Value[1];
				if (!now.ContainsKey(pair.Key) && (a.isTrigger || b.isTrigger) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
				{
					sends.Add(() => Tell(a, "OnTriggerExit", b));
					sends.Add(() => Tell(b, "OnTriggerExit", a));
				}
			}
			s_pairs = now;
			foreach (Action send in sends)
				send();
		}

		/// The message goes to the scripts of the collider's object and of its rigidbody's.
		static void Tell(Collider to, string message, object argument)
		{
			Deliver(to.gameObject, message, argument);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				Deliver(body.gameObject, message, argument);
		}

		static void Deliver(GameObject go, string message, object argument)
		{
			if (!go)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed)
					mb.Invoke(message, argument);
			}
		}

		/// Separating axis test of two oriented boxes. The normal is the axis of least overlap,
		/// pointing from b towards a.
		static bool Overlap(BoxCollider a, BoxCollider b, out Vector3 normal)
		{
			Vector3 ca, cb, ha, hb;
			Vector3[] ax = new Vector3[3], bx = new Vector3[3];
			a.GetWorldBox(out ca, ax, out ha);
			b.GetWorldBox(out cb, bx, out hb);
			Vector3 d = cb - ca;
			normal = Vector3.zero;
			if (d.magnitude > ha.magnitude + hb.magnitude)
				return false; // their bounding spheres are apart
			float least = float.MaxValue;
			List<Vector3> tests = new List<Vector3>(ax);
			tests.AddRange(bx);
			foreach (Vector3 u in ax)
			{
				foreach (Vector3 v in bx)
					tests.Add(Vector3.Cross(u, v));
			}
			foreach (Vector3 test in tests)
			{
				if (test.sqrMagnitude < 1E-08f)
					continue;
				Vector3 l = test.normalized;
				float along = Vector3.Dot(d, l);
				float overlap = Reach(ax, ha, l) + Reach(bx, hb, l) - Math.Abs(along);
				if (overlap <= 0f)
					return false;
				if (overlap < least)
				{
					least = overlap;
					normal = along > 0f ? -l : l;
				}
			}
			return true;
		}

		static float Reach(Vector3[] axes, Vector3 half, Vector3 l)
		{
			return half.x * Math.Abs(Vector3.Dot(axes[0], l)) + half.y * Math.Abs(Vector3.Dot(axes[1], l)) + half.z * Math.Abs(Vector3.Dot(axes[2], l));
		}
	}

	public struct RaycastHit
	{
		readonly Vector3 m_point;
		readonly Vector3 m_normal;
		readonly float m_distance;
		readonly Collider m_collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_point = point;
			m_normal = normal;
			m_distance = distance;
			m_collider = collider;
		}

		public Vector3 point { get { return m_point; } }
		public Vector3 normal { get { return m_normal; } }
		public float distance { get { return m_distance; } }
		public Collider collider { get { return m_collider; } }
		public Rigidbody rigidbody { get { return m_collider.attachedRigidbody; } }

		/// The rigidbody's transform when the collider has one, else the collider's.
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				return body != null ? body.transform : m_collider.transform;
			}
		}
	}

	public struct ContactPoint
	{
		readonly Vector3 m_normal;

		internal ContactPoint(Vector3 normal)
		{
			m_normal = normal;
		}

		/// Points from the other collider towards the one that gets the message.
		public Vector3 normal { get { return m_normal; } }
	}

	public class Collision
	{
		readonly ContactPoint[] m_contacts;
		readonly Vector3 m_relativeVelocity;

		internal Collision(Vector3 normal, Vector3 relativeVelocity)
		{
			m_contacts = new ContactPoint[] { new ContactPoint(normal) };
			m_relativeVelocity = relativeVelocity;
		}

		public ContactPoint[] contacts { get { return m_contacts; } }
		/// The other body's velocity less this one's.
		public Vector3 relativeVelocity { get { return m_relativeVelocity; } }
	}
}
