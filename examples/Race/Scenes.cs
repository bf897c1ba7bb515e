// The engine's part: the scenes the game loads, in build order, built in code.
using UnityEngine;

namespace Race
{
	public static class Scenes
	{
		/// Registers every scene; index 0 is the first the player loads.
		public static void Register()
		{
			Host.RegisterScene("Splash", BuildSplash);
			Host.RegisterScene("GUI", BuildGUI);
			Vehicles.Register();
		}

		static void BuildSplash()
		{
			new GameObject("Splash").AddComponent<Splash>();
		}

		static void BuildGUI()
		{
		}
	}
}
