// The engine's part for the menu: scene GUI with what the race needs from the menu (the game's
// OverallGameController with its inspector values, the single race and time trial controllers),
// and the blank scenes BeforeGUI and blank that lead back to it.
using UnityEngine;

namespace Race
{
	public static class Menu
	{
		public static void Register()
		{
			Host.RegisterScene("GUI", BuildGUI);
			Host.RegisterScene("BeforeGUI", BuildBlank);
			Host.RegisterScene("blank", BuildBlank);
		}

		/// The vehicles of the garage: prefab, class, livery materials.
		static readonly string[][] k_vehicles =
		{
			new string[] { Vehicles.SuperMini, "Super Mini", "SM_Red", "SM_Blue" },
			new string[] { Vehicles.MuscleCar, "Muscle Car", "MC_Red", "MC_Blue" },
			new string[] { Vehicles.SuperCar, "Super Car", "SC_Red", "SC_Blue" },
			new string[] { Vehicles.FormulaForce, "Formula Force", "FF_Red", "FF_Blue" },
		};

		/// The livery materials the vehicles name, blank placeholders under Liveries/, and each
		/// vehicle's time-trial ghost, a car body with no physics.
		public static void RegisterAssets()
		{
			foreach (string[] v in k_vehicles)
			{
				Host.RegisterPrefab(v[0] + "_Ghost", root => root.AddComponent<MeshRenderer>());
				for (int i = 2; i < v.Length; i++)
				{
					Material livery = new Material();
					livery.name = v[i];
					Host.RegisterResource("Liveries/" + v[i], livery);
				}
			}
		}

		static void BuildGUI()
		{
			GameObject controller = new GameObject("OverallGameController");
			// Tagged, as the race's teardown destroys every untagged object it finds.
			controller.tag = "GameController";
			OverallGameController game = controller.AddComponent<OverallGameController>();
			// The grid's names, the player's (Player_1) sixth, as SingleRaceHUD reads champPlayers[5].
			game.champPlayers = new Players[6];
			for (int i = 0; i < 6; i++)
			{
				Players p = new Players();
				p.playerName = i < 5 ? "AI_" + (i + 1) : "Player_1";
				p.displayName = "Team " + (i + 1);
				p.ai = i < 5;
				for (int c = 0; c < 4; c++)
					p.displayNamesClass[c] = p.displayName;
				game.champPlayers[i] = p;
			}
			game.points = new int[] { 10, 8, 6, 4, 2, 1 };
			game.coinsForEachRace = new int[] { 500, 400, 300, 200, 100, 50 };
			game.vehicles = new System.Collections.Generic.List<VehiclesDisplay>();
			foreach (string[] v in k_vehicles)
			{
				VehiclesDisplay vd = new VehiclesDisplay();
				vd.name = v[0];
				vd.className = v[1];
				vd.liveries = new string[] { v[2], v[3] };
				vd.liveriesLocked = new bool[] { false, true };
				vd.timeTrialName = v[0] + "_Ghost";
				game.vehicles.Add(vd);
			}
			game.vehicledclassLocked = new bool[] { false, true, true, true };
			game.trackLocked = new bool[10];

			GameObject singleRace = new GameObject("GameControllerSingleRace");
			singleRace.AddComponent<FFGameController>().gameMode = Config.GameModes.SingleRace;
			GameObject timeTrial = new GameObject("GameControllerTimeTrial");
			timeTrial.AddComponent<FFGameController>().gameMode = Config.GameModes.TimeTrial;
		}

		static void BuildBlank()
		{
			new GameObject("BlankScene").AddComponent<BlankScene>();
		}
	}
}
