// The host example: it does the engine's part (registers the scenes and assets, runs the frames)
// and the user's part, which the argument picks:
//   start    the game starts: the splash screen, then the menu.
//   single   a single race: the user picks the vehicle and the track, starts, drives the player's
//            car, reads the results and presses Continue, back to the menu.
//            Once in the race it pauses, sets the vehicle options and tilt, and continues.
//   timetrial  the same in time trial: one lap against the saved ghost, if there is one.
//   championship  the user picks the vehicle and starts its class's championship (or resumes the
//            saved round), races each round, presses Continue and reads the standings, to the final ones.
//   obb      the game starts on a device whose expansion folder holds the main OBB file: the OBB
//            screen, then the menu.
// A second argument sets the folder of the saved game (Application.persistentDataPath); a third
// picks the vehicle prefab for single, timetrial and championship (default the Super Mini), which
// the garage refuses while its class is locked.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Race
{
	public static class Program
	{
		const float k_frame = 0.02f;
		static int s_level = -1;
		static bool s_wentWide;
		static bool s_paused;

		public static int Main(string[] args)
		{
			string what = args.Length > 0 ? args[0] : "start";
			string vehicle = args.Length > 2 ? args[2] : Vehicles.SuperMini;
			if (args.Length > 1)
				Host.PersistentDataPath = args[1];
			Scenes.Register();
			Host.Start();
			switch (what)
			{
			case "start":
				Run(4f);
				break;
			case "single":
			case "timetrial":
				Run(3.5f);
				if (!StartRace(what == "single" ? Config.GameModes.SingleRace : Config.GameModes.TimeTrial, vehicle))
					return 1;
				Race(what == "timetrial");
				Run(3f);
				break;
			case "championship":
				Run(3.5f);
				if (!Championship(vehicle))
					return 1;
				break;
			case "obb":
				string folder = Path.Combine(Path.GetTempPath(), "race-obb");
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "main.1.com.example.race.obb"), "");
				GooglePlayDownloader.ExpansionFolder = folder;
				Console.WriteLine("[host] device: expansion folder " + folder + " with the main OBB");
				Host.LoadScene("DownloadObb");
				Run(5.5f);
				break;
			default:
				Console.Error.WriteLine("unknown: " + what + " (try: start, single, timetrial, championship, obb)");
				return 1;
			}
			return 0;
		}

		/// In the garage: picks the vehicle of that prefab from the game's list; one whose class is
		/// locked is refused, as the garage does not let it be picked. Gives its index, or -1.
		static int PickVehicle(OverallGameController game, string prefab)
		{
			int index = game.vehicles.FindIndex(v => v.name == prefab);
			if (index < 0 || game.vehicles[index].locked)
			{
				Console.Error.WriteLine(index < 0 ? "unknown vehicle: " + prefab + " (try: " + string.Join(", ", game.vehicles.Select(v => v.name)) + ")" : "locked: the garage does not let " + prefab + " be picked while the " + game.vehicles[index].className + " class is locked (win the class before it)");
				return -1;
			}
			game.SetSelectedVehicle(prefab, game.vehicles[index].className, 0, index);
			return index;
		}

		/// In the menu: picks the vehicle, the track and the mode, and starts; false when the garage
		/// refuses the vehicle.
		public static bool StartRace(Config.GameModes mode, string vehicle = Vehicles.SuperMini)
		{
			OverallGameController game = GlobalManager<OverallGameController>.Instance;
			if (PickVehicle(game, vehicle) < 0)
				return false;
			game.SetLevelSelected(Track.Name);
			game.SetGameMode(mode);
			s_wentWide = false;
			Console.WriteLine("[host] user: " + mode + " with " + vehicle + " on " + Track.Name);
			game.StartRace();
			Run(0.1f);
			return true;
		}

		/// In the menu: picks the vehicle and starts its class's championship, or resumes the saved
		/// round; races each round, Continue, and reads the standings, until the final standings.
		/// False when the garage refuses the vehicle.
		static bool Championship(string vehicle)
		{
			OverallGameController game = GlobalManager<OverallGameController>.Instance;
			int c = PickVehicle(game, vehicle);
			if (c < 0)
				return false;
			string className = game.vehicles[c].className;
			Console.WriteLine("[host] loaded: coins " + game.coins + ", classes locked " + string.Join(" ", game.vehicledclassLocked) + ", " + className + " round " + game.championshipRoundClass[c] + ", points " + string.Join(" ", game.champPlayers.Select(p => p.pointsClass[c])));
			game.gameObject.SendMessage("SetGameModeChamptionshipRace");
			game.StartRace();
			FFChampionship champ = GameObject.Find("GameControllerChampionship").GetComponent<FFChampionship>();
			if (game.championshipRound == 1)
			{
				Console.WriteLine("[host] user: starts a " + className + " championship");
				champ.SendMessage("StartChampionship");
			}
			do
			{
				Console.WriteLine("[host] user: starts round " + game.championshipRound + " (" + Menu.Tracks[game.championshipRound - 1] + ")");
				champ.SendMessage("StartChampionshipRound");
				Run(0.1f);
				Race(false);
				Run(1f);
				champ = GameObject.Find("GameControllerChampionship").GetComponent<FFChampionship>();
				Console.WriteLine("[host] standings, " + champ.championshipRoundLabel.text + ":");
				foreach (Transform row in champ.pointsChampionshipObject.transform)
					Console.WriteLine("[host]   " + row.name + " " + row.FindChild("NameLabel").GetComponent<UILabel>().text + " " + row.FindChild("PointsLabel").GetComponent<UILabel>().text);
			}
			while (champ.nextButton1.activeSelf);
			FFGameMenu menu = GameObject.Find("GameMenuStuff").GetComponent<FFGameMenu>();
			Console.WriteLine("[host] trophy: " + (champ.champTrophyPanel.activeSelf ? champ.champTrophyCarClass.text : "none") + ", classes locked " + string.Join(" ", game.vehicledclassLocked) + ", unlock window: " + (menu.unlockWindow.activeSelf ? menu.unlockLabel.text : "hidden"));
			return true;
		}

		/// Once in a single race or time trial: the user pauses, turns the brake assist on at a set
		/// strength and tilt on in the vehicle options, and continues.
		static void Pause(SingleRaceHUD hud)
		{
			s_paused = true;
			hud.SendMessage("PauseButtonPressed");
			float paused = Time.time;
			Run(1f);
			Console.WriteLine("[host] user pauses: time scale " + Time.timeScale + ", game time still " + (Time.time == paused) + ", VEH bus muted " + MasterAudio.GrabBusByName("VEH").isMuted);
			hud.SendMessage("PauseMenuVehicleOptionsButtonPressed");
			hud.brakeAssistState.value = 1f;
			hud.brakeAssistValue.value = 0.6f;
			hud.buttonTiltSlider.value = 1f;
			hud.OnSliderChangeTilt();
			hud.SendMessage("PauseMenuVehicleOptionsBackButtonPressed");
			LogicInputOutput io = GameObject.Find("Player_1").GetComponent<LogicInputOutput>();
			Console.WriteLine("[host] options: auto brake " + io.m_UseAutoBrake + " at " + io.m_autobrakeValue + ", tilt " + GlobalManager<OverallGameController>.Instance.tilt);
			hud.SendMessage("PauseMenuContinueButtonPressed");
			Console.WriteLine("[host] user continues: time scale " + Time.timeScale + ", VEH bus muted " + MasterAudio.GrabBusByName("VEH").isMuted);
		}

		/// Drives the player's car until the results show, reads them and presses Continue.
		static void Race(bool timeTrial)
		{
			SingleRaceHUD hud = GameObject.Find("HUD").GetComponent<SingleRaceHUD>();
			// The race configuration's line-up.
			foreach (string name in new string[] { "AI_1", "AI_2", "AI_3", "AI_4", "AI_5", "Player_1" })
			{
				GameObject logic = GameObject.Find(name);
				if (!logic)
					continue;
				GameObject car = logic.GetComponent<LogicInputOutput>().VehicleObject;
				Console.WriteLine("[host] grid: " + car.name + " (" + logic.GetComponent<LogicInfo>().teamName + ") at " + car.transform.position);
			}
			UIPanel timeTrialResults = hud.resultsTimeTrial.GetComponent<UIPanel>();
			float shown = 0f;
			for (float t = 0f; t < 400f && !hud.singleRaceContinueButton.activeSelf && timeTrialResults.alpha < 1f; t += k_frame)
			{
				if (!s_paused && hud.pauseButton.activeSelf && Time.time > 20f && GlobalManager<OverallGameController>.Instance.GetGameMode() != Config.GameModes.Championship)
					Pause(hud);
				Drive(timeTrial);
				if (Time.time >= shown)
				{
					Console.WriteLine("[host] t=" + Time.time.ToString("F1") + " s HUD: lap " + hud.currentLapNo.text + ", position " + hud.currentPosition.text + hud.ordinal.text + ", speed " + hud.speed.text + ", time " + hud.lapTime.text + (timeTrial ? ", gap " + hud.timetrialDiffTime.text : ""));
					shown = Time.time + (timeTrial ? 5f : 10f);
				}
				Step();
			}
			if (timeTrial)
			{
				Console.WriteLine("[host] results: " + (hud.timeTrialFastestLapLabel.alpha == 1f ? "fastest lap" : "try again") + ", your time " + hud.timeTrialFastestLapValueLabel.text + ", record " + hud.timeTrialRecordValueLabel.text);
			}
			else
			{
				Console.WriteLine("[host] results:");
				foreach (GameObject row in hud.resultsToDisplaySingle)
				{
					UILabel name = row.transform.FindChild("NameLabel").GetComponent<UILabel>();
					Console.WriteLine("[host]   " + row.name + " " + name.text + " " + row.transform.FindChild("TimeLabel").GetComponent<UILabel>().text + (name.color == Color.green ? " (player)" : ""));
				}
				Console.WriteLine("[host] coins earned " + hud.coinsEarned.text + ", total " + hud.totalCoins.text);
			}
			Console.WriteLine("[host] user presses Continue");
			hud.SendMessage("ContinueButtonPressed");
		}

		/// The user's hands: steers where the car's own AI would (the vehicle turns left for a
		/// positive input, the axis is positive right) with the throttle down; the brake assist
		/// slows for the bends.
		public static void Drive(bool timeTrial)
		{
			TrackSide.User();
			GameObject player = GameObject.Find("Player_1");
			if (!player)
				return;
			AI_Input ai = player.transform.FindChild("AIDriverObject").GetComponent<AI_Input>();
			Host.SetAxis("Horizontal", Mathf.Clamp(-ai.GetSteering(), -1f, 1f));
			// Once, just past the start line, the user runs wide into the run-off; not when chasing
			// a time trial ghost.
			Vector3 car = player.GetComponent<LogicInputOutput>().VehicleObject.transform.position;
			GhostManager ghost = timeTrial ? (GhostManager)UnityEngine.Object.FindObjectOfType(typeof(GhostManager)) : null;
			if (!s_wentWide && !(ghost && ghost.replayObject) && car.z > 5f && car.z < 60f && car.x > Track.Radius - 20f)
			{
				Host.SetAxis("Horizontal", 1f);
				s_wentWide = car.x > Track.Radius + Track.HalfWidth;
			}
			Host.SetAxis("Vertical", 1f);
		}

		/// Steps frames for that many seconds of real time.
		static void Run(float seconds)
		{
			for (float t = 0f; t < seconds; t += k_frame)
				Step();
		}

		/// One frame, telling each level that loads.
		static void Step()
		{
			Host.Step(k_frame);
			if (Application.loadedLevel != s_level)
			{
				s_level = Application.loadedLevel;
				Console.WriteLine("[host] t=" + Time.time.ToString("F2") + " s: level " + s_level + " (" + Application.loadedLevelName + ") loaded");
			}
		}
	}
}
