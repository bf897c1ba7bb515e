// The host's side of the engine stand-in: it stands in for the Unity player loop. A host program
// (the example, a test) registers the scenes in build order and the assets that Resources.Load
// finds, loads the first scene and steps frames. The scene (every live object and script), the
// message calls, coroutines, deferred destroys and level loads are kept here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Host
	{
		internal static bool s_assetMode;
		static bool s_building;
		static int s_cloning;
		internal static int s_frame;
		static float s_fixedAccumulator;

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
		static int s_pendingLevel = -1;
		static AsyncOperation s_pendingLoad;
		internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		/// What Application.unityVersion answers.
		public static string UnityVersion = "4.6.9f1";
		/// What Application.persistentDataPath answers.
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
		static string s_dataPath;

		/// What Application.dataPath answers: by default the repository root (the folder with Game.csproj).
		public static string DataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					// Unity's editor answers the project's Assets folder; here it is the first
					// folder up from the program's base directory that holds Game.csproj, or else
					// the current directory.
					for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					{
						if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
						{
							s_dataPath = d.FullName;
							break;
						}
					}
				}
				return s_dataPath ?? Directory.GetCurrentDirectory();
			}
			set { s_dataPath = value; }
		}

		/// Empties the world: every object goes (with OnDisable and OnDestroy), and scenes, assets,
		/// time and input start again.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			s_objects.Clear();
			s_scripts.Clear();
			s_pendingAwake.Clear();
			s_destroyQueue.Clear();
			s_coroutines.Clear();
			s_scenes.Clear();
			s_resources.Clear();
			s_keysDown.Clear();
			s_axes.Clear();
			s_pendingLevel = -1;
			s_pendingLoad = null;
			s_frame = 0;
			s_fixedAccumulator = 0f;
			Time.Reset();
			Random.Reset();
			Application.s_loadedLevel = -1;
			Application.s_loadedLevelName = "";
		}

		/// Adds a scene in build order; build creates its objects.
		public static void RegisterScene(string name, Action build)
		{
			s_scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// An asset that Resources.Load finds under path.
		public static void RegisterResource(string path, Object asset)
		{
			s_resources[path] = asset;
		}

		/// Builds a prefab outside the scene (no messages run on it) and registers it under path.
		public static GameObject RegisterPrefab(string path, Action<GameObject> build)
		{
			bool was = s_assetMode;
			s_assetMode = true;
			try
			{
				GameObject root = new GameObject(Path.GetFileName(path));
				build(root);
				s_resources[path] = root;
				return root;
			}
			finally
			{
				s_assetMode = was;
			}
		}

		/// Loads the scene of build index 0 at once.
		public static void Start()
		{
			LoadNow(0, null);
		}

		/// Loads a scene at once, by name.
		public static void LoadScene(string name)
		{
			LoadNow(SceneIndex(name), null);
		}

		/// The next frame sees the key go down.
		public static void PressKey(KeyCode key)
		{
			s_keysDown.Add(key);
		}

		public static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		/// Runs frames of dt seconds until seconds of real time have passed.
		public static void Run(float seconds, float dt = 0.02f)
		{
			int frames = (int)Math.Round(seconds / dt);
			for (int i = 0; i < frames; i++)
				Step(dt);
		}

		/// One frame: Start, FixedUpdate and physics per fixed step, Update, coroutines,
		/// LateUpdate, OnGUI, then deferred destroys and a pending level load.
		public static void Step(float dt)
		{
			s_frame++;
			Time.BeginFrame(dt);
			CallStarts();
			s_fixedAccumulator += Time.deltaTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1E-06f && Time.fixedDeltaTime > 0f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixedStep();
				SendToAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.EndFixedStep();
			}
			CallStarts();
			SendToAll("Update");
			StepCoroutines();
			SendToAll("LateUpdate");
			GUI.s_labels.Clear();
			// OnGUI runs once a frame here; Unity calls it several times a frame, once for each
			// GUI event.
			SendToAll("OnGUI");
			ProcessDestroys();
			if (s_pendingLevel >= 0)
			{
				int level = s_pendingLevel;
				s_pendingLevel = -1;
				LoadNow(level, s_pendingLoad);
			}
			s_keysDown.Clear();
		}

		// ---- the scene ----

		internal static List<GameObject> LiveObjects()
		{
			return s_objects;
		}

		internal static void Register(GameObject go)
		{
			if (!go.m_isAsset)
				s_objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.m_isAsset)
				return;
			s_scripts.Add(mb);
			if (s_building || s_cloning > 0)
				s_pendingAwake.Add(mb);
			else
				Refresh(mb);
		}

		/// Calls Awake the first time the script's object is active, then OnEnable or OnDisable
		/// when the script turns on or off.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb == null || mb.m_destroyed || mb.gameObject.m_isAsset || s_pendingAwake.Contains(mb))
				return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_awoken)
			{
				mb.m_awoken = true;
				mb.Invoke("Awake", null);
			}
			bool on = active && mb.m_enabled && !mb.m_destroyed;
			if (on != mb.m_onEnableCalled)
			{
				mb.m_onEnableCalled = on;
				mb.Invoke(on ? "OnEnable" : "OnDisable", null);
			}
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			if (go.m_isAsset)
				return;
			foreach (Component c in go.m_components.ToArray())
				Refresh(c as MonoBehaviour);
			foreach (Transform child in go.transform)
				RefreshHierarchy(child.gameObject);
		}

		static void AwakePending()
		{
			while (s_pendingAwake.Count > 0 && !s_building && s_cloning == 0)
			{
				MonoBehaviour mb = s_pendingAwake[0];
				s_pendingAwake.RemoveAt(0);
				Refresh(mb);
			}
		}

		static void CallStarts()
		{
			foreach (MonoBehaviour mb in s_scripts.ToArray())
			{
				if (!mb.m_destroyed && mb.m_awoken && !mb.m_started && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					mb.Invoke("Start", null);
				}
			}
		}

		static void SendToAll(string message)
		{
			foreach (MonoBehaviour mb in s_scripts.ToArray())
			{
				if (!mb.m_destroyed && mb.m_started && mb.isActiveAndEnabled)
					mb.Invoke(message, null);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if ((object)obj != null && !obj.m_destroyed && !s_destroyQueue.Contains(obj))
				s_destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components.ToArray())
						Disable(c as MonoBehaviour);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components.ToArray())
						Forget(c);
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
				Transform parent = go.transform.parent;
				if (parent != null)
					parent.m_children.Remove(go.transform);
			}
			else if (comp != null)
			{
				// Destroying a Transform is ignored without a word here; Unity logs an error
				// instead.
				if (comp is Transform)
					return;
				Disable(comp as MonoBehaviour);
				Forget(comp);
				comp.gameObject.m_components.Remove(comp);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform)
				Collect(child.gameObject, all);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb != null && mb.m_onEnableCalled)
			{
				mb.m_onEnableCalled = false;
				mb.Invoke("OnDisable", null);
			}
		}

		static void Forget(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken)
				mb.Invoke("OnDestroy", null);
			c.m_destroyed = true;
			if (mb != null)
			{
				s_scripts.Remove(mb);
				s_pendingAwake.Remove(mb);
			}
		}

		// ---- levels ----

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < s_scenes.Count; i++)
			{
				if (s_scenes[i].Key == name)
					return i;
			}
			return -1;
		}

		/// Application.LoadLevel*: the level loads at the end of the frame.
		internal static AsyncOperation RequestLoad(int index)
		{
			AsyncOperation op = new AsyncOperation();
			if (index < 0 || index >= s_scenes.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return op;
			}
			s_pendingLevel = index;
			s_pendingLoad = op;
			return op;
		}

		static void LoadNow(int index, AsyncOperation op)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad)
					DestroyNow(go);
			}
			s_coroutines.RemoveAll(c => c.m_owner.m_destroyed);
			Application.s_loadedLevel = index;
			Application.s_loadedLevelName = s_scenes[index].Key;
			s_building = true;
			try
			{
				s_scenes[index].Value();
			}
			finally
			{
				s_building = false;
			}
			AwakePending();
			if (op != null)
				op.m_isDone = true;
		}

		// ---- resources ----

		internal static Object FindResource(string path, Type type)
		{
			Object asset;
			if (s_resources.TryGetValue(path, out asset) && type.IsInstanceOfType(asset))
				return asset;
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			foreach (string folder in ResourceFolders())
			{
				foreach (string ext in new string[] { ".json", ".txt" })
				{
					string file = Path.Combine(folder, path + ext);
					if (File.Exists(file))
						return new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
				}
			}
			return null;
		}

		static List<string> s_resourceFolders;
		static string s_resourceRoot;

		static List<string> ResourceFolders()
		{
			string root = Application.dataPath;
			if (s_resourceFolders == null || s_resourceRoot != root)
			{
				s_resourceRoot = root;
				s_resourceFolders = new List<string>();
				FindResourceFolders(new DirectoryInfo(root), s_resourceFolders);
			}
			return s_resourceFolders;
		}

		static void FindResourceFolders(DirectoryInfo dir, List<string> found)
		{
			if (!dir.Exists)
				return;
			foreach (DirectoryInfo sub in dir.GetDirectories())
			{
				if (sub.Name == "bin" || sub.Name == "obj" || sub.Name.StartsWith("."))
					continue;
				if (sub.Name == "Resources")
					found.Add(sub.FullName);
				FindResourceFolders(sub, found);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// On an inactive object Unity refuses to start the coroutine and logs an error; here
			// it still runs to its first yield, and StepCoroutines drops it later.
			Coroutine co = new Coroutine(owner, routine);
			Advance(co);
			if (!co.m_done)
				s_coroutines.Add(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.m_routine.MoveNext())
				{
					co.m_done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				co.m_done = true;
				return;
			}
			co.m_wait = co.m_routine.Current;
			co.m_frame = s_frame;
			WaitForSeconds w = co.m_wait as WaitForSeconds;
			if (w != null)
				co.m_resumeAt = Time.time + w.m_seconds;
		}

		static bool Ready(Coroutine co)
		{
			object wait = co.m_wait;
			if (wait is WaitForSeconds)
				return Time.time >= co.m_resumeAt - 1E-05f;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			return s_frame > co.m_frame;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
					co.m_done = true;
				if (!co.m_done && Ready(co))
					Advance(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component)
				src = ((Component)original).gameObject;
			if (src == null)
				return original.CloneAsset();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy;
			s_cloning++;
			try
			{
				copy = CloneObject(src, null, map, pairs);
				foreach (KeyValuePair<Component, Component> p in pairs)
					CopyFields(p.Key, p.Value, map);
			}
			finally
			{
				s_cloning--;
			}
			copy.name = src.name + "(Clone)";
			copy.transform.localScale = src.transform.lossyScale;
			copy.transform.position = place ? position : src.transform.position;
			copy.transform.rotation = place ? rotation : src.transform.rotation;
			AwakePending();
			object result;
			map.TryGetValue(original, out result);
			return (Object)result;
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_activeSelf = src.m_activeSelf;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null)
			{
				t.parent = parent;
				t.localPosition = src.transform.localPosition;
				t.localRotation = src.transform.localRotation;
				t.localScale = src.transform.localScale;
			}
			map[src] = go;
			map[src.transform] = t;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_gameObject = go;
				go.m_components.Add(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)cc).m_enabled = b.m_enabled;
				ComponentAdded(cc);
			}
			foreach (Transform child in src.transform)
				CloneObject(child.gameObject, t, map, pairs);
			return go;
		}

		static readonly Type[] s_engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		/// Copies what Unity serializes: the public fields and [SerializeField] ones of the game's
		/// scripts, every field of a stand-in's component, deeply, with references into the
		/// original pointed at the copy.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && Array.IndexOf(s_engineBases, t) < 0; t = t.BaseType)
			{
				bool stand_in = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					if (!stand_in && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					object value;
					if (CopyValue(f.GetValue(src), map, out value))
						f.SetValue(dst, value);
				}
			}
		}

		static bool CopyValue(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			// A null field stays null in the copy; Unity's serializer fills a null field of a
			// serializable class with a new instance.
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			object known;
			// A plain object reached twice maps to one copy, so sharing and cycles survive the
			// clone; Unity's serializer gives each field its own copy.
			if (map.TryGetValue(value, out known))
			{
				copy = known;
				return true;
			}
			if (value is Object)
				return true;
			Type type = value.GetType();
			if (value is Array)
			{
				Array a = (Array)value;
				Array b = Array.CreateInstance(type.GetElementType(), a.Length);
				map[value] = b;
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (CopyValue(a.GetValue(i), map, out e))
						b.SetValue(e, i);
				}
				copy = b;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(type);
				map[value] = b;
				foreach (object item in (IList)value)
				{
					object e;
					CopyValue(item, map, out e);
					b.Add(e);
				}
				copy = b;
				return true;
			}
			if (value is Delegate || (type.Namespace != null && type.Namespace.StartsWith("System")))
				return false;
			// Any class outside the System namespaces is deep-copied here, whether or not it is
			// marked [Serializable]; Unity copies only serializable classes.
			object obj = RuntimeHelpers.GetUninitializedObject(type);
			map[value] = obj;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object e;
					if (CopyValue(f.GetValue(value), map, out e))
						f.SetValue(obj, e);
				}
			}
			copy = obj;
			return true;
		}
	}
}
