// J12, J15-J17, J19-J23, J25, J27-J29, J32: the example's single race, run once and recorded;
// a career grid and an avoidance case on the grid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// The single race as the example's user runs it (with a brake press on lap 2), recorded.
	public class SingleRace : IDisposable
	{
		/// <summary>
		/// Every event the constructor listens for, in arrival order, as "kind car" strings such as
		/// "sector1 Player_1_Vehicle" or "result 3 AI_2_Vehicle". Flag, results, end and coins
		/// carry no car name.
		/// </summary>
		public readonly List<string> Messages = new List<string>();
		/// <summary>
		/// Each distinct countdown text in order; a text that repeats the last one recorded is
		/// skipped.
		/// </summary>
		public readonly List<string> Countdown = new List<string>();
		/// <summary>
		/// Grid, liveries and logic are keyed by the car's logic object name, from AI_1 to AI_5 and
		/// Player_1.
		/// </summary>
		public readonly Dictionary<string, Vector3> Grid = new Dictionary<string, Vector3>();
		public readonly Dictionary<string, string> Liveries = new Dictionary<string, string>();
		public readonly Dictionary<string, LogicInfo> Logic = new Dictionary<string, LogicInfo>();
		/// <summary>
		/// Both the vehicle and the logic object of every car, so the teardown test can check that
		/// each one was destroyed after Continue.
		/// </summary>
		public readonly List<GameObject> RaceObjects = new List<GameObject>();
		/// <summary>
		/// Scene names seen in the frames after Continue, with repeats of the last entry dropped.
		/// </summary>
		public readonly List<string> Levels = new List<string>();
		/// <summary>
		/// Each change of the HUD coin labels, written as "earned/total".
		/// </summary>
		public readonly List<string> CoinLabels = new List<string>();
		public string[] HudAtMidRace, Results, ResultColours;
		public float[] LogicAtMidRace;
		public int[] RanksAtMidRace, ProgressRanksAtMidRace;
		public bool FrozenBeforeGo, FrozenAfterGo, CameraOnPlayer, HudOnPlayer, PlayerHandedToAI;
		/// <summary>
		/// -1 stands for "not measured"; it stays that way if the player's car is never reset.
		/// </summary>
		public float GoTime, MaxAiOffLine, MaxAiOffset, ResetDistanceFromLine = -1f;
		public int RaceScriptSamples, RaceScriptOutOfBounds, CoinsBefore, CoinsAfter, RivalsSeen, RivalSpeedsWrong;
		public string LightWhileBraking, LightAfterBraking;
		/// <summary>
		/// A temporary folder unique to this fixture, used as the persistent data path and deleted
		/// in Dispose.
		/// </summary>
		public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-race-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// The whole race runs once, here, and the RaceTests class shares the result through its
		/// class fixture. The 3.5 s run takes the game past the splash, which loads the menu after
		/// three seconds.
		/// </summary>
		public SingleRace()
		{
			Host.Reset();
			Host.PersistentDataPath = DataFolder;
			Race.Scenes.Register();
			Host.Start();
			Host.Run(3.5f);
			// Each event kind is turned into a labelled string in Messages, with the car name
			// added where the event carries one.
			Callback<GameObject> lap = car => Messages.Add("start " + car.name), s1 = car => Messages.Add("sector1 " + car.name), s2 = car => Messages.Add("sector2 " + car.name), reset = car => Messages.Add("reset " + car.name);
			Callback flag = () => Messages.Add("flag"), results = () => Messages.Add("results"), end = () => Messages.Add("end"), coins = () => Messages.Add("coins");
			Callback<int, GameObject> one = (pos, car) => Messages.Add("result " + pos + " " + car.name);
			Messenger<GameObject>.AddListener(Config.START_END_LAP_MESSAGE, lap);
			Messenger<GameObject>.AddListener(Config.SECTOR_1_LAP_MESSAGE, s1);
			Messenger<GameObject>.AddListener(Config.SECTOR_2_LAP_MESSAGE, s2);
			Messenger<GameObject>.AddListener(Config.RESET_VEHICLE_ON_TRACK, reset);
			Messenger.AddListener("CHANGE_FLAG", flag);
			Messenger.AddListener(Config.DISPLAY_RESULTS_MESSAGE, results);
			Messenger.AddListener(Config.END_RACE_MESSAGE, end);
			Messenger.AddListener(Config.DISPLAY_COINS_MESSAGE, coins);
			Messenger<int, GameObject>.AddListener(Config.DISPLAY_RESULTS_INDIVIDUAL_MESSAGE, one);
			// The listeners are removed in the finally block, so a race that throws does not leave
			// them on the static Messenger for later tests.
			try
			{
				Run();
			}
			finally
			{
				Messenger<GameObject>.RemoveListener(Config.START_END_LAP_MESSAGE, lap);
				Messenger<GameObject>.RemoveListener(Config.SECTOR_1_LAP_MESSAGE, s1);
				Messenger<GameObject>.RemoveListener(Config.SECTOR_2_LAP_MESSAGE, s2);
				Messenger<GameObject>.RemoveListener(Config.RESET_VEHICLE_ON_TRACK, reset);
				Messenger.RemoveListener("CHANGE_FLAG", flag);
				Messenger.RemoveListener(Config.DISPLAY_RESULTS_MESSAGE, results);
				Messenger.RemoveListener(Config.END_RACE_MESSAGE, end);
				Messenger.RemoveListener(Config.DISPLAY_COINS_MESSAGE, coins);
				Messenger<int, GameObject>.RemoveListener(Config.DISPLAY_RESULTS_INDIVIDUAL_MESSAGE, one);
			}
		}

		void Run()
		{
			OverallGameController game = GlobalManager<OverallGameController>.Instance;
			CoinsBefore = game.coins;
			Race.Program.StartRace(Config.GameModes.SingleRace);
			// All the window times below are measured from this moment, just after the race scene
			// was started.
			float loaded = Time.time;
			foreach (string name in new string[] { "AI_1", "AI_2", "AI_3", "AI_4", "AI_5", "Player_1" })
			{
				Logic[name] = GameObject.Find(name).GetComponent<LogicInfo>();
				GameObject car = Logic[name].GetComponent<LogicInputOutput>().VehicleObject;
				RaceObjects.Add(car);
				RaceObjects.Add(Logic[name].gameObject);
				Grid[name] = car.transform.position;
				// The material name of the car's Body child, such as "SM_Blue(Clone)", identifies
				// the livery.
				Liveries[name] = car.transform.FindChild("Body").renderer.material.name;
			}
			LogicInfo player = Logic["Player_1"];
			GameObject playerCar = player.GetVehicle().gameObject;
			CameraOnPlayer = Camera.main.GetComponent<SmoothFollow>().target == playerCar.transform;
			SingleRaceHUD hud = GameObject.Find("HUD").GetComponent<SingleRaceHUD>();
			// The race controller must pick the player's logic object for the HUD.
			HudOnPlayer = GameObject.Find("RaceController").GetComponent<RaceControlLogic>().GetLogicForHud() == player.gameObject;
			UILabel countdown = GameObject.Find("Countdown").GetComponent<UILabel>();
			Renderer brakeLight = playerCar.GetComponent<BreaklightObject>().breaklightObject.renderer;
			int resetFrame = -1;

			// The loop is capped at 20000 steps of 0.02 s, which is 400 s. It ends on the first
			// frame the results Continue button is active.
			for (int frame = 0; frame < 20000 && !hud.singleRaceContinueButton.activeSelf; frame++)
			{
				Race.Program.Drive(false);
				float t = Time.time - loaded;
				// The user brakes for a second on lap 2.
				bool braking = player.GetLapNo() == 2 && player.GetPosOnSpline() > 0.5f && player.GetPosOnSpline() < 0.52f;
				if (braking)
					Host.SetAxis("Vertical", -1f);
				Host.Step(0.02f);
				if (Countdown.Count == 0 || Countdown[Countdown.Count - 1] != countdown.text)
					Countdown.Add(countdown.text);
				if (countdown.text == "GO" && GoTime == 0f)
					GoTime = t;
				// The two 0.1 s windows bracket the GO moment, which is expected between 7.9 and
				// 8.2 s. About five frames fall in each window, and the last one sets the flag.
				if (t > 7.5f && t < 7.6f)
					FrozenBeforeGo = playerCar.rigidbody.constraints == RigidbodyConstraints.FreezeAll;
				if (t > 8.5f && t < 8.6f)
					FrozenAfterGo = playerCar.rigidbody.constraints == RigidbodyConstraints.FreezeAll;
				// The brake light is read only once, in the second half of the braking window,
				// past 0.51 on the spline.
				if (braking && LightWhileBraking == null && player.GetPosOnSpline() > 0.51f)
					LightWhileBraking = brakeLight.material.name;
				// The first frame of lap 2 past 0.55 gives the light after the brake was let go.
				if (player.GetLapNo() == 2 && player.GetPosOnSpline() > 0.55f && LightAfterBraking == null)
					LightAfterBraking = brakeLight.material.name;
				if (resetFrame < 0 && Messages.Contains("reset " + playerCar.name))
					resetFrame = frame;
				// Two frames after the reset message, the horizontal distance to the nearest line
				// point is measured, ignoring height. For example, an offset of (0.3, 0.5, 0.4)
				// gives sqrt(0.09 + 0.16) = 0.5.
				if (frame == resetFrame + 2)
				{
					Vector3 line = player.GetComponent<AI_GetNearestSplinePoint>().GetNearestPoint();
					Vector3 off = line - playerCar.transform.position;
					ResetDistanceFromLine = Mathf.Sqrt(off.x * off.x + off.z * off.z);
				}
				// Two cars on the same point of the line have no order to check.
				if (t > 40f && HudAtMidRace == null && Logic.Values.Select(l => l.GetRacePosSpline()).Distinct().Count() == Logic.Count)
					SnapshotMidRace(hud, player);
				// AI cars are sampled only while the player is in the racing-lap state.
				if (player.GetRaceState() == Config.RACE_STATE.RACE_LAP)
					SampleAI(player);
				// A coin label pair is recorded only while the earned text is not empty and the
				// pair differs from the last one recorded.
				if (hud.coinsEarned.text != "" && (CoinLabels.Count == 0 || CoinLabels[CoinLabels.Count - 1] != hud.coinsEarned.text + "/" + hud.totalCoins.text))
					CoinLabels.Add(hud.coinsEarned.text + "/" + hud.totalCoins.text);
			}
			// After the finish, the player's input is expected to have been handed to the AI.
			PlayerHandedToAI = player.GetComponent<LogicInputOutput>().m_AI;
			CoinsAfter = game.coins;
			// Each result row is read as "name time" from its NameLabel and TimeLabel; its name
			// colour is reduced to "green" or "other".
			Results = hud.resultsToDisplaySingle.Select(r => r.transform.FindChild("NameLabel").GetComponent<UILabel>().text + " " + r.transform.FindChild("TimeLabel").GetComponent<UILabel>().text).ToArray();
			ResultColours = hud.resultsToDisplaySingle.Select(r => r.transform.FindChild("NameLabel").GetComponent<UILabel>().color == Color.green ? "green" : "other").ToArray();
			hud.SendMessage("ContinueButtonPressed");
			// 150 steps of 0.02 s, three seconds in all, are recorded after Continue to catch the
			// scene sequence back to the menu.
			for (int i = 0; i < 150; i++)
			{
				Host.Step(0.02f);
				if (Levels.Count == 0 || Levels[Levels.Count - 1] != Application.loadedLevelName)
					Levels.Add(Application.loadedLevelName);
			}
		}

		void SnapshotMidRace(SingleRaceHUD hud, LogicInfo player)
		{
			// HUD texts are kept as lap, position, ordinal, speed, lap time. Logic values are kept
			// as lap, position, speed, total time. The HUD test indexes both arrays in these
			// orders.
			HudAtMidRace = new string[] { hud.currentLapNo.text, hud.currentPosition.text, hud.ordinal.text, hud.speed.text, hud.lapTime.text };
			LogicAtMidRace = new float[] { player.GetLapNo(), player.GetRacePosition(), player.GetSpeed(), player.GetTotalTime() };
			LogicInfo[] all = Logic.Values.ToArray();
			RanksAtMidRace = all.Select(l => l.GetRacePosition()).ToArray();
			// The expected rank is 1 plus the number of cars with a larger spline position. For
			// example, 3.2, 2.9 and 3.5 rank 2, 3 and 1. This only works because the snapshot is
			// taken when no two values are equal.
			ProgressRanksAtMidRace = all.Select(l => 1 + all.Count(o => o.GetRacePosSpline() > l.GetRacePosSpline())).ToArray();
		}

		void SampleAI(LogicInfo player)
		{
			foreach (LogicInfo ai in Logic.Values)
			{
				if (ai == player || ai.GetRaceState() != Config.RACE_STATE.RACE_LAP)
					continue;
				Transform driver = ai.transform.FindChild("AIDriverObject");
				AI_Steering steering = driver.GetComponent<AI_Steering>();
				// Running maxima of each AI's absolute distance from the line and of its steering
				// offset.
				MaxAiOffLine = Mathf.Max(MaxAiOffLine, Mathf.Abs(steering.GetDistToSpline()));
				MaxAiOffset = Mathf.Max(MaxAiOffset, Mathf.Abs(steering.GetOffset()));
				// Each rival in the avoidance slots carries its speed relative to ours.
				foreach (string slot in new string[] { "m_Infront", "m_InfrontLeft", "m_InfrontRight", "m_AlongsideLeft", "m_AlongsideRight", "m_Behind" })
				{
					// The slots are private fields read by reflection. A renamed field makes
					// GetField return null, and the test then throws.
					AvoidCar rival = (AvoidCar)typeof(AI_Avoidance).GetField(slot, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(driver.GetComponent<AI_Avoidance>());
					if (rival.m_AheadBehindAlongside == AvoidCar.WHERE.NONE || rival.m_LogicInfo == null)
						continue;
					RivalsSeen++;
					// An AI at 30 with a rival at 28 must carry a relative speed of 2, within
					// 0.01.
					if (Mathf.Abs(rival.m_relativeSpeed - (ai.GetSpeed() - rival.m_LogicInfo.GetSpeed())) > 0.01f)
						RivalSpeedsWrong++;
				}
				AI_RaceScript script = driver.GetComponent<AI_RaceScript>();
				float target = script.GetOverrideAccel();
				// Only non-negative override targets are checked.
				if (target >= 0f)
				{
					// Tied to the player's speed (1 to 5 faster or slower), within 0 and the line's speed
					// times the MaxTrackSpeed of the segment the car is in.
					RaceScriptSamples++;
					List<RaceScriptSegment> segments = (List<RaceScriptSegment>)typeof(AI_RaceScript).GetField("raceSegments", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(script);
					// The segment comes from race percentage times segment count, clamped. With 8
					// segments, 0.5 picks index 4 and 1.0 clamps to 7.
					RaceScriptSegment segment = segments[Mathf.Clamp((int)(ai.GetRacePercentage() * segments.Count), 0, segments.Count - 1)];
					float playerSpeed = player.GetSpeed(), cap = ai.GetComponent<AI_GetNearestSplinePoint>().GetCustomSpeed() * segment.maxTrackSpeed;
					bool tied = Mathf.Abs(target - playerSpeed) <= 5.01f && Mathf.Abs(target - playerSpeed) >= 0.99f;
					// With the player at 20 and a cap of 22, a target of 23 counts as tied but
					// still fails, because it is above cap + 0.01.
					if (!(tied || target == 0f || Mathf.Abs(target - cap) < 0.01f) || target > cap + 0.01f)
						RaceScriptOutOfBounds++;
				}
			}
		}

		/// <summary>
		/// Dispose resets the host and removes the temporary data folder with its contents.
		/// </summary>
		public void Dispose()
		{
			Host.Reset();
			if (Directory.Exists(DataFolder))
				Directory.Delete(DataFolder, true);
		}
	}

	/// Races loaded straight from the menu, looked at on the grid.
	public class GridTests : World
	{
		/// <summary>
		/// The menu runs one frame, then vehicle and mode are set on the controller. The track
		/// scene is loaded directly and stepped once, so each test looks at the grid before any
		/// countdown.
		/// </summary>
		static void Load(Config.GameModes mode)
		{
			Race.Scenes.Register();
			Host.LoadScene("GUI");
			Host.Step(0.02f);
			OverallGameController game = GlobalManager<OverallGameController>.Instance;
			game.SetSelectedVehicle(Race.Vehicles.SuperMini, "Super Mini", 0, 0);
			game.SetGameMode(mode);
			Host.LoadScene(Race.Track.Name);
			Host.Step(0.02f);
		}

		[Fact]
		public void ACareerRaceLinesUpTheChampionshipGrid()
		{
			Load(Config.GameModes.Career);
			foreach (string name in new string[] { "AI_1", "AI_2", "AI_3", "AI_4", "AI_5", "Player_1" })
				Assert.NotNull(GameObject.Find(name + "_Vehicle"));
		}

		/// <summary>
		/// Reads the named private slot on the avoidance component, sets which side the car is on,
		/// and returns the slot for further setup.
		/// </summary>
		static AvoidCar Slot(AI_Avoidance avoidance, string name, AvoidCar.WHERE where)
		{
			AvoidCar slot = (AvoidCar)typeof(AI_Avoidance).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(avoidance);
			slot.m_AheadBehindAlongside = where;
			return slot;
		}

		[Fact]
		public void AiPassesTheCarsAheadWhileTheCarAlongsideRightIsFarOff()
		{
			Load(Config.GameModes.SingleRace);
			AI_Avoidance avoidance = GameObject.Find("AI_1").GetComponentInChildren<AI_Avoidance>();
			// The car ahead is 10 m up the line and 1 m across. A second car ahead-right is 30 m
			// up, and the car alongside on the right is 6 m across.
			AvoidCar ahead = Slot(avoidance, "m_Infront", AvoidCar.WHERE.AHEAD);
			ahead.m_LogicInfo = GameObject.Find("AI_2").GetComponent<LogicInfo>();
			ahead.m_splineZDist = 10f;
			ahead.m_splineXDist = ahead.m_actualSplineXDist = 1f;
			ahead.m_leftDistance = 5f;
			ahead.m_splinePredition = 2f;
			Slot(avoidance, "m_InfrontRight", AvoidCar.WHERE.AHEAD).m_splineZDist = 30f;
			Slot(avoidance, "m_AlongsideRight", AvoidCar.WHERE.ALONGSIDE).m_splineXDist = 6f;
			// The private AvoidanceAction method is invoked directly with 22, and its result is
			// read from the private target-offset field.
			typeof(AI_Avoidance).GetMethod("AvoidanceAction", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(avoidance, new object[] { 22 });
			// Passes the car ahead on its left, 3 m off it.
			Assert.Equal(-2f, (float)typeof(AI_Avoidance).GetField("m_TargetOffset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(avoidance));
		}
	}

	/// <summary>
	/// Every test here reads the single race that the shared SingleRace fixture recorded.
	/// </summary>
	public class RaceTests : IClassFixture<SingleRace>
	{
		readonly SingleRace m_race;

		public RaceTests(SingleRace race)
		{
			m_race = race;
		}

		/// <summary>
		/// Returns the event kinds for one car in order, such as "sector1" from "sector1
		/// Player_1_Vehicle". The leading space keeps the match to whole names.
		/// </summary>
		List<string> Of(string car)
		{
			return m_race.Messages.Where(m => m.EndsWith(" " + car)).Select(m => m.Split(' ')[0]).ToList();
		}

		[Fact]
		public void GridHasEachLineUpCarOnItsStart()
		{
			Assert.Equal(new Vector3(247f, 0.8f, -12f), m_race.Grid["AI_1"]);
			Assert.Equal(new Vector3(253f, 0.8f, -42f), m_race.Grid["Player_1"]);
			Assert.Equal("SM_Blue(Clone)", m_race.Liveries["AI_1"]);
			Assert.Equal("SM_Red(Clone)", m_race.Liveries["AI_2"]);
			Assert.Equal("Team 3", m_race.Logic["AI_3"].teamName);
			Assert.True(m_race.CameraOnPlayer && m_race.HudOnPlayer);
		}

		[Fact]
		public void CountdownStartsTheRace()
		{
			Assert.Equal(new[] { "", "5", "4", "3", "2", "1", "GO", "" }, m_race.Countdown);
			Assert.InRange(m_race.GoTime, 7.9f, 8.2f);
			Assert.True(m_race.FrozenBeforeGo);
			Assert.False(m_race.FrozenAfterGo);
		}

		[Fact]
		public void LapsCountGatesInOrderAndFlagTheLastLap()
		{
			// Player_1 ran wide into the reset volume on lap 1, whose exit also reports sector 1.
			List<string> player = Of("Player_1_Vehicle").Where(m => m != "reset").ToList();
			// Only the first eight gate events of the player are compared; the extra "sector1"
			// comes from leaving the reset volume.
			Assert.Equal(new[] { "start", "sector1", "sector1", "sector2", "start", "sector1", "sector2", "start" }, player.Take(8));
			Assert.Equal(3, m_race.Logic["Player_1"].GetLapNo());
			// Exactly one flag event, and it comes before the results event.
			Assert.Single(m_race.Messages, "flag");
			Assert.True(m_race.Messages.IndexOf("flag") < m_race.Messages.IndexOf("results"));
		}

		[Fact]
		public void SectorsOutOfOrderCountNothing()
		{
			// A new logic object takes gate messages directly: sector 2 before sector 1 does not
			// complete a lap, while the full order does.
			LogicInfo info = new GameObject("logic").AddComponent<LogicInfo>();
			info.UpdateLapLogic(Config.START_END_LAP_MESSAGE);
			info.UpdateLapLogic(Config.SECTOR_2_LAP_MESSAGE);
			info.UpdateLapLogic(Config.START_END_LAP_MESSAGE);
			Assert.Equal(1, info.GetLapNo());
			info.UpdateLapLogic(Config.SECTOR_1_LAP_MESSAGE);
			info.UpdateLapLogic(Config.SECTOR_2_LAP_MESSAGE);
			info.UpdateLapLogic(Config.START_END_LAP_MESSAGE);
			Assert.Equal(2, info.GetLapNo());
			// The host is reset because this test builds its own object instead of reading the
			// fixture.
			Host.Reset();
		}

		[Fact]
		public void PositionsRankByLapsAndProgress()
		{
			Assert.Equal(m_race.ProgressRanksAtMidRace, m_race.RanksAtMidRace);
		}

		[Fact]
		public void PlayerFinishEndsTheRaceWithEveryCarRanked()
		{
			// From "results" on, the list is: index 1 "end", indexes 2 to 7 the six results, index
			// 8 "coins".
			List<string> end = m_race.Messages.SkipWhile(m => m != "results").ToList();
			Assert.Equal("end", end[1]);
			Assert.Equal(new[] { "result 1", "result 2", "result 3", "result 4", "result 5", "result 6" }, end.Skip(2).Take(6).Select(m => m.Substring(0, 8)));
			Assert.Equal("coins", end[8]);
			Assert.True(m_race.PlayerHandedToAI);
			// Cars still racing come after the finishers, furthest first.
			string[] order = end.Skip(2).Take(6).Select(m => m.Split(' ')[2].Replace("_Vehicle", "")).ToArray();
			int player = Array.IndexOf(order, "Player_1");
			// The check covers cars placed after the player through the last one; if the player is
			// last, there is nothing to compare.
			for (int i = player + 1; i < 5; i++)
				Assert.True(m_race.Logic[order[i]].GetTotalTime() <= m_race.Logic[order[i + 1]].GetTotalTime());
		}

		[Fact]
		public void AiCarsDriveTheLineLapAfterLap()
		{
			foreach (string ai in new string[] { "AI_1", "AI_2", "AI_3", "AI_4", "AI_5" })
				Assert.True(m_race.Logic[ai].GetLapNo() >= 2);
			Assert.InRange(m_race.MaxAiOffLine, 0f, Race.Track.HalfWidth);
		}

		[Fact]
		public void AiMovesOffTheLineToPass()
		{
			Assert.True(m_race.MaxAiOffset > 0.5f);
			Assert.True(m_race.RivalsSeen > 100);
			Assert.Equal(0, m_race.RivalSpeedsWrong);
		}

		[Fact]
		public void RaceScriptTiesAiSpeedToThePlayer()
		{
			Assert.True(m_race.RaceScriptSamples > 100);
			Assert.Equal(0, m_race.RaceScriptOutOfBounds);
		}

		[Fact]
		public void BrakeLightsFollowTheBrake()
		{
			Assert.Equal("BrakeLightOn", m_race.LightWhileBraking);
			Assert.Equal("BrakeLightOff", m_race.LightAfterBraking);
		}

		[Fact]
		public void ResetVolumePutsTheCarBackOnTheLine()
		{
			Assert.Contains("reset Player_1_Vehicle", m_race.Messages);
			Assert.InRange(m_race.ResetDistanceFromLine, 0f, 1f);
		}

		[Fact]
		public void HudShowsLapPositionSpeedAndTime()
		{
			string[] hud = m_race.HudAtMidRace;
			float[] logic = m_race.LogicAtMidRace;
			// The HUD lap reads "lap/2", so lap 1 shows "1/2".
			Assert.Equal(logic[0] + "/2", hud[0]);
			Assert.Equal(logic[1].ToString(), hud[1]);
			// The ordinal table is indexed by position; index 0 is unused.
			Assert.Equal(new[] { "", "st", "nd", "rd", "th", "th", "th" }[(int)logic[1]], hud[2]);
			// The HUD speed is the logic speed times 2.23, truncated: 30 shows as "66".
			Assert.Equal(((int)(logic[2] * 2.23f)).ToString(), hud[3]);
			// The lap time is parsed as mm:ss:ff and may trail the logic total by at most 0.05 s.
			TimeSpan shown = TimeSpan.ParseExact(hud[4], @"mm\:ss\:ff", null);
			Assert.InRange(logic[3] - shown.TotalSeconds, 0.0, 0.05);
		}

		[Fact]
		public void ResultsListEveryCarAndCountTheCoins()
		{
			string[] teams = m_race.Messages.Where(m => m.StartsWith("result ")).Select(m => m_race.Logic[m.Split(' ')[2].Replace("_Vehicle", "")].teamName).ToArray();
			// Each result row must start with the team named by the matching result event:
			// "Player", or the first six characters of the row.
			Assert.Equal(teams, m_race.Results.Select(r => r.Split(' ')[0] == "Player" ? "Player" : r.Substring(0, 6)));
			int place = Array.IndexOf(teams, "Player");
			Assert.Equal("green", m_race.ResultColours[place]);
			Assert.Equal(5, m_race.ResultColours.Count(c => c == "other"));
			// Coins are paid by place, 500 for first down to 50 for sixth. For example, third
			// earns 300, the first label shows "300/before" and the last one "0/after".
			int earned = new[] { 500, 400, 300, 200, 100, 50 }[place];
			Assert.Equal(m_race.CoinsBefore + earned, m_race.CoinsAfter);
			Assert.Equal(earned + "/" + m_race.CoinsBefore, m_race.CoinLabels[0]);
			Assert.Equal("0/" + m_race.CoinsAfter, m_race.CoinLabels[m_race.CoinLabels.Count - 1]);
		}

		[Fact]
		public void ContinueTearsTheRaceDownAndLeadsBackToTheMenu()
		{
			// Continue passes through BeforeGUI to GUI, and every recorded race object compares
			// equal to null once destroyed.
			Assert.Equal(new[] { "BeforeGUI", "GUI" }, m_race.Levels);
			Assert.All(m_race.RaceObjects, o => Assert.True(o == null));
		}
	}
}
