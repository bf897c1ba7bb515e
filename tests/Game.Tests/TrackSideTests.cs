// J26, J40-J52: the track side of the example's Korea_Stripped, in a single race just loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TrackSideTests : World
	{
		/// <summary>
		/// Captured while the constructor runs, before the output is silenced, so Dispose can put
		/// the real console writer back.
		/// </summary>
		readonly TextWriter m_out = Console.Out;
		/// <summary>
		/// Found after the race has started; Put moves this car to drive the trackside triggers.
		/// </summary>
		readonly GameObject m_car;

		public TrackSideTests()
		{
			// The banner's script prints its name every frame.
			Console.SetOut(TextWriter.Null);
			// The scenes are registered before Host.Start, and 3.5 s of frames pass before the
			// game controller's instance is read.
			Race.Scenes.Register();
			Host.Start();
			Host.Run(3.5f);
			OverallGameController game = GlobalManager<OverallGameController>.Instance;
			// Vehicle, level and mode are all set before StartRace, which then loads the race with
			// them.
			game.SetSelectedVehicle(Race.Vehicles.SuperMini, "Super Mini", 0, 0);
			game.SetLevelSelected(Race.Track.Name);
			game.SetGameMode(Config.GameModes.SingleRace);
			game.StartRace();
			// One short run after StartRace lets the race create the player's car, which is then
			// looked up by name.
			Host.Run(0.1f);
			m_car = GameObject.Find("Player_1_Vehicle");
		}

		public override void Dispose()
		{
			// Output is restored before base.Dispose resets the host.
			Console.SetOut(m_out);
			base.Dispose();
		}

		static T Field<T>(object target, string name)
		{
			// Reads an instance field, public or private, by name. GetField yields null for an
			// unknown name, so a wrong name fails here with a NullReferenceException, and a wrong
			// T fails the cast.
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
		}

		static Renderer Shown(string name)
		{
			return GameObject.Find(name).renderer;
		}

		/// What read answers, frame by frame for that long, kept each time it changes.
		static List<T> Changes<T>(Func<T> read, float seconds)
		{
			// The first reading is kept before any frame is stepped.
			List<T> seen = new List<T> { read() };
			// One 0.02 s frame per pass, so 4 s gives 200 steps and 3.1 s gives 155.
			for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
			{
				Host.Step(0.02f);
				// Compared only with the last kept value, so a value that comes back after a
				// change is kept again: A, B, A gives three entries. The value is read a second
				// time when it is stored.
				if (!read().Equals(seen[seen.Count - 1]))
					seen.Add(read());
			}
			return seen;
		}

		static GameObject Under(GameObject parent, string name)
		{
			// Makes a new empty object under parent, for building small hierarchies by hand.
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		/// The car is frozen on the grid until GO: puts it somewhere for one frame.
		void Put(float x, float z)
		{
			// The height of 0.8 is the one the car is placed at on the grid; the frame that
			// follows is what lets trigger checks see the new position.
			m_car.transform.position = new Vector3(x, 0.8f, z);
			Host.Step(0.02f);
		}

		[Fact]
		public void LapClockRestartsOnlyOnceTheCheckpointReArmsIt()
		{
			LapTimerScript timer = GameObject.Find("LapTimer").GetComponent<LapTimerScript>();
			// Moving from z 0 to z 10 at x 250 crosses the line and starts the clock at 0.
			Put(250f, 0f);
			Put(250f, 10f);
			Host.Run(1f);
			Assert.Equal(1f, timer.GetCurrentLapTime(), 3);
			// Again over the line before the checkpoint: the clock runs on.
			Put(250f, 0f);
			Put(250f, 10f);
			// 1.04 is the 1 s run plus the two 0.02 s frames of the two Puts, so the second
			// crossing did not restart the clock.
			Assert.Equal(1.04f, timer.GetCurrentLapTime(), 3);
			Assert.Equal(0f, timer.GetLastLapTime());
			// Crossing at x -250 is the checkpoint that re-arms the line.
			Put(-250f, 0f);
			Put(-250f, 10f);
			Put(250f, 0f);
			Put(250f, 10f);
			// 1.04 plus three more frames (the checkpoint pair and the first Put at the line)
			// gives 1.1. The crossing frame stores the time and starts the new lap at 0.
			Assert.Equal(1.1f, timer.GetLastLapTime(), 3);
			Assert.Equal(0f, timer.GetCurrentLapTime());
		}

		[Fact]
		public void BillboardOffsetMovesByItsSpeedPerSecond()
		{
			Material billboard = Shown("Billboard").material;
			float before = billboard.mainTextureOffset.x;
			Host.Run(2f);
			// 0.2 over 2 s is 0.1 per second on x; y is never moved.
			Assert.Equal(before + 0.2f, billboard.mainTextureOffset.x, 4);
			Assert.Equal(0f, billboard.mainTextureOffset.y);
		}

		[Fact]
		public void BannerStepsAndReversesPastItsLimits()
		{
			Material banner = Shown("RepeatBanner").material;
			List<float> seen = Changes(() => banner.mainTextureOffset.x, 4f);
			// 4 s is 200 frames, and more than 20 changes shows the banner keeps stepping.
			Assert.True(seen.Count > 20);
			// Steps of 0.25 between 0 and 1; a step past either limit turns it, from there.
			for (int i = 1; i < seen.Count; i++)
			{
				Assert.Equal(0.25f, Math.Abs(seen[i] - seen[i - 1]));
				// A turn is seen where two successive steps differ in sign, and the value before
				// the turn must be one step past a limit: for example 0.75, 1, 1.25, 1.
				if (i > 1 && seen[i] - seen[i - 1] != seen[i - 1] - seen[i - 2])
					Assert.Contains(seen[i - 1], new[] { 1.25f, -0.25f });
			}
			Assert.Contains(1.25f, seen);
			Assert.Contains(-0.25f, seen);
		}

		[Fact]
		public void FlagsShareOneAddedCloneThatStepsAndWraps()
		{
			Material[] flag1 = Shown("Flag_1").materials, flag2 = Shown("Flag_2").materials;
			Assert.Equal(new[] { "Pole", "Flag(Clone)" }, flag1.Select(m => m.name));
			// Assert.Equal compares the arrays element by element, so both flags carry the same
			// pole and cloned flag materials.
			Assert.Equal(flag1, flag2);
			// Reaches the TextureAnimator's private animatedObjects[0].material through two Field
			// calls to check that its offset starts at zero.
			Assert.Equal(Vector2.zero, Field<Material>(Field<AnimatedObject[]>(GameObject.Find("TextureAnimator").GetComponent<TextureAnimator>(), "animatedObjects")[0], "material").mainTextureOffset);
			List<float> seen = Changes(() => flag1[1].mainTextureOffset.x, 2f);
			// The check starts from the first 0 reading, whatever phase the 2 s window started in.
			int start = seen.IndexOf(0f);
			// 1 is shown for a step before the offset wraps to 0, rather than wrapping as soon as
			// it reaches 1.
			Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1f, 0f, 0.25f }, seen.Skip(start).Take(7));
		}

		[Fact]
		public void ScreensGetClonesEachSteppingOnItsOwnTimer()
		{
			Material[] screen = Shown("Screen_1").materials;
			Assert.Equal(new[] { "ScreenText(Clone)", "ScreenScroll(Clone)" }, screen.Select(m => m.name));
			Assert.Equal(screen, Shown("Screen_2").materials);
			// Two lists are kept by hand, not through Changes, because the two clones move on
			// different axes and change at different times.
			List<float> text = new List<float> { screen[0].mainTextureOffset.x }, scroll = new List<float> { screen[1].mainTextureOffset.y };
			// 200 frames is 4 s, which is 20 steps at 0.2 s and 8 at 0.5 s; the ranges allow for
			// steps that land late.
			for (int i = 0; i < 200; i++)
			{
				Host.Step(0.02f);
				if (screen[0].mainTextureOffset.x != text[text.Count - 1])
					text.Add(screen[0].mainTextureOffset.x);
				if (screen[1].mainTextureOffset.y != scroll[scroll.Count - 1])
					scroll.Add(screen[1].mainTextureOffset.y);
			}
			// Every 0.2 s and every 0.5 s, a step at most one frame late.
			Assert.InRange(text.Count - 1, 16, 20);
			Assert.InRange(scroll.Count - 1, 7, 8);
			// Started at its reset, the scroll runs down and wraps back to it below 0.
			for (int i = 1; i < scroll.Count; i++)
				Assert.Equal(scroll[i - 1] == 0f ? 1f : scroll[i - 1] - 0.25f, scroll[i]);
		}

		[Fact]
		public void LightStripScrollsItsMainAndLightmapOffsets()
		{
			Material[] strip = Shown("LightStrip_1").materials;
			Assert.Equal(new[] { "Concrete", "LightStrip(Clone)" }, strip.Select(m => m.name));
			Assert.Equal(strip, Shown("LightStrip_2").materials);
			Vector2 main = strip[1].GetTextureOffset("_MainTex"), light = strip[1].GetTextureOffset("_LightMap");
			Host.Run(2f);
			// 0.1 over 2 s is 0.05 per second on the main texture's x, and 0.04 is 0.02 per second
			// on the lightmap's y.
			Assert.Equal(main.x + 0.1f, strip[1].GetTextureOffset("_MainTex").x, 4);
			Assert.Equal(light.y + 0.04f, strip[1].GetTextureOffset("_LightMap").y, 4);
		}

		[Fact]
		public void BigScreenLoopsThroughItsFramesOnRealTime()
		{
			Renderer screen = Shown("BigScreen");
			// With the time scale at 0 the frames still change, so the screen counts unscaled
			// time.
			Time.timeScale = 0f;
			List<string> seen = Changes(() => screen.material.mainTexture.name, 3.1f);
			// Seven names is six frame changes in 3.1 s.
			Assert.Equal(7, seen.Count);
			for (int i = 1; i < seen.Count; i++)
				Assert.Equal("Frame_" + (int.Parse(seen[i - 1].Substring(6)) % 3 + 1), seen[i]);
		}

		[Fact]
		public void CrowdFlashesSpawnOnThePlanesFaceTheCameraAndFade()
		{
			GameObject plane = GameObject.Find("Crowd_1");
			// The plane's own renderer is off; only its three child flashes are seen.
			Assert.False(plane.renderer.enabled);
			Assert.Equal(3, plane.transform.childCount);
			Transform flash = plane.transform.GetChild(0);
			Transform camera = GameObject.Find("Main Camera").transform;
			List<float> alphas = new List<float>();
			int spawns = 0;
			// 150 frames is 3 s.
			for (int i = 0; i < 150; i++)
			{
				Vector3 at = flash.localPosition;
				Host.Step(0.02f);
				float alpha = flash.renderer.material.color.a;
				// A move of the flash marks a respawn. At that frame alpha is one frame's fade-in,
				// 4 × 0.02 = 0.08, the flash lies within 10 of the plane's centre on x, and its up
				// axis points at the camera.
				if (flash.localPosition != at)
				{
					spawns++;
					Assert.Equal(0.08f, alpha, 4);
					Assert.InRange(Math.Abs(flash.localPosition.x), 0f, 10f);
					Assert.True(Vector3.Dot(flash.up, (camera.position - flash.position).normalized) > 0.999f);
				}
				else if (alphas.Count > 0)
				{
					// Fades in to 1 by 4 a second, then out to 0 at the same rate.
					float step = alpha - alphas[alphas.Count - 1];
					// Between spawns each frame either sits clamped at 1 or 0, or moves by exactly
					// 0.08.
					Assert.True(alpha == 1f || alpha == 0f || Math.Abs(Math.Abs(step) - 0.08f) < 1E-4f, "alpha " + alpha);
				}
				alphas.Add(alpha);
			}
			Assert.InRange(spawns, 2, 3);
			Assert.Contains(1f, alphas);
			// 1 / 0.08 is 12.5, so the 13th frame after the first full alpha has reached 0.
			Assert.Equal(0f, alphas[alphas.IndexOf(1f) + 13]);
		}

		[Fact]
		public void SearchlightSwingsBetweenItsLimitsSlowerNearThem()
		{
			Transform lights = GameObject.Find("Searchlights").transform;
			Assert.Equal(2, lights.childCount);
			Transform light = lights.GetChild(0);
			// Local euler z runs from 0 to 360, so values over 180 are turned into negative
			// angles: 350 becomes -10. 8 s is 400 frames.
			List<float> angles = Changes(() => light.localEulerAngles.z, 8f).ConvertAll(z => z > 180f ? z - 360f : z);
			// It turns within 0.1 of each limit and is put back 0.2 inside it.
			Assert.InRange(angles.Max(), 39.79f, 39.9f);
			Assert.InRange(angles.Min(), -44.9f, -44.79f);
			Assert.Contains(angles, a => Math.Abs(a - 39.8f) < 1E-3f);
			Assert.Contains(angles, a => Math.Abs(a + 44.8f) < 1E-3f);
			// Takes the largest per-frame step near 0 and the largest near the upper limit. The
			// step near 0 must be more than twice as large, which shows the swing slows toward its
			// ends.
			float nearZero = 0f, nearLimit = 0f;
			for (int i = 1; i < angles.Count; i++)
			{
				float step = Math.Abs(angles[i] - angles[i - 1]);
				if (Math.Abs(angles[i]) < 2f)
					nearZero = Math.Max(nearZero, step);
				else if (angles[i] > 37f)
					nearLimit = Math.Max(nearLimit, step);
			}
			Assert.True(nearZero > 2f * nearLimit, nearZero + " vs " + nearLimit);
		}

		[Fact]
		public void StandsHideWhileACarIsInTheTunnel()
		{
			Renderer[] stands = { Shown("Stand_1"), Shown("Stand_2") };
			// (-250, 15) lies inside the CullingArea box that the gizmo test reads, centred at x
			// -250 and z 0, 24 wide and 60 long. One frame is enough to hide the stands.
			Put(-250f, 15f);
			Assert.All(stands, r => Assert.False(r.enabled));
			// (253, -42) is outside that box, and the stands come back within one frame.
			Put(253f, -42f);
			Assert.All(stands, r => Assert.True(r.enabled));
		}

		[Fact]
		public void CullingAreaGizmoDrawsItsBoxInItsColour()
		{
			// The cube list is static, so it is cleared first to make index 0 the cube from this
			// call.
			Gizmos.s_cubes.Clear();
			// SendMessage calls OnDrawGizmosSelected by name, without the editor selecting the
			// object.
			GameObject.Find("CullingArea").SendMessage("OnDrawGizmosSelected");
			Assert.Equal(new Vector3(-250f, 3f, 0f), Gizmos.s_cubes[0].center);
			Assert.Equal(new Vector3(24f, 8f, 60f), Gizmos.s_cubes[0].size);
			Assert.Equal(new Color(0f, 1f, 0f, 0.25f), Gizmos.s_cubes[0].color);
		}

		[Fact]
		public void IntroCameraFliesItsSplinesFromStartPosition6ThenGoes()
		{
			Assert.Equal(GameObject.Find("StartPosition_6").transform.position, GameObject.Find("IntroCamera").transform.position);
			CameraTransition intro = GameObject.Find("IntroCamera/CameraTransition").GetComponent<CameraTransition>();
			// The camera sits on the first spline at its passed time, and after 2 s it is on the
			// second.
			Assert.Equal(intro.splines[0].GetPositionOnSpline(intro.passedTime), intro.transform.position);
			Host.Run(2f);
			Assert.Equal(intro.splines[1].GetPositionOnSpline(intro.passedTime), intro.transform.position);
			Assert.Equal(15f, intro.transform.FindChild("Camera").localEulerAngles.x, 3);
			Host.Run(2f);
			// After 4 s in all, the transition object has destroyed itself.
			Assert.Null(GameObject.Find("IntroCamera/CameraTransition"));
			// In time trial it goes at once.
			GlobalManager<OverallGameController>.Instance.SetGameMode(Config.GameModes.TimeTrial);
			GameObject again = new GameObject("Again");
			again.AddComponent<CameraTransition>();
			Host.Step(0.02f);
			// A destroyed UnityEngine.Object converts to false, so this checks that the new
			// transition removed its own object after one frame in time trial.
			Assert.False(again);
		}

		[Fact]
		public void StaticCameraLooksAtThePlayersCar()
		{
			GameObject camera = GameObject.Find("ReplayCameras").transform.FindChild("StaticCameras/StaticCam_3").gameObject;
			// The camera is switched on by hand; one frame later it faces the player's car to
			// within a dot product of 0.9999.
			camera.SetActive(true);
			Host.Step(0.02f);
			Assert.True(Vector3.Dot(camera.transform.forward, (m_car.transform.position - camera.transform.position).normalized) > 0.9999f);
		}

		[Fact]
		public void ReplayCamerasWaitForTheirCarToComeOnTrack()
		{
			// Anything written to Console.Error during the test is captured so it can be checked
			// to be empty; the finally block restores the real writer.
			TextWriter errorOut = Console.Error;
			StringWriter errors = new StringWriter();
			Console.SetError(errors);
			try
			{
				// Builds LateReplay/VehicleCameras/LateMounted and
				// LateReplay/StaticCameras/LateStatic by hand.
				GameObject replay = new GameObject("LateReplay"), onCar = Under(replay, "VehicleCameras");
				GameObject mounted = Under(onCar, "LateMounted"), still = Under(Under(replay, "StaticCameras"), "LateStatic");
				still.transform.position = new Vector3(0f, 5f, 0f);
				// The private trackTarget flag makes the static camera aim at the tracked car.
				typeof(CameraTracker).GetField("trackTarget", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(still.AddComponent<CameraTracker>(), true);
				ReplayCameraManager manager = replay.AddComponent<ReplayCameraManager>();
				// No Player_7_Vehicle exists yet, so the manager runs frames with its car missing.
				typeof(ReplayCameraManager).GetField("trackVehicleNo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, 7);
				typeof(ReplayCameraManager).GetField("toggleCamerasOnOff", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, Race.TrackSide.OnOff);
				Host.Step(0.02f);
				still.SetActive(true);
				Host.PressKey(Race.TrackSide.OnOff);
				Host.Step(0.02f);
				// The on-off key shows the mounted camera while the car is still absent.
				Assert.True(mounted.activeSelf);

				// A car with the awaited name appears; within one frame the VehicleCameras holder
				// is moved under it and the static camera turns to face it.
				GameObject late = new GameObject("Player_7_Vehicle");
				late.transform.position = new Vector3(30f, 0f, 40f);
				Host.Step(0.02f);
				Assert.Same(late.transform, onCar.transform.parent);
				Assert.True(Vector3.Dot(still.transform.forward, (late.transform.position - still.transform.position).normalized) > 0.9999f);
				// The frames with the car missing wrote nothing to the error output.
				Assert.Equal("", errors.ToString());
			}
			finally
			{
				Console.SetError(errorOut);
			}
		}

		[Fact]
		public void ReplayKeysShowOneCameraAtATime()
		{
			Transform onCar = m_car.transform.FindChild("VehicleCameras"), byTrack = GameObject.Find("ReplayCameras").transform.FindChild("StaticCameras");
			// The on-car camera holder sits at the car's origin.
			Assert.Equal(Vector3.zero, onCar.localPosition);
			// Main Camera plus every child of both holders; each key press must leave exactly one
			// of them active.
			List<GameObject> cameras = new List<GameObject> { GameObject.Find("Main Camera") };
			foreach (Transform holder in new[] { onCar, byTrack })
				foreach (Transform c in holder)
					cameras.Add(c.gameObject);
			KeyCode on = Race.TrackSide.OnOff, next = Race.TrackSide.Next, back = Race.TrackSide.Previous, closest = Race.TrackSide.Closest, swap = Race.TrackSide.Swap;
			KeyCode[] keys = { on, next, next, back, closest, next, back, back, swap, swap, swap, on, back, on, closest, on };
			// Traced: on shows Bonnet; next goes to Chase, and next again wraps to Bonnet; closest
			// jumps to StaticCam_1; back from StaticCam_1 wraps to StaticCam_3; swap toggles
			// between the last vehicle and static cameras; after on turns replay off, back changes
			// nothing; on again returns to Chase.
			string[] shown = { "VehicleCam_Bonnet", "VehicleCam_Chase", "VehicleCam_Bonnet", "VehicleCam_Chase", "StaticCam_1", "StaticCam_2", "StaticCam_1", "StaticCam_3", "VehicleCam_Chase", "StaticCam_3", "VehicleCam_Chase", "Main Camera", "Main Camera", "VehicleCam_Chase", "StaticCam_1", "Main Camera" };
			for (int i = 0; i < keys.Length; i++)
			{
				Host.PressKey(keys[i]);
				Host.Step(0.02f);
				Assert.Equal(new[] { shown[i] }, cameras.Where(c => c.activeSelf).Select(c => c.name));
			}
		}
	}
}
