// The engine's part for the menu: scene GUI with what the code looks up there (the game's
// OverallGameController with its inspector values, the single race, time trial and championship
// controllers, the main menu, garage, pop-ups, billing and music), the blank scenes BeforeGUI and
// blank that lead back to it, and the championship's other tracks.
using System.Linq;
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

		/// The tracks in championship order; a class races the first 7, 8, 9 or 10 (the screen's list).
		public static readonly string[] Tracks = { Track.Name, "Abu_Dhabi", "Russia_Stripped", "Florida_Short", "Bahrain", "Canada", "Hungary", "Japan", "LasVegas", "Salzburg" };

		/// Every other track the championship loads by name: the one track scene.
		public static void RegisterTracks()
		{
			foreach (string name in Tracks.Skip(1))
				Host.RegisterScene(name, Track.Build);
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
					Host.RegisterResource("Liveries/" + v[i], Track.Mat(v[i]));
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

			GameObject mainMenu = new GameObject("MainMenu");
			mainMenu.tag = "MainMenu";
			GameObject garage = new GameObject("Garage");
			garage.tag = "TheGarage";
			singleRace.GetComponent<FFGameController>().garage = garage;
			timeTrial.GetComponent<FFGameController>().garage = garage;
			FFGameMenu menu = new GameObject("GameMenuStuff").AddComponent<FFGameMenu>();
			menu.unlockWindow = Track.Child(menu.gameObject, "UnlockWindow", Vector3.zero);
			menu.unlockLabel = Track.Widget<UILabel>(menu.unlockWindow, "UnlockLabel");
			menu.unlockWindow.SetActive(false);
			new GameObject("UnibillFF").AddComponent<FFUnibill>();
			new GameObject("BackgroundMusic").AddComponent<BackgroundMusic>().audioTrackName = "MenuMusic";
			BuildChampionship(mainMenu, garage);
		}

		/// FFChampionship with every panel, label, sprite, button and tweener it names; the
		/// standings rows sit under the second round panel.
		static void BuildChampionship(GameObject mainMenu, GameObject garage)
		{
			FFChampionship champ = new GameObject("GameControllerChampionship").AddComponent<FFChampionship>();
			champ.chanpionshipOrderClass1 = Tracks.Take(7).ToArray();
			champ.chanpionshipOrderClass2 = Tracks.Take(8).ToArray();
			champ.chanpionshipOrderClass3 = Tracks.Take(9).ToArray();
			champ.chanpionshipOrderClass4 = Tracks.Take(10).ToArray();
			champ.mainHub = Track.Child(mainMenu, "MainHub", Vector3.zero);
			champ.gameModeTransform = Track.Child(mainMenu, "GameMode", Vector3.zero);
			champ.anchors = new GameObject[] { Track.Child(mainMenu, "AnchorGameMode", Vector3.zero), Track.Child(mainMenu, "AnchorLevelSelect", Vector3.zero) };
			champ.garageObj = garage;
			champ.garageUIPanel = Track.Widget<UIPanel>(garage, "GarageUIPanel").gameObject;
			champ.uiCamera = Track.Widget<Camera>(champ.gameObject, "UICamera");
			GameObject anchor = champ.anchorChampionship = Track.Child(champ.gameObject, "AnchorChampionship", Vector3.zero);
			champ.vehicleClassLabel = Track.Widget<UILabel>(anchor, "VehicleClass");
			champ.vehicleClassesChamp = new UISprite[4];
			champ.championshipRndNumbers = new UILabel[10];
			champ.championshipRndNames = new UILabel[10];
			for (int i = 0; i < 10; i++)
			{
				if (i < 4)
					champ.vehicleClassesChamp[i] = Track.Widget<UISprite>(anchor, "Class_" + (i + 1));
				champ.championshipRndNumbers[i] = Track.Widget<UILabel>(anchor, "TrackNumber_" + (i + 1));
				champ.championshipRndNames[i] = Track.Widget<UILabel>(anchor, "TrackName_" + (i + 1));
			}
			champ.championshipRndPanels = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				champ.championshipRndPanels[i] = Track.Widget<UIPanel>(anchor, "ChampionshipRound_" + (i + 1)).gameObject;
				Track.Widget<UITweener>(champ.championshipRndPanels[i], "Tween");
			}
			GameObject round = champ.championshipRndPanels[1];
			champ.championshipRoundLabel = Track.Widget<UILabel>(round, "RoundLabel");
			champ.pointsChampionshipObject = Track.Child(round, "PointsChampionship", Vector3.zero);
			for (int i = 1; i <= 6; i++)
			{
				GameObject row = Track.Child(champ.pointsChampionshipObject, "ResultsChamp_" + i, Vector3.zero);
				Track.Widget<UILabel>(row, "PosLabel").text = i.ToString();
				Track.Widget<UILabel>(row, "NameLabel");
				Track.Widget<UILabel>(row, "PointsLabel");
			}
			champ.nextButton1 = Track.Widget<UIImageButton>(anchor, "NextButton1").gameObject;
			champ.nextButton2 = Track.Widget<UIImageButton>(anchor, "NextButton2").gameObject;
			champ.backButton1 = Track.Widget<UIImageButton>(anchor, "BackButton1").gameObject;
			champ.champTrophyPanel = Track.Widget<UIPanel>(champ.gameObject, "ChampTrophyPanel").gameObject;
			champ.champTrophyCarClass = Track.Widget<UILabel>(champ.champTrophyPanel, "CarClass");
			champ.champTrophyPanel.SetActive(false);
		}

		static void BuildBlank()
		{
			new GameObject("BlankScene").AddComponent<BlankScene>();
		}
	}
}
