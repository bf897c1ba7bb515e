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
		}

		static void BuildSplash()
		{
			new GameObject("Splash").AddComponent<Splash>();
		}
	}
}
