// Stand-in for UnityEngine.Object (Unity 4): names, the destroyed-is-null comparison, Instantiate,
// deferred Destroy and DontDestroyOnLoad. The host (Host.cs) keeps the scene these act on.
using System;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public static Object Instantiate(Object original)
		{
			return Host.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone(original, true, position, rotation);
		}

		/// The object goes at the end of the frame; until then it is still there.
		public static void Destroy(Object obj)
		{
			Host.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				Component c = go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		/// A copy of a plain asset (a material, a text asset).
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_name = m_name + "(Clone)";
			return copy;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}
}
