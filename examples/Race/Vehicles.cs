// The engine's part for the cars: the vehicle prefabs the race configuration names, registered in
// Resources and built in code with their tuning values (what the prefabs' inspectors held), the
// skid marks prefab they share, and the Master Audio sound groups their sound controllers play.
using System.Reflection;
using UnityEngine;

namespace Race
{
	public static class Vehicles
	{
		/// OverallGameController.vehicleSelected's default: the Formula Force car.
		public const string FormulaForce = "FF_Vehicle_Basic_Silicon";
		/// The race configuration's VehiclePrefab_SuperMini, _Muscle and _SuperCar.
		public const string SuperMini = "SM_Vehicle_Basic";
		public const string MuscleCar = "MC_Vehicle_Basic";
		public const string SuperCar = "SC_Vehicle_Basic";

		public static void Register()
		{
			Skidmarks skidmarks = Host.RegisterPrefab("Skidmarks", BuildSkidmarks).GetComponent<Skidmarks>();
			// Per class: the engine's peak torque (N m) and the final drive.
			Register(SuperMini, skidmarks, 220f, 5.5f);
			Register(MuscleCar, skidmarks, 330f, 3.4f);
			Register(SuperCar, skidmarks, 380f, 3.3f);
			Register(FormulaForce, skidmarks, 400f, 3.5f);

			// VehicleNewSoundController's sounds: the rev and skid loops and the one-shots.
			foreach (string loop in new string[] { "07_MUSTGT_4500RPM_HVY_STDY", "07_MUSTGT_5500RPM_HVY_STDY", "Car_skid1" })
				MasterAudio.SetGroup(loop, "VEH", MasterAudio.k_defaultClipLength, true);
			MasterAudio.SetGroup("07_MUSTGT_START_3", "VEH", 1.5f, false);
			MasterAudio.SetGroup("07_MUSTGT_REV_7_MULTI", "VEH", 2.5f, false);
			MasterAudio.SetGroup("impact_large", "CRASH", 1f, false);
			MasterAudio.SetGroup("impact_small", "CRASH", 0.5f, false);
		}

		static void Register(string name, Skidmarks skidmarks, float maxTorque, float finalDrive)
		{
			Host.RegisterPrefab(name, root => BuildCar(root, skidmarks, maxTorque, finalDrive));
		}

		static void BuildSkidmarks(GameObject root)
		{
			root.AddComponent<Skidmarks>();
			ParticleEmitter smoke = Track.Child(root, "SkidSmoke", Vector3.zero).AddComponent<ParticleEmitter>();
			smoke.minEmission = 20f;
			smoke.maxEmission = 30f;
			smoke.minEnergy = 1f;
			smoke.maxEnergy = 2f;
			smoke.minSize = 0.5f;
			smoke.maxSize = 1f;
			smoke.worldVelocity = new Vector3(0f, 0.5f, 0f);
		}

		/// Wheels 0 and 1 at the front (left, right), 2 and 3 at the rear; rear-wheel drive.
		static void BuildCar(GameObject root, Skidmarks skidmarks, float maxTorque, float finalDrive)
		{
			root.AddComponent<Rigidbody>().mass = 1000f;
			BoxCollider box = root.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0.25f, 0f);
			box.size = new Vector3(1.5f, 0.6f, 4f);

			VehicleInit init = root.AddComponent<VehicleInit>();
			init.m_numWheels = 4;
			init.m_wheelInit = new Wheel_Init_SDK[4];
			init.m_suspensionInit = new Suspension_Init_SDK[4];
			for (int i = 0; i < 4; i++)
			{
				init.m_suspensionPos[i] = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0f, i < 2 ? 1.3f : -1.3f);
				init.m_wheelSteerRatio[i] = i < 2 ? 1f : 0f;
				// Under what the tyres hold (about 1.2 x 2500 N x 0.34 m a wheel, less at the rear
				// when braking), so a full brake does not lock the wheels and spin the car.
				init.m_maxBrakeTorque[i] = i < 2 ? 1000f : 500f;

				Wheel_Init_SDK wheel = new Wheel_Init_SDK();
				wheel.m_radius = 0.34f;
				wheel.m_mass = 20f;
				wheel.m_momentInertia = 1.2f;
				wheel.m_springConst = 200000f;
				wheel.m_damping = 2500f;
				wheel.m_maxSpringForce = 30000f;
				wheel.m_maxGripSpringForce = 6000f;
				wheel.m_frictionCoef = 1.2f;
				init.m_wheelInit[i] = wheel;

				Suspension_Init_SDK suspension = new Suspension_Init_SDK();
				suspension.m_springConst = 30000f;
				suspension.m_springRate = 1f;
				suspension.m_compressionDamping = 2500f;
				suspension.m_reboundDamping = 3000f;
				suspension.m_sprungMass = 40f;
				suspension.m_minLength = 0.1f;
				suspension.m_maxLength = 0.45f;
				suspension.m_currLength = 0.35f;
				suspension.m_maxForce = 30000f;
				init.m_suspensionInit[i] = suspension;
			}

			init.m_gearboxInit = new Gearbox_Init_SDK();
			// Gear 0 is reverse; 1 to 5 forward.
			float[] ratios = { -3f, 3f, 2f, 1.5f, 1.2f, 1f };
			ratios.CopyTo(init.m_gearboxInit.m_gearRatio, 0);
			init.m_gearboxInit.m_numGears = 5;
			init.m_gearboxInit.m_finalDrive = finalDrive;
			init.m_gearboxInit.m_shiftUpAngVel = 650f;
			init.m_gearboxInit.m_shiftDownAngVel = 300f;
			init.m_gearboxInit.m_rType = 1;
			init.m_gearboxInit.m_rotatableIndex = 0;

			init.m_engineInit = new Engine_Init_SDK();
			init.m_engineInit.m_maxTorque = maxTorque;
			init.m_engineInit.m_tickover = 100f;
			init.m_engineInit.m_momentInertia = 0.15f;
			init.m_engineInit.m_engBraking = 0.05f;
			// (engine angular velocity in rad/s, share of the peak torque); none past the last.
			float[,] curve = { { 100f, 0.6f }, { 300f, 0.9f }, { 500f, 1f }, { 800f, 0.8f } };
			init.m_engineInit.m_torqueCurvePoint = new AngVelTorque_SDK[curve.GetLength(0)];
			for (int i = 0; i < curve.GetLength(0); i++)
			{
				init.m_engineInit.m_torqueCurvePoint[i] = new AngVelTorque_SDK();
				init.m_engineInit.m_torqueCurvePoint[i].m_angVel = curve[i, 0];
				init.m_engineInit.m_torqueCurvePoint[i].m_torque = curve[i, 1];
			}

			Differential_Init_SDK rear = new Differential_Init_SDK();
			rear.m_numRotatables = 2;
			rear.m_rotatableInit = new RotatableDiff_Init_SDK[2];
			for (int i = 0; i < 2; i++)
			{
				rear.m_rotatableInit[i] = new RotatableDiff_Init_SDK();
				rear.m_rotatableInit[i].m_index = 2 + i;
				rear.m_rotatableInit[i].m_torqueRadius = 1f;
				rear.m_rotatableInit[i].m_rType = 2;
			}
			init.m_numDiffs = 1;
			init.m_differentialInit = new Main_Diff_Init_SDK();
			init.m_differentialInit.m_diffs = new Differential_Init_SDK[] { rear };

			init.m_tractionInit = new Traction_Control_Init_SDK();

			init.m_steeringInit = new Steering_Init_SDK();
			init.m_steeringInit.m_maxSteerAngle = 0.6f;
			init.m_steeringInit.m_steerRate = 3f;
			init.m_steeringInit.m_steerReductionHalfSpeed = 30f;
			init.m_steeringInit.m_alignForwardsPC = 0.1f;
			init.m_steeringInit.m_angVelSteeringScalar = 0.5f;
			init.m_steeringInit.m_angVelSteerEffectScalar = 0.05f;
			init.m_steeringInit.m_yawAssist = 0.3f;
			init.m_steeringInit.m_yawScale = 0.5f;

			init.m_flightControl = new FlightControl_Init_SDK();
			init.m_flightControl.m_rollDamping = -1f;
			init.m_flightControl.m_pitchDamping = -1f;
			init.m_flightControl.m_yawDamping = -0.5f;

			init.m_brakeBoost = 5f;
			init.m_yawTorqueScalar = 1f;
			init.m_centreOfMassOffset = new Vector3(0f, -0.35f, 0f);

			Vehicle vehicle = root.AddComponent<Vehicle>();
			vehicle.m_VehicleInit = init;
			vehicle.m_EnableSkidMarks = true;
			// A private field the inspector sets.
			typeof(Vehicle).GetField("m_skidmarks", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vehicle, skidmarks);
			root.AddComponent<VehicleNewSoundController>();

			Track.Child(root, "Body", new Vector3(0f, 0.25f, 0f)).AddComponent<MeshRenderer>();
			GameObject breaklight = Track.Child(root, "Breaklight", new Vector3(0f, 0.4f, -2f));
			breaklight.AddComponent<MeshRenderer>();
			root.AddComponent<BreaklightObject>().breaklightObject = breaklight;
			string[] wheels = { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" };
			vehicle.m_WheelTransforms = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				vehicle.m_WheelTransforms[i] = Track.Child(root, wheels[i], init.m_suspensionPos[i] - new Vector3(0f, 0.35f, 0f)).transform;
				vehicle.m_WheelTransforms[i].gameObject.AddComponent<MeshRenderer>();
			}
			Track.Child(root, "BlobShadow", Vector3.zero).AddComponent<BlobShadowController>();
		}
	}
}
