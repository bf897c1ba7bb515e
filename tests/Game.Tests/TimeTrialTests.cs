// J24 and the time-trial HUD: a lap saved, then raced as the ghost of the next run.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TimeTrialTests : World
	{
		/// <summary>
		/// One entry per time-trial result event, as "won saved"; the event's middle time value is
		/// dropped.
		/// </summary>
		readonly List<string> m_verdicts = new List<string>();
		readonly Callback<bool, float, float> m_verdict;

		public TimeTrialTests()
		{
			Race.Scenes.Register();
			Host.Start();
			// The 3.5 s run takes the game past the splash before the listener is added.
			Host.Run(3.5f);
			m_verdict = (won, time, saved) => m_verdicts.Add(won + " " + saved);
			Messenger<bool, float, float>.AddListener(Config.DISPLAY_RESULTS_TIMETRIAL, m_verdict);
		}

		public override void Dispose()
		{
			// The listener comes off the static Messenger before the base teardown runs.
			Messenger<bool, float, float>.RemoveListener(Config.DISPLAY_RESULTS_TIMETRIAL, m_verdict);
			base.Dispose();
		}

		/// <summary>
		/// The HUD, ghost manager and player are looked up again on each access, since the race
		/// scene is reloaded between runs.
		/// </summary>
		static SingleRaceHUD Hud { get { return GameObject.Find("HUD").GetComponent<SingleRaceHUD>(); } }
		static GhostManager Ghost { get { return UnitySingleton<GhostManager>.Instance; } }
		static LogicInfo Player { get { return GameObject.Find("Player_1").GetComponent<LogicInfo>(); } }

		[Fact]
		public void LapIsSavedThenRacedAsTheGhost()
		{
			Race.Program.StartRace(Config.GameModes.TimeTrial);
			// -1 stands for no saved lap, and there is no ghost replay object yet.
			Assert.Equal(-1f, Ghost.GetCurrentGhostSavedLapTime());
			Assert.Null(Ghost.replayObject);
			// Driving continues until the time-trial results panel is fully visible; this loop has
			// no frame cap.
			while (Hud.resultsTimeTrial.GetComponent<UIPanel>().alpha < 1f)
			{
				Race.Program.Drive(true);
				Host.Step(0.02f);
			}
			float firstLap = Player.GetTotalTime();
			// The first verdict counts as won with a saved time of -1, and the record label shows
			// its placeholder.
			Assert.Equal("True -1", m_verdicts[0]);
			Assert.Equal("--:--.---", Hud.timeTrialRecordValueLabel.text);
			Hud.SendMessage("ContinueButtonPressed");
			// After Continue, three seconds of running return to the menu before the next run.
			Host.Run(3f);

			// The next run: the ghost is the saved lap, and the user drives it cleaner.
			Race.Program.StartRace(Config.GameModes.TimeTrial);
			Host.Step(0.02f);
			// The second run's ghost carries the first lap's time, to three places.
			Assert.Equal(firstLap, Ghost.GetCurrentGhostSavedLapTime(), 3);
			Vector3 ghostStart = Ghost.replayObject.transform.position;
			HashSet<string> gaps = new HashSet<string>();
			bool replayed = false;
			while (Hud.resultsTimeTrial.GetComponent<UIPanel>().alpha < 1f)
			{
				Race.Program.Drive(true);
				Host.Step(0.02f);
				// The replay counts only once the ghost is playing and has left its starting
				// point.
				replayed |= Ghost.IsPlayingReplay() && Ghost.replayObject.transform.position != ghostStart;
				// Gaps are sampled on lap 1 between 0.5 and 0.9 of the spline. The set must end up
				// with only position 1, a '-' sign and green text.
				if (Player.GetLapNo() == 1 && Player.GetPosOnSpline() > 0.5f && Player.GetPosOnSpline() < 0.9f)
					gaps.Add(Player.GetRacePosition() + " " + Hud.timetrialDiffTime.text.Substring(0, 1) + " " + (Hud.timetrialDiffTime.color == Color.green));
			}
			Assert.True(replayed);
			Assert.Equal(new[] { "1 - True" }, gaps);
			// The second verdict is a win against the first lap's time, and the new lap is faster.
			Assert.Equal("True " + firstLap, m_verdicts[1]);
			Assert.True(Player.GetTotalTime() < firstLap);

			// Try again goes back to the menu through the blank scene.
			Hud.SendMessage("TryAgainButtonPressed");
			Host.Run(0.1f);
			Assert.Equal("blank", Application.loadedLevelName);
			Host.Run(1f);
			Assert.Equal("GUI", Application.loadedLevelName);
		}

		[Fact]
		public void SlowerLapThanTheSavedOneIsToTryAgain()
		{
			// A saved lap of 5 s whose ghost is always ahead of the player.
			List<float> ghost = new List<float>();
			// The ghost is 100 records of nine values each; the first value of each record steps
			// by 0.05 s.
			for (int i = 0; i < 100; i++)
				ghost.AddRange(new float[] { i * 0.05f, 250f, 0f, i, 0f, 0f, 0f, 1f, 1f + i * 0.01f });
			string file = Application.persistentDataPath + "/" + Race.Track.Name + "/formulaforcefastest.txt";
			// The ghost and its 5 s lap time are saved under two tags of the same file in the
			// track's folder.
			ES2.Save<float>(ghost, file + "?tag=ghost");
			ES2.Save<float>(5f, file + "?tag=lapTime");

			Race.Program.StartRace(Config.GameModes.TimeTrial);
			// At 9 s, with the ghost ahead, the player is second and the gap text starts with '+'
			// in red.
			Host.Run(9f);
			Assert.Equal(2, Player.GetRacePosition());
			Assert.StartsWith("+", Hud.timetrialDiffTime.text);
			Assert.Equal(Color.red, Hud.timetrialDiffTime.color);

			// Six seconds in, the car is moved through the gates in order.
			Host.Run(5f);
			GameObject car = GameObject.Find("Player_1_Vehicle");
			// At each gate the car is placed on it for one frame, then 10 m past it along the
			// gate's forward direction for another, in start, sector 1, sector 2, start order.
			foreach (string gate in new string[] { "StartEnd", "Sector1", "Sector2", "StartEnd" })
			{
				Transform g = GameObject.Find(gate).transform;
				car.transform.position = g.position;
				Host.Step(0.02f);
				car.transform.position = g.position + g.forward * 10f;
				Host.Step(0.02f);
			}
			// The lap loses to the saved 5 s: the try-again label is shown, the fastest-lap label
			// is hidden, and the saved time stays 5.
			Assert.Equal("False 5", m_verdicts[0]);
			Assert.Equal(1f, Hud.timeTrialTryAgainLabel.alpha);
			Assert.Equal(0f, Hud.timeTrialFastestLapLabel.alpha);
			Assert.Equal(5f, ES2.Load<float>(file + "?tag=lapTime"));
		}
	}
}
