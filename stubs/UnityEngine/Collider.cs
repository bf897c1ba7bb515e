// Stand-in for UnityEngine.Collider and BoxCollider (Unity 4). Boxes are the only shape: the
// physics stand-in (Physics.cs) casts rays against them and tests them for overlap.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		static int s_lastId;
		/// Names the collider in the physics stand-in's pairs; a clone gets its own.
		internal readonly int m_id = ++s_lastId;

		public bool isTrigger;

		/// The Rigidbody on this object or the nearest one above it.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// The box in world space: its centre, unit axes and half extents along them.
		internal void GetWorldBox(out Vector3 centre, Vector3[] axes, out Vector3 half)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 s = t.lossyScale;
			centre = t.TransformPoint(center);
			axes[0] = r * Vector3.right;
			axes[1] = r * Vector3.up;
			axes[2] = r * Vector3.forward;
			half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
		}
	}
}
