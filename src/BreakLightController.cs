/*
 * Switches a vehicle's brake light between two materials according to brake input. For up to five
 * seconds after Awake, Update looks for the light through LogicInputOutput's vehicle object and
 * the PlayerObject and AIDriverObject children. Once the light is found, each frame follows one of
 * three modes: player with auto brake, player with manual brake, or AI.
 */
using UnityEngine;

public class BreakLightController : MonoBehaviour 
{
	public Material lightOnMaterial;
	public Material lightOffMaterial;
	private GameObject breakLightObject;
	private Vehicle_Input vInput;
	private AI_Input aiInput;
	private float stopTryingTimer;
	private bool hasTimedOut;
	private float lightOffTime;
	private bool lightOn;
	private float lightOnTime;
	private LogicInputOutput logicInputOutput;
	
	private bool isPlayer = true;
	
	[SerializeField]float lightTimeOut = 0.2f;
	[SerializeField]float lightTimeOn = 0.2f;
	
	void Awake()
	{
		// Deadline for the lookup. If it passes before the light is found, hasTimedOut is set and
		// Update does nothing from then on.
		stopTryingTimer = Time.time + 5;
	}
	
	void Update()
	{
		if (!hasTimedOut) 
		{
			if((breakLightObject == null))
			{
				if(stopTryingTimer < Time.time)
					hasTimedOut = true;
				
				logicInputOutput = GetComponent<LogicInputOutput>();
				if(logicInputOutput.VehicleObject != null)
				{
					BreaklightObject breaklight = logicInputOutput.VehicleObject.GetComponent<BreaklightObject>();
					if(breaklight != null)
					{
						breakLightObject = breaklight.breaklightObject;
						vInput = transform.FindChild("PlayerObject").GetComponent<Vehicle_Input>();
						aiInput = transform.FindChild("AIDriverObject").GetComponent<AI_Input>();
						
						// Player mode stays the default unless LogicInputOutput reports a
						// non-player.
						if(!logicInputOutput.m_isPlayer)
							isPlayer = false;
					}
				}
			}
			else
			{
				if(isPlayer)
				{
					if(logicInputOutput.m_UseAutoBrake)
					{
						// Braking from either the player or the AI counts. Each braking frame
						// pushes lightOffTime forward, so the light stays on for lightTimeOut
						// after release: with 0.2, braking last seen at 10.0 turns it off after
						// 10.2.
						if(vInput.m_brake_Input > 0.5f || aiInput.GetBrake() > 0.5f)
						{
							breakLightObject.renderer.material = lightOnMaterial;
							lightOffTime = Time.time + lightTimeOut;
						}
						else //Else if lightOffTime is past then turn off lights
						{
							if(Time.time > lightOffTime)
							{
								breakLightObject.renderer.material = lightOffMaterial;
								lightOnTime = Time.time + lightTimeOn;
							}
						}
					}
					else //Not using AI do manual break lights
					{
						// Manual mode has no hold time: the light follows the player's brake input
						// every frame, with a lower 0.1 threshold.
						if((vInput.m_brake_Input > 0.1f))
						{
							breakLightObject.renderer.material = lightOnMaterial;
						}
						else
						{
							breakLightObject.renderer.material = lightOffMaterial;
						}
					}
				}
				else //AI light
				{
					if(aiInput.GetBrake() > 0.5f)
					{
						breakLightObject.renderer.material = lightOnMaterial;
						lightOffTime = Time.time + lightTimeOut;
					}
					else if(Time.time > lightOffTime)
					{
						breakLightObject.renderer.material = lightOffMaterial;
						lightOnTime = Time.time + lightTimeOn;
					}
				}
			}
		}
	}	
}
