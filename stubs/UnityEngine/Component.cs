// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity 4). The host calls the
// scripts' messages (Awake, Start, Update, ...) by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		// The Unity 4 shortcuts to a component of the same object.
		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Camera camera { get { return m_gameObject.camera; } }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }

		internal override void SetName(string value)
		{
			if (m_gameObject != null)
				m_gameObject.name = value;
			else
				base.SetName(value);
		}

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T)))
				found.Add((T)c);
			return found.ToArray();
		}

		/// Depth first from this object, skipping inactive objects.
		public Component[] GetComponentsInChildren(Type t)
		{
			List<Component> found = new List<Component>();
			Collect(transform, t, found);
			return found.ToArray();
		}

		static void Collect(Transform node, Type t, List<Component> found)
		{
			if (!node.gameObject.activeInHierarchy)
				return;
			foreach (Component c in node.gameObject.m_components)
			{
				if (t.IsInstanceOfType(c) && !c.m_destroyed)
					found.Add(c);
			}
			foreach (Transform child in node)
				Collect(child, t, found);
		}

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				Host.Refresh(this as MonoBehaviour);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_onEnableCalled;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_methods.TryGetValue(type, out byName))
				s_methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
			}
			byName[name] = found;
			return found;
		}

		/// Calls the message if the script has it; an exception in it is logged and the frame goes on.
		internal bool Invoke(string name, object arg)
		{
			MethodInfo m = FindMethod(GetType(), name);
			if (m == null)
				return false;
			try
			{
				object result = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				// Any message whose method returns an IEnumerator runs as a coroutine here, Awake
				// included; Unity does not run Awake as a coroutine.
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}
	}
}
