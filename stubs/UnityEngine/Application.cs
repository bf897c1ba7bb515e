// Stand-in for UnityEngine.Application (Unity 4): the version, the data folders and level loading,
// answered by the host (Host.cs).
namespace UnityEngine
{
	public sealed class Application
	{
		/// <summary>
		/// Starts at -1, while Unity's loadedLevel is always the index of a loaded scene.
		/// </summary>
		internal static int s_loadedLevel = -1;
		internal static string s_loadedLevelName = "";

		public static string unityVersion { get { return Host.UnityVersion; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string dataPath { get { return Host.DataPath; } }
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }

		public static void LoadLevel(int index) { Host.RequestLoad(index); }
		public static void LoadLevel(string name) { Host.RequestLoad(Host.SceneIndex(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(Host.SceneIndex(name)); }
	}
}
