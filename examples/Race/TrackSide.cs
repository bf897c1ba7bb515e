// The engine's part for the track side of Korea_Stripped: one object of each effect, camera and
// lap timer component, set up with the fields they read (as the editor would), and the user's part
// for them: keys for the replay cameras, and what the user sees of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Race
{
	/// <summary>
	/// Builds the track-side effects when the track scene is built. Each frame, called from
	/// Program.Drive, it plays the user's replay-camera keys and prints reports. The static fields
	/// carry that schedule between frames, and Build resets them.
	/// </summary>
	public static class TrackSide
	{
		/// The replay cameras' keys: on/off, next, previous, closest static camera, vehicle/static.
		public const KeyCode OnOff = KeyCode.C, Next = KeyCode.N, Previous = KeyCode.B, Closest = KeyCode.V, Swap = KeyCode.T;
		/// The far ends of the loop.
		const float End = Track.Straight / 2 + Track.Radius;
		/// <summary>
		/// These are pressed in this order, one every 4 s from 16 s after load, so the first OnOff
		/// comes at 16 s and the last at 40 s.
		/// </summary>
		static readonly KeyCode[] s_presses = { OnOff, Next, Closest, Next, Previous, Swap, OnOff };
		/// <summary>
		/// Index 0 is the main camera, 1 and 2 are the on-car cameras, and 3 to 5 are the static
		/// ones; User lists whichever are active.
		/// </summary>
		static readonly List<GameObject> s_cameras = new List<GameObject>();
		/// <summary>
		/// s_loaded is Time.time at build. s_shown is the next report time, measured from s_loaded.
		/// </summary>
		static float s_loaded, s_shown;
		/// <summary>
		/// s_pressed is the index into s_presses. s_hidden counts the frames where Stand_1's
		/// renderer went from enabled to disabled.
		/// </summary>
		static int s_pressed, s_hidden;
		static bool s_shownStands;
		static string s_active;

		/// Called at the end of Track.Build.
		public static void Build()
		{
			// Static state survives scene loads, so each build (a new race or championship round)
			// restarts the key schedule and the camera list.
			s_loaded = Time.time;
			s_shown = 0f;
			s_pressed = s_hidden = 0;
			s_active = null;
			s_cameras.Clear();
			// Track.Build makes this camera before calling here. Entry 0 is also handed to
			// CameraFlash as its mainCamera.
			s_cameras.Add(GameObject.Find("Main Camera"));

			// Effects along the +x straight and round the loop.
			Material billboard = Track.Mat("Billboard");
			// Set takes field-name and value pairs. The billboard's renderer and its TextureOffset
			// share one Material object.
			Set(Shown("Billboard", new Vector3(270f, 4f, 40f), billboard).AddComponent<TextureOffset>(), "offsetMaterial", billboard, "offsetSpeed", new Vector2(0.1f, 0f));
			Material banner = Track.Mat("Banner");
			Set(Shown("RepeatBanner", new Vector3(270f, 4f, -60f), banner).AddComponent<TextureOffsetRepeat>(), "texture", banner, "textureOffsetStep", new Vector2(0.25f, 0f), "textureReset", new Vector2(1f, 0f), "timeStep", 0.1f, "shouldReverse", true);
			GameObject[] flags = { Shown("Flag_1", new Vector3(230f, 6f, 60f), Track.Mat("Pole")), Shown("Flag_2", new Vector3(230f, 6f, -60f), Track.Mat("Pole")) };
			Set(new GameObject("TextureAnimator").AddComponent<TextureAnimator>(), "animatedObjects", new AnimatedObject[] {
				Set(new AnimatedObject(), "objectName", "Flags", "animatedObjects", flags, "material", Track.Mat("Flag"), "textureOffsetStep", new Vector2(0.25f, 0f), "textureReset", new Vector2(1f, 0f), "timeStep", 0.1f) });
			// With no materials given, Shown leaves the screens' renderers with an empty array.
			GameObject[] screens = { Shown("Screen_1", new Vector3(0f, 8f, End + 20f)), Shown("Screen_2", new Vector3(0f, 8f, -End - 20f)) };
			Set(new GameObject("MultipleMaterialAnimator").AddComponent<MultipleMaterialReplacementAnimator>(), "mmObjects", new MMObject[] {
				Set(new MMObject(), "objectName", "Screens", "animatedObjects", screens, "materials", new MaterialAndOffset[] {
					Set(new MaterialAndOffset(), "material", Track.Mat("ScreenText"), "textureOffsetStep", new Vector2(0.25f, 0f), "textureReset", new Vector2(0.5f, 0f), "timeStep", 0.2f, "shouldReverse", true),
					Set(new MaterialAndOffset(), "material", Track.Mat("ScreenScroll"), "textureOffsetStep", new Vector2(0f, 0.25f), "textureReset", new Vector2(0f, 1f), "timeStep", 0.5f, "startForward", false) }) });
			GameObject[] strips = { Shown("LightStrip_1", new Vector3(-230f, 3f, 30f), Track.Mat("Concrete")), Shown("LightStrip_2", new Vector3(-230f, 3f, -30f), Track.Mat("Concrete")) };
			Set(new GameObject("LightmapAnimator").AddComponent<LightmapAnimator>(), "lightObjects", new AnimatedLightObject[] {
				Set(new AnimatedLightObject(), "ObjectName", "Strips", "animatedObjects", strips, "material", Track.Mat("LightStrip"), "animateMainTexture", true, "animateLightmapTexture", true, "mainOffsetSpeed", new Vector2(0.05f, 0f), "lightOffsetSpeed", new Vector2(0f, 0.02f)) });
			// TextureSwapAnimator is internal to the game's assembly.
			Texture2D[] frames = new Texture2D[3];
			for (int i = 0; i < frames.Length; i++)
				frames[i] = new Texture2D(1, 1) { name = "Frame_" + (i + 1) };
			Set(Shown("BigScreen", new Vector3(275f, 10f, 0f), Track.Mat("BigScreen")).AddComponent(typeof(TextureOffset).Assembly.GetType("TextureSwapAnimator")), "frames", frames, "loop", true, "swapTime", 0.5f);

			// Camera flashes in the crowd beside the start straight.
			GameObject flash = Host.RegisterPrefab("TrackSide/Flash", root => root.AddComponent<MeshRenderer>());
			Material flashMaterial = Track.Mat("Flash");
			// With alpha 0 the flash material starts transparent. User prints the material alpha
			// of each child under the two crowd planes.
			flashMaterial.color = new Color(1f, 1f, 0.9f, 0f);
			GameObject[] crowd = { Shown("Crowd_1", new Vector3(285f, 2f, -20f), Track.Mat("Crowd")), Shown("Crowd_2", new Vector3(285f, 2f, 30f), Track.Mat("Crowd")) };
			foreach (GameObject plane in crowd)
				plane.transform.localScale = new Vector3(2f, 1f, 4f);
			Set(new GameObject("CameraFlash").AddComponent<CameraFlash>(), "flashPrefab", flash, "flashPlanes", crowd, "mainCamera", s_cameras[0], "flashMaterial", flashMaterial);

			// Searchlights: one swings from the back limit, one from the front.
			GameObject beam = Host.RegisterPrefab("TrackSide/Searchlight", root => Track.Child(root, "Beam", new Vector3(0f, 20f, 0f)).AddComponent<MeshRenderer>());
			// The curve eases from 0.2 at the start to 1 at the end; both directions of both
			// lights share it.
			AnimationCurve ease = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 1f));
			Searchlight[] lights = new Searchlight[2];
			for (int i = 0; i < lights.Length; i++)
				lights[i] = Set(new Searchlight(), "forwardLimit", 40f, "backwardsLimit", 45f, "forwardSpeed", 60f, "backwardsSpeed", 60f, "startRotation", 20f, "forwardCurve", ease, "backwardsCurve", ease, "startForward", i == 0);
			// User prints the local z angle of each child under this object, found by the name
			// Searchlights.
			Set(Track.Child(null, "Searchlights", new Vector3(300f, 0f, 0f)).AddComponent<SpotlightController>(), "searchlights", lights, "searchlightPrefab", beam);

			// Stands outside the tunnel on the -x straight: hidden while a car is in it.
			GameObject stands = Track.Child(null, "OutsideStands", new Vector3(-250f, 0f, 0f));
			Shown("Stand_1", new Vector3(-290f, 5f, 0f), Track.Mat("Stand")).transform.parent = stands.transform;
			Shown("Stand_2", new Vector3(-210f, 5f, 0f), Track.Mat("Stand")).transform.parent = stands.transform;
			// The trigger lies under the tunnel roof, which is 20 by 40 m and centred on the -x
			// straight. It targets the stands' parent, so both stands toggle together; User counts
			// how often Stand_1's renderer turns off.
			Track.Box("TunnelInside", new Vector3(-Track.Radius, 1f, 0f), new Vector3(20f, 4f, 40f), true).AddComponent<DisableObjects>().theObject = stands;
			GameObject culling = Track.Child(null, "CullingArea", new Vector3(-Track.Radius, 3f, 0f));
			// Scaled 24 by 8 by 60 round the tunnel's centre, a little larger than the roof.
			culling.transform.localScale = new Vector3(24f, 8f, 60f);
			culling.AddComponent<CullingArea_Manual>().gizmoColor = new Color(0f, 1f, 0f, 0.25f);

			// The lap timer on the line, its checkpoint half way round.
			Track.Box("LapTimer", new Vector3(Track.Radius, 1f, 0f), new Vector3(22f, 4f, 2f), true).AddComponent<LapTimerScript>();
			Track.Box("LapCheck", new Vector3(-Track.Radius, 1f, 0f), new Vector3(22f, 4f, 2f), true).AddComponent<LapLogicCheck>();

			// The intro: the holder goes to StartPosition_6, the splines with it.
			GameObject intro = Track.Child(null, "IntroCamera", Vector3.zero);
			Spline[] splines = {
				Path(intro, "Spline_1", new Vector3(0f, 3f, -15f), new Vector3(8f, 6f, 0f), new Vector3(12f, 10f, 20f)),
				Path(intro, "Spline_2", new Vector3(12f, 10f, 20f), new Vector3(4f, 12f, 45f), new Vector3(0f, 8f, 70f)) };
			GameObject flyer = Track.Child(intro, "CameraTransition", Vector3.zero);
			Track.Child(flyer, "Camera", Vector3.zero).AddComponent<Camera>();
			CameraTransition transition = flyer.AddComponent<CameraTransition>();
			transition.splines = splines;
			transition.rotations = new Vector3[] { Vector3.zero, new Vector3(15f, 0f, 0f) };
			transition.speed = 0.5f;

			// Replay cameras: two riding on the player's car, three by the track looking at it.
			GameObject replay = Track.Child(null, "ReplayCameras", Vector3.zero);
			GameObject onCar = Track.Child(replay, "VehicleCameras", Vector3.zero);
			// The on-car cameras sit in their holder's space: the bonnet one 1.2 m up and 0.8 m
			// forward, the chase one 2.5 m up and 7 m back.
			s_cameras.Add(Track.Child(onCar, "VehicleCam_Bonnet", new Vector3(0f, 1.2f, 0.8f)));
			s_cameras.Add(Track.Child(onCar, "VehicleCam_Chase", new Vector3(0f, 2.5f, -7f)));
			GameObject byTrack = Track.Child(replay, "StaticCameras", Vector3.zero);
			// The static cameras stand 4 m outside an edge, at x = ±262.
			s_cameras.Add(Track.Child(byTrack, "StaticCam_1", new Vector3(262f, 5f, -70f)));
			s_cameras.Add(Track.Child(byTrack, "StaticCam_2", new Vector3(262f, 5f, 70f)));
			s_cameras.Add(Track.Child(byTrack, "StaticCam_3", new Vector3(-262f, 5f, 0f)));
			// The loop starts at 1 because the main camera already has its Camera. Indices above 2
			// are the static cameras, and each of those gets a tracker aimed at the target.
			for (int i = 1; i < s_cameras.Count; i++)
			{
				s_cameras[i].AddComponent<Camera>();
				if (i > 2)
					Set(s_cameras[i].AddComponent<CameraTracker>(), "trackTarget", true);
			}
			// The manager's key fields take the same constants that User presses, so the schedule
			// and the manager agree.
			Set(replay.AddComponent<ReplayCameraManager>(), "trackVehicleNo", 1, "toggleCamerasOnOff", OnOff, "nextCamera", Next, "previousCamera", Previous, "closestStatic", Closest, "toggleCamera", Swap);
		}

		/// The user's part, each frame of the race: from 16 s after the track loads, one replay
		/// camera key every 4 s; tells which camera shows and what the track side looks like.
		public static void User()
		{
			// This is the time since this scene's build, not since the game started.
			float t = Time.time - s_loaded;
			// A key is due at 16 + 4 × index s: with two pressed, the third (Closest) goes at t ≥
			// 24. After all seven, no more are pressed.
			if (s_pressed < s_presses.Length && t >= 16f + 4f * s_pressed)
			{
				Console.WriteLine("[host] t=" + Time.time.ToString("F1") + " s user presses " + s_presses[s_pressed]);
				Host.PressKey(s_presses[s_pressed++]);
			}
			// Unity's truth test drops destroyed cameras as well as inactive ones. The names join
			// in list order.
			string active = string.Join(", ", s_cameras.FindAll(c => c && c.activeInHierarchy).ConvertAll(c => c.name));
			// Printed only when the set changes; the assignment inside the message updates
			// s_active.
			if (active != s_active)
				Console.WriteLine("[host] t=" + Time.time.ToString("F2") + " s camera showing: " + (s_active = active));
			// Counts enabled-to-disabled changes by comparing with the state kept from the
			// previous frame.
			if (s_shownStands && !Find("Stand_1").enabled)
				s_hidden++;
			s_shownStands = Find("Stand_1").enabled;
			if (t < s_shown)
				return;
			GameObject intro = GameObject.Find("IntroCamera/CameraTransition");
			// Reports come every 1 s while the intro camera object still exists, then every 20 s.
			s_shown = t + (intro ? 1f : 20f);
			Material[] screen = Find("Screen_1").materials, strip = Find("LightStrip_1").materials;
			string flashes = "", lights = "";
			foreach (string plane in new string[] { "Crowd_1", "Crowd_2" })
				foreach (Transform f in GameObject.Find(plane).transform)
					flashes += " " + f.renderer.material.color.a.ToString("F2");
			foreach (Transform s in GameObject.Find("Searchlights").transform)
				lights += " " + s.localEulerAngles.z.ToString("F1");
			LapTimerScript lap = GameObject.Find("LapTimer").GetComponent<LapTimerScript>();
			Console.WriteLine("[host] t=" + Time.time.ToString("F1") + " s track side: intro camera " + (intro ? "at " + intro.transform.position : "gone")
				+ "; offsets: billboard " + V(Find("Billboard").material.mainTextureOffset) + ", banner " + V(Find("RepeatBanner").material.mainTextureOffset)
				+ ", flags " + Last(Find("Flag_1").materials).name + " " + V(Last(Find("Flag_1").materials).mainTextureOffset)
				+ ", screens " + V(screen[0].mainTextureOffset) + " " + V(screen[1].mainTextureOffset)
				+ ", light strip " + Last(strip).name + " main " + V(Last(strip).GetTextureOffset("_MainTex")) + " lightmap " + V(Last(strip).GetTextureOffset("_LightMap"))
				+ "; big screen " + Find("BigScreen").material.mainTexture.name + "; flash alphas" + flashes + "; searchlights z" + lights
				+ "; stands hidden " + s_hidden + " times; lap timer " + lap.GetCurrentLapTime().ToString("F2") + " s, last lap " + lap.GetLastLapTime().ToString("F2") + " s");
		}

		/// <summary>
		/// The pairs run name then value, and public or non-public instance fields are both found.
		/// A misspelled name makes GetField return null, so SetValue throws; an odd count throws on
		/// the missing value. It returns the target so calls can nest.
		/// </summary>
		static T Set<T>(T target, params object[] fields)
		{
			for (int i = 0; i < fields.Length; i += 2)
				target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
			return target;
		}

		static GameObject Shown(string name, Vector3 position, params Material[] materials)
		{
			GameObject go = Track.Child(null, name, position);
			// The renderer takes the given array, which may be empty.
			go.AddComponent<MeshRenderer>().materials = materials;
			return go;
		}

		static Spline Path(GameObject parent, string name, params Vector3[] nodes)
		{
			// Unlike Track.Stadium, this spline is not marked closed. Its nodes are children in
			// the given order, in the parent's space.
			Spline spline = Track.Child(parent, name, Vector3.zero).AddComponent<Spline>();
			foreach (Vector3 p in nodes)
				Track.Child(spline.gameObject, "Node", p);
			return spline;
		}

		static Renderer Find(string name)
		{
			// Throws when no active object has that name or path, as GameObject.Find then returns
			// null.
			return GameObject.Find(name).renderer;
		}

		static Material Last(Material[] materials)
		{
			// Throws on an empty array.
			return materials[materials.Length - 1];
		}

		static string V(Vector2 v)
		{
			// Prints two decimals for each part, as "(x, y)".
			return "(" + v.x.ToString("F2") + ", " + v.y.ToString("F2") + ")";
		}
	}
}
