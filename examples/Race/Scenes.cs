// The engine's part: the scenes the game loads, in build order, built in code, and the assets it
// loads from Resources.
using UnityEngine;

namespace Race
{
	public static class Scenes
	{
		/// Registers every scene; index 0 is the first the player loads.
		public static void Register()
		{
			Host.RegisterScene("Splash", BuildSplash);
			Menu.Register();
			Track.Register();
			Vehicles.Register();
			Menu.RegisterAssets();
			Menu.RegisterTracks();
			Host.RegisterScene("DownloadObb", BuildObb);
		}

		/// The OBB screen: the game's start on a device with expansion files.
		static void BuildObb()
		{
			new GameObject("DownloadObb").AddComponent<DownloadObbExample>();
		}

		static void BuildSplash()
		{
			new GameObject("Splash").AddComponent<Splash>();
		}
	}
}
