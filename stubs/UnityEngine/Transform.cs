// Stand-in for UnityEngine.Transform (Unity 4): the hierarchy, local and world position, rotation
// and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		Transform m_parent;

		/// <summary>
		/// These are public fields here but properties in Unity, so assigning one component, such
		/// as localPosition.x, compiles against this stub although Unity rejects it.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
				Host.RefreshHierarchy(gameObject);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public Vector3 position
		{
			get { return m_parent != null ? m_parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_parent != null ? m_parent.rotation * localRotation : localRotation; }
			set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, localScale) : localScale; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = FromToRotation(Vector3.up, value); }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }

		/// A child by name, or by a path of names separated by '/'.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children)
				{
					if (c.name == part && !c.m_destroyed)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform Find(string name) { return FindChild(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_parent != null ? m_parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = m_parent != null ? m_parent.InverseTransformPoint(p) : p;
			Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1E-10f)
				rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		/// <summary>
		/// This enumerates a copy of the child list taken at the call, so reparenting children
		/// inside the loop still visits every one of them. Unity walks the live children by index,
		/// so doing that there skips some children.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			Vector3 axis = Vector3.Cross(a, b);
			float dot = Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f);
			if (axis.sqrMagnitude < 1E-12f)
				return dot > 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.right);
			return Quaternion.AngleAxis(Mathf.Acos(dot) * Mathf.Rad2Deg, axis);
		}
	}
}
