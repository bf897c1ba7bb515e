// The engine's part for the race: the track scene Korea_Stripped, built in code (a stadium-shaped
// loop on flat ground: what the race code looks up by tag or name, and its HUD), and the prefab
// GameVehicleLogic that the race makes for each car.
using System.Collections.Generic;
using UnityEngine;

namespace Race
{
	/// <summary>
	/// Builds the one track scene and the car logic prefab, and holds the small builders (Box,
	/// Widget, Child, Mat) that Menu and TrackSide reuse to lay out objects by name.
	/// </summary>
	public static class Track
	{
		public const string Name = "Korea_Stripped";
		/// The loop: two straights joined by half circles; the line runs up the +x straight.
		public const float Radius = 250f, Straight = 150f, HalfWidth = 8f;

		public static void Register()
		{
			// Menu.RegisterTracks maps every other championship track name to this same Build, so
			// each round loads an identical layout under a different level name.
			Host.RegisterScene(Name, Build);
			Host.RegisterPrefab("GameVehicleLogic", BuildLogic);
		}

		/// A closed spline round the loop at that distance from its middle.
		public static Spline Stadium(string name, float radius)
		{
			// Nodes are made as children in loop order: up the +x straight, round the far bend
			// through z = Straight/2 + radius, down the -x straight and round the near bend;
			// closed joins the last node back to the first.
			Spline spline = new GameObject(name).AddComponent<Spline>();
			spline.closed = true;
			List<Vector3> nodes = new List<Vector3>();
			// Nodes every 7.5 degrees round the bends, and as far apart along the straights.
			float step = Straight / (int)(Straight / (radius * 7.5f * Mathf.Deg2Rad) + 0.5f);
			// The 0.1 margin stops the straight from adding its end point, which the bend's first
			// node (angle 0) already places at (radius, 0, Straight/2).
			for (float z = -Straight / 2; z < Straight / 2 - 0.1f; z += step)
				nodes.Add(new Vector3(radius, 0f, z));
			// The angle stops short of 180 because the return straight's first node lies there.
			for (float a = 0f; a < 180f; a += 7.5f)
				nodes.Add(new Vector3(radius * Mathf.Cos(a * Mathf.Deg2Rad), 0f, Straight / 2 + radius * Mathf.Sin(a * Mathf.Deg2Rad)));
			// The same margin keeps this straight from duplicating the second bend's first node at
			// angle 180.
			for (float z = Straight / 2; z > -Straight / 2 + 0.1f; z -= step)
				nodes.Add(new Vector3(-radius, 0f, z));
			for (float a = 180f; a < 360f; a += 7.5f)
				nodes.Add(new Vector3(radius * Mathf.Cos(a * Mathf.Deg2Rad), 0f, -Straight / 2 + radius * Mathf.Sin(a * Mathf.Deg2Rad)));
			foreach (Vector3 p in nodes)
				Child(spline.gameObject, "Node", p);
			return spline;
		}

		internal static void Build()
		{
			// A 2000 m square slab whose top is at y = 0, as its centre is half its 1 m height
			// down.
			Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(2000f, 1f, 2000f), false).layer = 11;
			// A tunnel roof over the -x straight.
			Box("TunnelRoof", new Vector3(-Radius, 6f, 0f), new Vector3(2f * HalfWidth + 4f, 1f, 40f), false).layer = 10;

			// The edges sit HalfWidth either side of the centre line, at 242 and 258, giving a 16
			// m wide road.
			Spline centre = Stadium("RacingLine", Radius);
			Spline left = Stadium("LeftEdge", Radius - HalfWidth);
			Spline right = Stadium("RightEdge", Radius + HalfWidth);
			// The gate is 22 m across, 3 m past each edge, at the middle of the +x straight (z =
			// 0). The tag is set through the component, which sets it on the same object.
			Box("StartEnd", new Vector3(Radius, 1f, 0f), Gate(), true).AddComponent<StartEnd_Gate>().tag = "StartEnd";
			GameObject line = new GameObject("RacingLineData");
			line.tag = "RacingSplineValtaTo";
			// What the editor's bake did.
			line.AddComponent<ValtaToSplineData>().CreateSplineData(centre, left, right);
			// The sector gates sit at the apex of each bend (z = ±325). A yaw of ±90 degrees turns
			// the gate's 22 m width along z, across the road, which runs along x there.
			Box("Sector1", new Vector3(0f, 1f, Straight / 2 + Radius), Gate(), true, -90f).AddComponent<Sector1_Gate>();
			Box("Sector2", new Vector3(0f, 1f, -Straight / 2 - Radius), Gate(), true, 90f).AddComponent<Sector2_Gate>();
			// Run-off beyond the right edge after the start line.
			Box("ResetVolume", new Vector3(Radius + HalfWidth + 12f, 1f, 30f), new Vector3(16f, 4f, 60f), true).AddComponent<ResetOnTrack>();

			for (int k = 1; k <= 6; k++)
			{
				// Odd positions are at x = 247 and even ones at 253, each 6 m further back.
				// StartPosition_1 is at z = -12 and StartPosition_6 at z = -42, all behind the
				// line at z = 0.
				GameObject start = Child(null, "StartPosition_" + k, new Vector3(Radius + (k % 2 == 1 ? -3f : 3f), 0.8f, -12f - 6f * (k - 1)));
				start.tag = "StartPositions";
				start.AddComponent<StartPositionValue>().startPosition = k;
			}

			// TrackSide.Build finds this camera by the name "Main Camera", so it must exist before
			// that call.
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			SmoothFollow follow = cam.AddComponent<SmoothFollow>();
			follow.distance = 6f;
			follow.height = 2.5f;
			cam.AddComponent<FastBloom>();
			new GameObject("BloomSettings").AddComponent<BloomSettings>();
			new GameObject("_Sunlight");
			new GameObject("_Sunlight2").SetActive(false);

			GameObject controller = new GameObject("RaceController");
			controller.tag = "RaceController";
			RaceControlLogic race = controller.AddComponent<RaceControlLogic>();
			race.singleRaceConfig = (TextAsset)Resources.Load("SingleRaceConfig", typeof(TextAsset));
			race.championshipRaceConfig = (TextAsset)Resources.Load("ChampionshipRaceConfig", typeof(TextAsset));

			GameObject countdown = new GameObject("Countdown");
			countdown.AddComponent<UILabel>();
			countdown.AddComponent<RaceStartCountdown>();

			BuildHUD();
			// This goes last because it looks up the main camera and records the current time as
			// the start of the user's key schedule.
			TrackSide.Build();
		}

		/// Every panel, label, slider and button SingleRaceHUD names; art is not drawn.
		static void BuildHUD()
		{
			// Program finds this object by the name "HUD" and reads the fields set below.
			GameObject root = new GameObject("HUD");
			root.tag = "HUD";
			SingleRaceHUD hud = root.AddComponent<SingleRaceHUD>();
			hud.hudPanel = Widget<UIPanel>(root, "HudPanel").gameObject;
			hud.resultsPanel = Widget<UIPanel>(root, "ResultsPanel").gameObject;
			hud.pauseMenuPanel = Widget<UIPanel>(root, "PauseMenuPanel").gameObject;
			hud.vehicleOptionsPanel = Widget<UIPanel>(root, "VehicleOptionsPanel").gameObject;
			hud.resultsTimeTrial = Widget<UIPanel>(root, "ResultsTimeTrial").gameObject;
			hud.speed = Widget<UILabel>(hud.hudPanel, "Speed");
			hud.currentLapNo = Widget<UILabel>(hud.hudPanel, "LapNo");
			hud.currentPosition = Widget<UILabel>(hud.hudPanel, "Position");
			hud.ordinal = Widget<UILabel>(hud.hudPanel, "Ordinal");
			hud.lapTime = Widget<UILabel>(hud.hudPanel, "LapTime");
			hud.timetrialDiffTime = Widget<UILabel>(hud.hudPanel, "TimeTrialDiff");
			hud.pauseButton = Widget<UIImageButton>(hud.hudPanel, "PauseButton").gameObject;
			hud.leftButton = Widget<UIImageButton>(hud.hudPanel, "LeftButton");
			hud.rightButton = Widget<UIImageButton>(hud.hudPanel, "RightButton");
			hud.brakeAssistState = Widget<UISlider>(hud.vehicleOptionsPanel, "BrakeAssistState");
			hud.brakeAssistValue = Widget<UISlider>(hud.vehicleOptionsPanel, "BrakeAssistValue");
			hud.buttonTiltSlider = Widget<UISlider>(hud.vehicleOptionsPanel, "TiltSlider");
			// There are six result rows, one per grid slot. Program reads each row's NameLabel and
			// TimeLabel by child name, so renaming them breaks that lookup.
			hud.resultsToDisplaySingle = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject row = Child(hud.resultsPanel, "Result_" + (i + 1), Vector3.zero);
				foreach (string label in new string[] { "PosLabel", "NameLabel", "TimeLabel" })
					Widget<UILabel>(row, label);
				hud.resultsToDisplaySingle[i] = row;
			}
			hud.coinsEarned = Widget<UILabel>(hud.resultsPanel, "CoinsEarned");
			hud.totalCoins = Widget<UILabel>(hud.resultsPanel, "TotalCoins");
			// Both results panels hold a child named ContinueButton. Each one is reached through
			// its own field, not by name.
			hud.singleRaceContinueButton = Widget<UIImageButton>(hud.resultsPanel, "ContinueButton").gameObject;
			hud.timeTrialFastestLapLabel = Widget<UILabel>(hud.resultsTimeTrial, "FastestLap");
			hud.timeTrialFastestLapValueLabel = Widget<UILabel>(hud.resultsTimeTrial, "FastestLapValue");
			hud.timeTrialTryAgainLabel = Widget<UILabel>(hud.resultsTimeTrial, "TryAgain");
			hud.timeTrialRecordLabel = Widget<UILabel>(hud.resultsTimeTrial, "Record");
			hud.timeTrialRecordValueLabel = Widget<UILabel>(hud.resultsTimeTrial, "RecordValue");
			hud.timeTrialYourTimeLabel = Widget<UILabel>(hud.resultsTimeTrial, "YourTime");
			hud.timeTrialContinueButton = Widget<UIImageButton>(hud.resultsTimeTrial, "ContinueButton").gameObject;
		}

		/// The car's logic: its input and output, lap logic and racing line on the root, the AI
		/// driver and the player's controls below.
		static void BuildLogic(GameObject root)
		{
			// Program reads LogicInputOutput and LogicInfo from the objects it finds by the names
			// Player_1 and AI_1 to AI_5.
			root.AddComponent<LogicInputOutput>();
			root.AddComponent<LogicInfo>();
			root.AddComponent<AI_GetNearestSplinePoint>();
			BreakLightController lights = root.AddComponent<BreakLightController>();
			lights.lightOnMaterial = Mat("BrakeLightOn");
			lights.lightOffMaterial = Mat("BrakeLightOff");

			// Program.Drive finds this child by the name AIDriverObject and steers by its
			// AI_Input.
			GameObject ai = Child(root, "AIDriverObject", Vector3.zero);
			ai.AddComponent<AI_Input>();
			ai.AddComponent<PID_Controller>();
			ai.AddComponent<AI_Steering>();
			ai.AddComponent<AI_Avoidance>();
			ai.AddComponent<AI_RaceScript>();
			Child(root, "PlayerObject", Vector3.zero).AddComponent<Vehicle_Input>();
		}

		static Vector3 Gate()
		{
			// 22 m across (the 16 m road plus 3 m each side), 4 m high and 2 m deep.
			return new Vector3(2f * HalfWidth + 6f, 4f, 2f);
		}

		internal static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger, float yaw = 0f)
		{
			// A null parent makes this a scene root, so the position is in world space, and the
			// yaw turns it about the vertical axis only.
			GameObject go = Child(null, name, position);
			go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		internal static T Widget<T>(GameObject parent, string name) where T : Component
		{
			// Makes an empty child at the parent's origin that carries only T. Callers take
			// .gameObject when they need the object.
			return Child(parent, name, Vector3.zero).AddComponent<T>();
		}

		/// A new object at that position in its parent's space.
		internal static GameObject Child(GameObject parent, string name, Vector3 position)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			// The local position is set after parenting, so it is in the parent's space; with no
			// parent it is the world position.
			go.transform.localPosition = position;
			return go;
		}

		/// A blank placeholder material.
		internal static Material Mat(string name)
		{
			// It has no shader or texture set, only a name, which the reports print.
			Material m = new Material();
			m.name = name;
			return m;
		}
	}
}
