// Stand-in for UnityEngine.GameObject (Unity 4): components, tag, layer, active state, lookups by
// name and tag, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_isAsset;
		internal bool m_dontDestroyOnLoad;
		internal bool m_activeSelf = true;
		Transform m_transform;

		/// <summary>
		/// Any string is taken as a tag here; Unity rejects a tag that isn't defined in its tag
		/// manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_isAsset = Host.s_assetMode;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Host.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }

		// The Unity 4 shortcuts to a component of this object.
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_activeSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			Host.RefreshHierarchy(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component { return m_transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_transform.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// Calls the method of that name on every script of this object; nobody answering is an error.
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed && mb.Invoke(methodName, value))
					received = true;
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] path = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in Host.LiveObjects())
				{
					if (go.transform.parent == null && go.name == path[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.FindChild(path[1]);
						if (t != null && t.gameObject.activeInHierarchy)
							return t.gameObject;
					}
				}
				return null;
			}
			foreach (GameObject go in Host.LiveObjects())
			{
				if (go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that no live, active object carries gives null here; Unity throws when the tag
		/// isn't defined at all.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Host.LiveObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here; Unity throws for it instead.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
					found.Add(go);
			}
			return found.ToArray();
		}
	}
}
