// J7-J11, J13: the example's car prefab on a ground box (layer 11), driven through its input with
// the stand-in host stepping frames; and the rules the jobs rest on.
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts with the vehicle resources registered and a 4000 by 4000 ground box on
	/// layer 11, whose top face is at y 0.
	/// </summary>
	public class VehicleTests : World
	{
		public VehicleTests()
		{
			Race.Vehicles.Register();
			Box("Ground", 11, new Vector3(0f, -0.5f, 0f), new Vector3(4000f, 1f, 4000f));
		}

		static GameObject Box(string name, int layer, Vector3 centre, Vector3 size)
		{
			GameObject go = new GameObject(name);
			go.layer = layer;
			go.transform.position = centre;
			// Only a collider is added, so the box is solid to physics but has no renderer.
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		/// The Formula Force prefab, set down just above the ground; change may add to the prefab first.
		static Vehicle Car(Vector3 position, float heading = 0f, Action<GameObject> change = null)
		{
			// change runs on the loaded prefab before it is instantiated, so whatever it adds is
			// copied onto the new car.
			GameObject prefab = (GameObject)Resources.Load(Race.Vehicles.FormulaForce, typeof(GameObject));
			if (change != null)
				change(prefab);
			GameObject car = (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.Euler(0f, heading, 0f));
			return car.GetComponent<Vehicle>();
		}

		static void Drive(Vehicle car, float accel, float brake, float steer, float seconds)
		{
			// The inputs stay set after the run, so later Host.Run or Step calls keep driving with
			// them; J8 relies on this after a reset.
			car.m_vehicle.m_Input.m_accel_Input = accel;
			car.m_vehicle.m_Input.m_brake_Input = brake;
			car.m_vehicle.m_Input.m_steering_Input = steer;
			Host.Run(seconds);
		}

		static float Speed(Vehicle car) { return car.rigidbody.velocity.magnitude; }
		static int Gear(Vehicle car) { return car.m_vehicle.m_gearbox.getCurrGear(); }

		static AudioSource Source(GameObject go)
		{
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = new AudioClip("clip", 1f);
			return source;
		}

		/// The older sound component on the prefab, as a car that has one carries it.
		static void AddOldSound(GameObject prefab)
		{
			// Adds the controller, a main looping source and a reverb filter to the prefab, and a
			// child named "Skid" whose source becomes skidSource. J9 finds that child by name.
			VehicleSoundController sound = prefab.AddComponent<VehicleSoundController>();
			Source(prefab);
			prefab.AddComponent<AudioReverbFilter>();
			GameObject skid = new GameObject("Skid");
			skid.transform.parent = prefab.transform;
			sound.skidSource = Source(skid);
		}

		[Fact]
		public void J7_SettlesAcceleratesShiftsUpBrakesAndTurns()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			// After a second of settling, all four wheels touch the ground and the car rests
			// between 0.65 and 0.75, below its 0.8 spawn height.
			Host.Run(1f);
			Assert.Equal(4, car.m_vehicle.m_VehicleState.m_wheelsOnGroundCtr);
			Assert.InRange(car.transform.position.y, 0.65f, 0.75f);
			Assert.True(Speed(car) < 0.1f);

			Drive(car, 1f, 0f, 0f, 1.5f);
			float engine = car.m_vehicle.m_engine.m_angVel;
			Assert.Equal(1, Gear(car));
			Drive(car, 1f, 0f, 0f, 0.5f);
			// Still in first gear, half a second more of throttle raises the engine's angular
			// velocity by over 50.
			Assert.True(car.m_vehicle.m_engine.m_angVel > engine + 50f);
			Drive(car, 1f, 0f, 0f, 3f);
			float speed = Speed(car);
			Assert.True(speed > 25f, "speed " + speed);
			Assert.True(Gear(car) >= 3);
			// At heading 0, z velocity above 99 % of the speed means the car has held a straight
			// line.
			Assert.True(car.rigidbody.velocity.z > 0.99f * speed);

			Drive(car, 0f, 1f, 0f, 1f);
			// One second of full brake sheds more than 12 m/s.
			Assert.True(Speed(car) < speed - 12f);

			Drive(car, 0.5f, 0f, 1f, 2f);
			float heading = car.transform.eulerAngles.y;
			Assert.InRange(heading, 200f, 340f); // positive steering turns left
			Assert.Equal(4, car.m_vehicle.m_VehicleState.m_wheelsOnGroundCtr);
		}

		[Fact]
		public void ReverseFromRestWhileBrakingAndForwardOnThrottle()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			Host.Run(1f);
			// Braking from rest selects gear 0, and the car moves backward along its forward axis
			// at more than 1 m/s.
			Drive(car, 0f, 1f, 0f, 1.5f);
			Assert.Equal(0, Gear(car));
			Assert.True(Vector3.Dot(car.rigidbody.velocity, car.transform.forward) < -1f);
			// A tenth of a second of throttle returns it to first gear.
			Drive(car, 1f, 0f, 0f, 0.1f);
			Assert.Equal(1, Gear(car));
		}

		[Fact]
		public void GearboxShiftsOneGearPastItsShiftPointsButNotInReverse()
		{
			Gearbox_Init_SDK init = new Gearbox_Init_SDK();
			// Index 0 is reverse. Engine speed is wheel speed × ratio × final drive, so 90 in
			// first gives 90 × 3 × 2 = 540.
			new float[] { -3f, 3f, 2f, 1.5f }.CopyTo(init.m_gearRatio, 0);
			init.m_finalDrive = 2f;
			init.m_numGears = 3;
			init.m_shiftUpAngVel = 600f;
			init.m_shiftDownAngVel = 300f;
			Gearbox gearbox = new Gearbox();
			gearbox.Init(init);
			Wheel wheel = new Wheel();
			// The wheel is what the gearbox reads its speed from.
			gearbox.m_rotatable = wheel;

			int[] Shift(float wheelAngVel)
			{
				wheel.m_angVel = wheelAngVel;
				int before = gearbox.getCurrGear();
				// The engine-side speed is read first, then process decides the shift; each call
				// moves at most one gear.
				gearbox.getAngVel();
				gearbox.process();
				return new int[] { before, gearbox.getCurrGear() };
			}
			Assert.Equal(new int[] { 1, 1 }, Shift(90f));  // 540 in first
			Assert.Equal(new int[] { 1, 2 }, Shift(110f)); // 660: up
			// In second gear, 160 × 2 × 2 = 640, which is over 600.
			Assert.Equal(new int[] { 2, 3 }, Shift(160f)); // 640: up
			Assert.Equal(new int[] { 3, 3 }, Shift(300f)); // top gear
			Assert.Equal(new int[] { 3, 2 }, Shift(90f));  // 270: down
			Assert.Equal(new int[] { 2, 1 }, Shift(60f));  // 240: down
			// At 0 it stays in first: there is no downshift below first.
			Assert.Equal(new int[] { 1, 1 }, Shift(0f));
			gearbox.setGear(0);
			// -500 × -3 × 2 = 3000 is far above 600, yet reverse never shifts.
			Assert.Equal(new int[] { 0, 0 }, Shift(-500f));
		}

		[Fact]
		public void TractionControlCutsDriveTorqueBetweenItsSlipLimits()
		{
			// The cut grows linearly from none at slip 2 to the full 0.8 at slip 4: slip 3 cuts 40
			// % to 60, slip 5 cuts 80 % to 20, and slip 1 leaves the 100.
			VehicleSDK sdk = Car(new Vector3(0f, 0.8f, 0f)).m_vehicle; // level 0.8, slip 2 to 4
			float[] slips = { 1f, 3f, 5f, 1f };
			for (int i = 0; i < 4; i++)
			{
				sdk.m_Wheel[i].m_planarSlip = slips[i];
				sdk.m_Wheel[i].setDriveTorque(100f);
			}
			sdk.calcDrivetrainHelpers();
			Assert.Equal(100f, sdk.m_Wheel[0].getDriveTorque(), 3);
			Assert.Equal(60f, sdk.m_Wheel[1].getDriveTorque(), 3);
			Assert.Equal(20f, sdk.m_Wheel[2].getDriveTorque(), 3);
		}

		[Fact]
		public void J8_ResetPutsTheCarBackOnceWithNoVelocity()
		{
			Vector3 spawn = new Vector3(0f, 0.8f, 0f);
			Vehicle car = Car(spawn);
			// Three seconds of throttle carry the car past z 10 before the reset.
			Drive(car, 1f, 0f, 0f, 3f);
			Assert.True(car.transform.position.z > 10f);

			// The reset flag is applied on the next frame.
			car.m_vehicle.m_Input.m_Reset = true;
			Host.Step(0.02f);
			Assert.Equal(spawn, car.transform.position);
			Assert.Equal(1f, car.transform.rotation.w, 5); // the spawn rotation, not a zero quaternion
			Assert.Equal(Vector3.zero, car.rigidbody.velocity);
			Assert.Equal(Vector3.zero, car.rigidbody.angularVelocity);

			Host.Run(1f);
			// Throttle is still set from the last Drive, so after the reset the car moves off
			// again.
			Assert.True(car.transform.position.z > spawn.z + 1f); // not pinned: throttle moves it again

			// SetReset changes the place and heading that later resets use.
			car.SetReset(Quaternion.Euler(0f, 90f, 0f), new Vector3(5f, 0.8f, 5f));
			car.m_vehicle.m_Input.m_Reset = true;
			Host.Step(0.02f);
			Assert.Equal(new Vector3(5f, 0.8f, 5f), car.transform.position);
			Assert.Equal(90f, car.transform.eulerAngles.y, 2);
		}

		[Fact]
		public void J8_AnUpturnedCarTouchingTheGroundIsReset()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			// The barrier is 3 wide at z 20, in the car's straight path along +z.
			Box("Barrier", 0, new Vector3(0f, 0.5f, 20f), new Vector3(3f, 1f, 1f)); // the car brushes it, which arms the auto reset
			Drive(car, 1f, 0f, 0f, 4f);
			Assert.True(car.transform.position.z > 30f);

			// Stops the car and rolls it 180° with its roof sunk into the ground, far from the
			// spawn.
			car.m_vehicle.m_Input.m_accel_Input = 0f;
			car.rigidbody.velocity = car.rigidbody.angularVelocity = Vector3.zero;
			car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
			car.transform.position = new Vector3(0f, 0.4f, 50f); // roof in the ground
			// 0.04 s is two frames, enough for a collision enter followed by a stay.
			Host.Run(0.04f); // collision enter, then stay
			// It returns to the spawn given to Car, not to where it flipped.
			Assert.Equal(new Vector3(0f, 0.8f, 0f), car.transform.position);
			Assert.True(car.transform.up.y > 0.99f);
		}

		[Fact]
		public void J9_ASlidingWheelLaysSkidMarksAndSmokeAndTellsTheSound()
		{
			// Along +x: the skid test reads the world x speed; brakes stronger than the tyres hold.
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f), 90f, prefab =>
			{
				AddOldSound(prefab);
				for (int i = 0; i < 4; i++)
					prefab.GetComponent<VehicleInit>().m_maxBrakeTorque[i] = 3000f;
			});
			// The child made by AddOldSound.
			AudioSource skid = car.transform.FindChild("Skid").GetComponent<AudioSource>();
			Skidmarks marks = UnityEngine.Object.FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
			ParticleEmitter smoke = marks.GetComponentInChildren<ParticleEmitter>();
			// Five seconds of straight throttle lay no marks; the skid source is already playing,
			// at 0 volume.
			Drive(car, 1f, 0f, 0f, 5f);
			Assert.Equal(0, marks.m_count);
			Assert.True(skid.isPlaying);
			Assert.Equal(0f, skid.volume);

			Drive(car, 0f, 1f, 0f, 0.2f); // locked wheels
			// 0.2 s is ten frames of locked wheels, and at least eight marks and eight puffs of
			// smoke are required.
			Assert.True(marks.m_count >= 8, "marks " + marks.m_count);
			Assert.True(smoke.m_emitted >= 8, "smoke " + smoke.m_emitted);
			Assert.InRange(skid.volume, 0.1f, 1f);
			Skidmarks.Mark mark = marks.GetMark(marks.m_count - 1);
			// Marks are laid 0.02 above the ground's top face at y 0.
			Assert.Equal(0.02f, mark.pos.y, 3);
			Assert.InRange(mark.lastIndex, 0, marks.m_count - 2); // continues its wheel's mark

			// After two more seconds of braking, no new mark appears over 0.2 s and the skid
			// volume falls back to 0.
			Drive(car, 0f, 1f, 0f, 2f);
			int count = marks.m_count;
			Host.Run(0.2f);
			Assert.Equal(count, marks.m_count);
			Assert.Equal(0f, skid.volume);

			// A later skid starts with one puff a wheel, not a trail from where the last one ended.
			Drive(car, 1f, 0f, 0f, 5f);
			int emitted = smoke.m_emitted;
			car.m_vehicle.m_Input.m_accel_Input = 0f;
			car.m_vehicle.m_Input.m_brake_Input = 1f;
			// Steps until the first new mark, keeping the emitted count from before that step;
			// that single step may add only one to four puffs, at most one per wheel.
			for (int i = 0; i < 100 && marks.m_count == count; i++)
			{
				emitted = smoke.m_emitted;
				Host.Step(0.02f);
			}
			Assert.InRange(smoke.m_emitted - emitted, 1, 4);
		}

		[Fact]
		public void J10_UnderATunnelRoofTheSoundBloomAndSunlightsGoIndoors()
		{
			// The camera, bloom, settings and both sunlight objects are built by hand, and the
			// sunlights are found by their names.
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			SmoothFollow follow = cam.AddComponent<SmoothFollow>();
			FastBloom bloom = cam.AddComponent<FastBloom>();
			BloomSettings settings = new GameObject("BloomSettings").AddComponent<BloomSettings>();
			GameObject sun = new GameObject("_Sunlight"), sun2 = new GameObject("_Sunlight2");
			// Tunnel roof on layer 10, spanning z 40 to 80 at a height of 4.5 to 5.5.
			Box("Tunnel", 10, new Vector3(0f, 5f, 60f), new Vector3(10f, 1f, 40f));
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f), 0f, AddOldSound);
			follow.target = car.transform;
			Messenger.Broadcast("EnableVehicleAudio", MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger.Broadcast("StartEngineAudio", MessengerMode.DONT_REQUIRE_LISTENER);
			Host.Run(3f);
			// After three seconds parked outside, bloom and sunlights are in their outdoor state.
			Assert.Equal(settings.OutdoorIntensity, bloom.intensity);
			Assert.True(sun.activeSelf);
			Assert.False(sun2.activeSelf);
			// The four reverb filters under this MasterAudio group must follow the tunnel too,
			// along with the car's own filter.
			AudioReverbFilter[] loops = GameObject.Find("MasterAudio/07_MUSTGT_5500RPM_HVY_STDY").GetComponentsInChildren<AudioReverbFilter>();
			AudioReverbFilter own = car.GetComponent<AudioReverbFilter>();

			Drive(car, 1f, 0f, 0f, 4f);
			// Four seconds of throttle leave the car under the roof, between z 42 and 78.
			Assert.InRange(car.transform.position.z, 42f, 78f);
			Assert.Equal(settings.IndoorThreshold, bloom.threshhold);
			Assert.Equal(settings.IndoorIntensity, bloom.intensity);
			Assert.False(sun.activeSelf);
			Assert.True(sun2.activeSelf);
			Assert.Equal(AudioReverbPreset.Parking, own.reverbPreset);
			Assert.Equal(4, loops.Length);
			Assert.All(loops, r => Assert.Equal(AudioReverbPreset.Parking, r.reverbPreset));
			Assert.True(Vector3.Distance(cam.transform.position, car.transform.position) < 15f);

			Host.Run(1.5f);
			// Past z 85 the car is clear of the roof's end at 80, and everything is back outdoors.
			Assert.True(car.transform.position.z > 85f);
			Assert.Equal(settings.OutdoorIntensity, bloom.intensity);
			Assert.True(sun.activeSelf);
			Assert.Equal(AudioReverbPreset.Off, own.reverbPreset);
			Assert.All(loops, r => Assert.Equal(AudioReverbPreset.Off, r.reverbPreset));

			// An AI car under the roof, which the camera does not follow, leaves the sunlights alone.
			Car(new Vector3(0f, 0.8f, 60f), 0f, prefab => prefab.GetComponent<Vehicle>().m_AI = true);
			// 25 frames is half a second with the AI car under the roof.
			for (int i = 0; i < 25; i++)
			{
				Host.Step(0.02f);
				Assert.True(sun.activeSelf);
			}
		}

		static AudioSource Playing(string group)
		{
			// Returns the first source in the group that is playing, or null if none is.
			foreach (AudioSource source in GameObject.Find("MasterAudio/" + group).GetComponentsInChildren<AudioSource>())
			{
				if (source.isPlaying)
					return source;
			}
			return null;
		}

		[Fact]
		public void J11_EngineSoundStartsRevsSkidsAndCrashes()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			VehicleNewSoundController sound = car.GetComponent<VehicleNewSoundController>();
			Host.Run(1f);
			Messenger.Broadcast("EnableVehicleAudio", MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger.Broadcast("StartEngineAudio", MessengerMode.DONT_REQUIRE_LISTENER);
			Host.Step(0.02f);
			// Right after the audio is started, only the start clip plays.
			Assert.NotNull(Playing("07_MUSTGT_START_3"));
			Assert.Null(Playing("07_MUSTGT_4500RPM_HVY_STDY"));

			Host.Run(2.6f); // the start clip: 1 s delay and 1.5 s
			Assert.Null(Playing("07_MUSTGT_START_3"));
			AudioSource loop = Playing("07_MUSTGT_4500RPM_HVY_STDY");
			AudioSource skid = Playing("Car_skid1");
			// The loop starts silent once the start clip has finished.
			Assert.Equal(0f, loop.volume);

			Host.Run(5.5f); // running: idle in first gear, no throttle
			// 100 / 650 is about 0.154, so the idle pitch is about 0.85 + 0.3 × 0.154 ≈ 0.896;
			// with no throttle, volume is 0.75 of the pitch.
			float idle = Mathf.Lerp(0.85f, 1.15f, 100f / 650f);
			Assert.Equal(idle, loop.pitch, 3);
			Assert.Equal(idle * 0.75f, loop.volume, 3);

			Drive(car, 1f, 0f, 0f, 2f);
			Assert.Equal(1, Gear(car));
			Assert.True(loop.pitch > idle + 0.1f);
			// At full throttle, volume is the pitch capped at 1.
			Assert.Equal(Math.Min(loop.pitch, 1f), loop.volume); // full throttle

			// Skid sets the skid source's volume directly and clears it when told the skid has
			// ended.
			sound.Skid(true, 0.6f);
			Assert.Equal(0.6f, skid.volume);
			sound.Skid(false, 0f);
			Assert.Equal(0f, skid.volume);

			sound.Tunnel(true, 0.1f);
			Assert.Equal(AudioReverbPreset.Parking, loop.GetComponent<AudioReverbFilter>().reverbPreset);

			// A wall 5 m ahead along the car's heading, which the car is still driving toward on
			// full throttle.
			Box("Wall", 0, car.transform.position + car.transform.forward * 5f, new Vector3(6f, 2f, 1f));
			Host.Run(0.3f);
			Assert.NotNull(Playing("impact_small"));
			Assert.NotNull(Playing("impact_large")); // at over 8.75 m/s
		}

		[Fact]
		public void EnginePitchFollowsEngineSpeedThroughEachGearsRange()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			Messenger.Broadcast("EnableVehicleAudio", MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger.Broadcast("StartEngineAudio", MessengerMode.DONT_REQUIRE_LISTENER);
			// Eight seconds lets the start clip finish so the loop is playing.
			Host.Run(8f);
			AudioSource loop = Playing("07_MUSTGT_4500RPM_HVY_STDY");
			// With the car disabled and its body frozen, the engine speed and throttle set next
			// stay fixed while only the gear changes.
			car.enabled = false; // the engine state holds still
			car.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			car.m_vehicle.m_engine.m_angVel = 325f; // half the shift-up speed
			car.m_vehicle.m_engine.m_throttle = 1f;
			// (gear, lowest pitch, highest pitch); top gear reads 20 % higher.
			float[,] ranges = { { 1, 0.85f, 1.15f }, { 2, 0.45f, 1.35f }, { 3, 0.65f, 1.35f }, { 5, 0.85f, 1.35f }, { 0, 0.7f, 0.99f } };
			for (int i = 0; i < ranges.GetLength(0); i++)
			{
				int gear = (int)ranges[i, 0];
				car.m_vehicle.m_gearbox.setGear(gear);
				// Half a second per gear lets the pitch settle before it is read.
				Host.Run(0.5f);
				// 325 of 650 gives 0.5 across each gear's range, so gear 2 reads 0.45 + 0.9 × 0.5
				// = 0.9; top gear uses 0.6, giving 0.85 + 0.5 × 0.6 = 1.15, and its volume is
				// capped at 1.
				float factor = gear == 5 ? 0.6f : 0.5f;
				Assert.Equal(Mathf.Lerp(ranges[i, 1], ranges[i, 2], factor), loop.pitch, 3);
				Assert.Equal(Math.Min(loop.pitch, 1f), loop.volume, 3);
			}
		}

		[Fact]
		public void OldSoundControllerStartsWhenAllowedAfterStartup()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f), 0f, prefab =>
			{
				AddOldSound(prefab);
				// Set on the prefab, so the car starts with its sound held off.
				prefab.GetComponent<VehicleSoundController>().disableSoundForGarage = true;
			});
			VehicleSoundController sound = car.GetComponent<VehicleSoundController>();
			Host.Run(0.5f);
			Assert.False(car.audio.isPlaying);
			sound.disableSoundForGarage = false; // as RaceControlLogic does once the car is made
			Host.Step(0.02f);
			Assert.True(car.audio.isPlaying);
			Assert.True(car.audio.loop);
			sound.Tunnel(true, 0.1f);
			Assert.Equal(AudioReverbPreset.Parking, car.GetComponent<AudioReverbFilter>().reverbPreset);
			// Startup(false) marks the car as AI, so the next Tunnel call leaves the reverb as it
			// was.
			sound.Startup(false);
			sound.Tunnel(false, 0.1f);
			Assert.Equal(AudioReverbPreset.Parking, car.GetComponent<AudioReverbFilter>().reverbPreset); // AI cars get no reverb
		}

		static int DragListeners()
		{
			Delegate listeners;
			// Counts the delegates registered for "dragForce" in the messenger's table, or 0 if
			// the key is absent.
			return MessengerInternal.eventTable.TryGetValue("dragForce", out listeners) ? listeners.GetInvocationList().Length : 0;
		}

		[Fact]
		public void DragForceMessagePushesThePlayersCarUntilItIsGone()
		{
			int before = DragListeners();
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			Host.Run(1f);
			Messenger<float>.Broadcast("dragForce", 20f);
			Host.Run(1f);
			Assert.True(Vector3.Dot(car.rigidbody.velocity, car.transform.forward) > 0.5f);
			// The car added exactly one listener.
			Assert.Equal(before + 1, DragListeners());
			UnityEngine.Object.Destroy(car.gameObject);
			Host.Step(0.02f);
			// One frame after the car is destroyed, its listener is gone and the count is back to
			// where it started.
			Assert.Equal(before, DragListeners());
		}

		[Fact]
		public void J13_BlobShadowFollowsItsCar()
		{
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			Drive(car, 1f, 0f, 1f, 3f);
			Transform shadow = car.transform.FindChild("BlobShadow");
			// The shadow is held at a fixed offset straight above the car's position.
			Assert.True(Vector3.Distance(car.transform.position + Vector3.up * 8.246965f, shadow.position) < 1E-04f);
			Assert.True(Vector3.Dot(shadow.forward, -Vector3.up) > 0.9999f);
			Vector3 flat = car.transform.forward;
			flat.y = 0f;
			// The shadow looks straight down, with its up axis along the car's heading flattened
			// onto the ground.
			Assert.True(Vector3.Dot(shadow.up, flat.normalized) > 0.9999f);
		}

		[Fact]
		public void ATriggerVolumeTellsOfTheCarEnteringAndLeaving()
		{
			// A trigger volume from z 25 to 35, carrying ResetOnTrack.
			Box("ResetVolume", 0, new Vector3(0f, 1f, 30f), new Vector3(6f, 2f, 10f)).GetComponent<BoxCollider>().isTrigger = true;
			GameObject.Find("ResetVolume").AddComponent<ResetOnTrack>();
			Vehicle car = Car(new Vector3(0f, 0.8f, 0f));
			GameObject entered = null, left = null;
			// Entering is reported with RESET_VEHICLE_ON_TRACK and leaving with
			// SECTOR_1_LAP_MESSAGE, each passing the car's object.
			Callback<GameObject> onEnter = go => entered = go, onExit = go => left = go;
			Messenger<GameObject>.AddListener(Config.RESET_VEHICLE_ON_TRACK, onEnter);
			Messenger<GameObject>.AddListener(Config.SECTOR_1_LAP_MESSAGE, onExit);
			try
			{
				// After 2.8 s the car is inside the volume but not yet out of it.
				Drive(car, 1f, 0f, 0f, 2.8f);
				Assert.Same(car.gameObject, entered);
				Assert.Null(left);
				Host.Run(1f);
				Assert.Same(car.gameObject, left);
			}
			finally
			{
				// Removed in finally, so a failed assertion does not leave these listeners
				// registered.
				Messenger<GameObject>.RemoveListener(Config.RESET_VEHICLE_ON_TRACK, onEnter);
				Messenger<GameObject>.RemoveListener(Config.SECTOR_1_LAP_MESSAGE, onExit);
			}
		}
	}
}
