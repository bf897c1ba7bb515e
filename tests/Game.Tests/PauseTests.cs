// J30, J31: the race's pause menu and vehicle options, in the example's race.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PauseTests : World
	{
		/// <summary>
		/// The global game controller, read once the menu scene has run a frame; the championship
		/// and tilt tests set their state on it.
		/// </summary>
		readonly OverallGameController m_game;

		/// <summary>
		/// Each test starts from the menu scene. The 0.02 s step lets that scene run a frame before
		/// the global controller instance is read.
		/// </summary>
		public PauseTests()
		{
			Race.Scenes.Register();
			Host.LoadScene("GUI");
			Host.Step(0.02f);
			m_game = GlobalManager<OverallGameController>.Instance;
		}

		/// Runs the race until the pause button shows.
		static SingleRaceHUD Racing()
		{
			// The loop is capped at 1000 steps of 0.02 s, which is 20 s of game time. If the pause
			// button never appears, the HUD is still returned and the test's later asserts fail
			// instead of hanging.
			SingleRaceHUD hud = GameObject.Find("HUD").GetComponent<SingleRaceHUD>();
			for (int i = 0; i < 1000 && !hud.pauseButton.activeSelf; i++)
				Host.Step(0.02f);
			return hud;
		}

		static bool[] Muted()
		{
			// The three bus flags come back in the fixed order VEH, ENV, CRASH. The tests compare
			// them with three-element arrays in that same order.
			return new[] { "VEH", "ENV", "CRASH" }.Select(b => MasterAudio.GrabBusByName(b).isMuted).ToArray();
		}

		[Fact]
		public void PauseStopsTimeAndMutesTheRaceBusesAndContinueRestoresThem()
		{
			Race.Program.StartRace(Config.GameModes.SingleRace);
			SingleRaceHUD hud = Racing();
			// The player's car is reached through the vehicle object on Player_1's input/output
			// logic, because its position is what shows whether physics stopped.
			Transform car = GameObject.Find("Player_1").GetComponent<LogicInputOutput>().VehicleObject.transform;
			hud.SendMessage("PauseButtonPressed");
			// Time and position are captured just after the pause. A further second of running
			// must leave both unchanged, which only holds while the time scale stays at 0.
			float time = Time.time;
			Vector3 at = car.position;
			Host.Run(1f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(time, Time.time);
			Assert.Equal(at, car.position);
			Assert.Equal(new[] { true, true, true }, Muted());
			Assert.Equal(1f, hud.pauseMenuPanel.GetComponent<UIPanel>().alpha);

			// Continue restores the time scale and unmutes the buses at once, before any step. The
			// half second that follows must then move the car again.
			hud.SendMessage("PauseMenuContinueButtonPressed");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(new[] { false, false, false }, Muted());
			Host.Run(0.5f);
			Assert.NotEqual(at, car.position);
		}

		[Fact]
		public void QuitInAChampionshipScoresTheRaceAndGoesBackToTheMenu()
		{
			// The vehicle and the championship mode are set on the controller before the race
			// starts. The championship object's start and round messages are then sent in that
			// order.
			m_game.SetSelectedVehicle(Race.Vehicles.SuperMini, "Super Mini", 0, 0);
			m_game.SendMessage("SetGameModeChamptionshipRace");
			m_game.StartRace();
			GameObject champ = GameObject.Find("GameControllerChampionship");
			champ.SendMessage("StartChampionship");
			champ.SendMessage("StartChampionshipRound");
			// One frame runs after the round starts, before waiting for the pause button.
			Host.Step(0.02f);
			SingleRaceHUD hud = Racing();
			hud.SendMessage("PauseButtonPressed");
			// Quitting from the pause menu must leave the time scale at 1 and the buses unmuted
			// right away. Running for one second then lands back on the menu scene.
			hud.SendMessage("PauseMenuQuitButtonPressed");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(new[] { false, false, false }, Muted());
			Host.Run(1f);
			Assert.Equal("GUI", Application.loadedLevelName);
			// The race is captured in line-up order.
			Assert.Equal(new[] { 10, 8, 6, 4, 2, 1 }, m_game.champPlayers.Select(p => p.points));
			// The round label still reads round 1 after the quit.
			Assert.Equal("Round 1", GameObject.Find("GameControllerChampionship").GetComponent<FFChampionship>().championshipRoundLabel.text);
		}

		[Fact]
		public void VehicleOptionsSetThePlayersBrakeAssistAndTiltIsSaved()
		{
			Race.Program.StartRace(Config.GameModes.SingleRace);
			SingleRaceHUD hud = Racing();
			LogicInputOutput io = GameObject.Find("Player_1").GetComponent<LogicInputOutput>();
			hud.SendMessage("PauseButtonPressed");
			hud.SendMessage("PauseMenuVehicleOptionsButtonPressed");
			// The defaults: brake assist on, and the strength slider at 1 - 0.1 / 0.35, about
			// 0.714, compared to three places.
			Assert.Equal(1f, hud.brakeAssistState.value);
			Assert.Equal(1f - 0.1f / 0.35f, hud.brakeAssistValue.value, 3);
			// Both controls change while the vehicle options screen is open. They reach the
			// player's input/output logic only through the Back message.
			hud.brakeAssistState.value = 0f;
			hud.brakeAssistValue.value = 0.5f;
			hud.SendMessage("PauseMenuVehicleOptionsBackButtonPressed");
			Assert.False(io.m_UseAutoBrake);
			// A slider value of 0.5 gives an auto-brake value of 1.075.
			Assert.Equal(1.075f, io.m_autobrakeValue, 3);

			hud.buttonTiltSlider.value = 1f;
			// The tilt handler is called directly after the slider is set. It must turn on tilt on
			// the controller and save 1 under options/tilt in the persistent data path.
			hud.OnSliderChangeTilt();
			Assert.True(m_game.tilt);
			Assert.Equal(1f, ES2.Load<float>(Application.persistentDataPath + "/options/tilt"));
			hud.SendMessage("PauseMenuContinueButtonPressed");
			// After Continue and one frame, tilt mode leaves the on-screen left button hidden.
			Host.Step(0.02f);
			Assert.False(hud.leftButton.gameObject.activeSelf);
		}
	}
}
