using UnityEngine;

/// <summary>
/// The player's controls, the counterpart of AI_Input: steering from the "Horizontal" axis, and
/// the "Vertical" axis accelerates above 0 and brakes below 0. The vehicle steers left for a
/// positive input, as AI_Input's does, so the axis (positive right) is turned round.
/// </summary>
public class Vehicle_Input : MonoBehaviour
{
	public float m_steering_Input;
	public float m_accel_Input;
	public float m_brake_Input;

	void Update()
	{
		m_steering_Input = -Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		m_accel_Input = Mathf.Max(vertical, 0f);
		m_brake_Input = Mathf.Max(-vertical, 0f);
	}
}
