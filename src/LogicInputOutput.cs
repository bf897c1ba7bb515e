using UnityEngine;

/// <summary>
/// Links a car's logic object to its vehicle and hands the driver's decisions to it every frame:
/// the AI's (AIDriverObject) while m_AI is set, else the player's (PlayerObject).
/// </summary>
public class LogicInputOutput : MonoBehaviour
{
	public GameObject VehicleObject;
	public bool m_AI;
	public bool m_isPlayer;
	public bool m_UseAutoBrake;
	public float m_autobrakeValue = 1f;

	private Vehicle_Input m_playerInput;
	private AI_Input m_AIInput;
	private AI_RaceScript m_raceScript;
	private AI_GetNearestSplinePoint m_aiSpline;
	private Vehicle m_Vehicle;
	private Pid m_speedPid;

	/// <summary>
	/// Called once VehicleObject and the flags are set.
	/// </summary>
	public void ConfigureLinks()
	{
		m_playerInput = transform.FindChild("PlayerObject").GetComponent<Vehicle_Input>();
		Transform aiDriver = transform.FindChild("AIDriverObject");
		m_AIInput = aiDriver.GetComponent<AI_Input>();
		m_raceScript = aiDriver.GetComponent<AI_RaceScript>();
		m_aiSpline = GetComponent<AI_GetNearestSplinePoint>();
		m_Vehicle = VehicleObject.GetComponent<Vehicle>();
		m_speedPid = new Pid();
		m_speedPid.Init();
	}

	void Update()
	{
		if (!m_Vehicle)
			return;

		Vehicle_Input_SDK input = m_Vehicle.m_vehicle.m_Input;
		float speed = m_Vehicle.m_vehicle.m_ChassisState.m_speed;
		if (m_AI)
		{
			// The race script's speed overrides the racing line's when it gives one (0 or more).
			float targetSpeed = m_raceScript.GetOverrideAccel();
			if (targetSpeed < 0f)
				targetSpeed = m_aiSpline.GetCustomSpeed();

			m_speedPid.Record(targetSpeed - speed, Time.deltaTime);
			float output = m_speedPid.GetOutput();
			m_AIInput.SetAccel(Mathf.Clamp01(output));
			m_AIInput.SetBrake(Mathf.Clamp01(-output));

			input.m_steering_Input = Mathf.Clamp(m_AIInput.GetSteering(), -1f, 1f);
			input.m_accel_Input = m_AIInput.GetAccel();
			input.m_brake_Input = m_AIInput.GetBrake();
		}
		else
		{
			// Auto brake goes through the AI's brake, which the brake lights also read.
			float autoBrake = 0f;
			if (m_UseAutoBrake && speed > m_aiSpline.GetCustomSpeed() * m_autobrakeValue)
				autoBrake = 1f;
			m_AIInput.SetBrake(autoBrake);

			input.m_steering_Input = m_playerInput.m_steering_Input;
			input.m_accel_Input = m_playerInput.m_accel_Input;
			input.m_brake_Input = Mathf.Max(m_playerInput.m_brake_Input, autoBrake);
		}
	}
}
