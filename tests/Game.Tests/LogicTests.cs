// LogicInputOutput: the AI's throttle and brake against the target speed, the player's controls
// with and without the brake assist, and the switch between them.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LogicTests : World
	{
		/// <summary>
		/// m_line is kept so tests can rewrite the line's speed after the car is already running.
		/// </summary>
		readonly ValtaToSplineData m_line;
		readonly LogicInputOutput m_logic;
		readonly Vehicle m_car;

		/// A Super Mini and its logic on a straight racing line whose speed is 20 m/s.
		public LogicTests()
		{
			Race.Scenes.Register();
			// The ground box spans z from -500 to 2500 with its top face at y = 0. This lies under
			// the whole line, which runs one point per metre from z = -50 to 1999.
			GameObject ground = new GameObject("Ground");
			ground.layer = 11;
			BoxCollider box = ground.AddComponent<BoxCollider>();
			box.size = new Vector3(100f, 1f, 3000f);
			box.center = new Vector3(0f, -0.5f, 1000f);
			GameObject line = new GameObject("Line");
			line.tag = "RacingSplineValtaTo";
			m_line = line.AddComponent<ValtaToSplineData>();
			for (int z = -50; z < 2000; z++)
			{
				m_line.m_racingLinePoints.Add(new Vector3(0f, 0f, z));
				m_line.m_racingLineOrientation.Add(Quaternion.identity);
				// Each point's Vector3 holds 0 in x and the line speed in y and z. SetLineSpeed
				// rewrites only the speed parts.
				m_line.m_racingLineCurvatureSpeedSmoothSpeed.Add(new Vector3(0f, 20f, 20f));
				m_line.m_racingLineWidth.Add(new Vector2(8f, 8f));
			}
			// The car is dropped 0.8 m above the line's start and faces +z, the direction the line
			// runs.
			m_car = ((GameObject)Object.Instantiate(Resources.Load(Race.Vehicles.SuperMini, typeof(GameObject)), new Vector3(0f, 0.8f, 0f), Quaternion.identity)).GetComponent<Vehicle>();
			m_logic = ((GameObject)Object.Instantiate(Resources.Load("GameVehicleLogic", typeof(GameObject)))).GetComponent<LogicInputOutput>();
			// The logic object is linked to the car before the first step, so that step runs with
			// the links in place.
			m_logic.VehicleObject = m_car.gameObject;
			m_logic.ConfigureLinks();
			Host.Step(0.02f);
			// The start message is sent only after one step, once the scene's objects have run a
			// frame.
			Messenger<float>.Broadcast(Config.START_RACE_MESSAGE, 1f);
		}

		float Speed { get { return m_car.m_vehicle.m_ChassisState.m_speed; } }
		Vehicle_Input_SDK Pedals { get { return m_car.m_vehicle.m_Input; } }

		void SetLineSpeed(float speed)
		{
			// Every point is rewritten, so the AI sees the new target speed wherever the car is on
			// the line.
			for (int i = 0; i < m_line.m_racingLineCurvatureSpeedSmoothSpeed.Count; i++)
				m_line.m_racingLineCurvatureSpeedSmoothSpeed[i] = new Vector3(0f, speed, speed);
		}

		[Fact]
		public void AiHoldsTheTargetSpeedAndHandsBackToThePlayer()
		{
			m_logic.m_AI = true;
			Host.Run(1f);
			// One second in, the car is still well below 20 m/s, so the AI is expected to be on
			// full throttle with no brake.
			Assert.Equal(1f, Pedals.m_accel_Input);
			Assert.Equal(0f, Pedals.m_brake_Input);
			Host.Run(9f);
			Assert.InRange(Speed, 18f, 22f);

			// The target drops to 10 while the car runs near 20. Within 0.1 s the AI is expected
			// to switch to full brake and no throttle.
			SetLineSpeed(10f);
			Host.Run(0.1f);
			Assert.Equal(0f, Pedals.m_accel_Input);
			Assert.Equal(1f, Pedals.m_brake_Input);
			Host.Run(8f);
			Assert.InRange(Speed, 8f, 12f);

			// Handed to the player, whose foot is off the pedals.
			m_logic.m_AI = false;
			Host.Step(0.02f);
			Assert.Equal(0f, Pedals.m_accel_Input);
			Assert.Equal(0f, Pedals.m_brake_Input);
		}

		[Fact]
		public void BrakeAssistHoldsThePlayerToTheLineSpeed()
		{
			// The assist only acts with the AI off, and m_autobrakeValue 1 allows the full brake
			// value of 1.
			m_logic.m_AI = false;
			m_logic.m_UseAutoBrake = true;
			m_logic.m_autobrakeValue = 1f;
			// Full throttle is held for the whole test, so any braking comes from the assist
			// alone.
			Host.SetAxis("Vertical", 1f);
			Host.Run(12f);
			Assert.InRange(Speed, 18f, 22f);
			List<float> brakes = new List<float>();
			// One sample per 0.02 s step, for 2 s in all. The test only needs the brake to reach 1
			// at least once while the throttle stays at 1.
			for (int i = 0; i < 100; i++)
			{
				Host.Step(0.02f);
				brakes.Add(Pedals.m_brake_Input);
			}
			Assert.Contains(1f, brakes);
			Assert.Equal(1f, Pedals.m_accel_Input);

			// With the assist off and full throttle, the car passes the line's 20 m/s. It is
			// expected above 26 after 8 s, with no brake applied.
			m_logic.m_UseAutoBrake = false;
			Host.Run(8f);
			Assert.True(Speed > 26f);
			Assert.Equal(0f, Pedals.m_brake_Input);
		}
	}
}
