using UnityEngine;

public class Steering
{
	
	public GameObject m_chassisStateGO;
	public GameObject m_vehicleStateGO;
	private ChassisState m_ChassisState;
	private VehicleState m_VehicleState;
	public bool m_bikeSteering;
	
	private float m_steerInput;
	private float m_currentSteer;
	public float m_steerOutput;
	private float m_lean;

	public float m_steering_Input = 0f;
	public float m_accel_Input = 0f;
	public float m_brake_Input = 0f;
	public float m_pitch_Input = 0f;
	public float m_yaw_Input = 0f;
	public float m_roll_Input = 0f;
	
	public float m_alignForwardsPC;
	public float m_steerReductionHalfSpeed;
	public float m_maxSteerAngle;
	public float m_steerRate;
	public float m_angVelSteerEffectScalar;
	public float m_angVelSteeringScalar;
	public float m_yawAssist;
	public float m_yawScale;
	
	
	
	public void Init(Steering_Init_SDK init)
	{
		m_alignForwardsPC = init.m_alignForwardsPC;
		m_steerReductionHalfSpeed = init.m_steerReductionHalfSpeed;
		m_maxSteerAngle = init.m_maxSteerAngle;
		m_steerRate = init.m_steerRate;
		m_angVelSteerEffectScalar = init.m_angVelSteerEffectScalar;
		m_angVelSteeringScalar = init.m_angVelSteeringScalar;
		m_yawAssist =  init.m_yawAssist;
		m_yawScale = init.m_yawScale;
		m_steerInput = 0f;
		m_currentSteer = 0f;
		m_steerOutput = 0f;
		// Bike steering is the default after Init; set m_bikeSteering false for cars.
		m_bikeSteering = true;
	}
	
	/// <summary>
	/// Keeps references, so later setDynamics calls are seen without rebinding; must be called
	/// before any steering method.
	/// </summary>
	public void SetChassisAndDynamicsState(ref ChassisState chassis,ref VehicleState vehState)
	{
		m_ChassisState = chassis;
		m_VehicleState = vehState;
	}
	
	///////////////////////////////////////////////////////////
	//
	// setBikeSteering - sets the steering for the bike case 
	//	the concept here, aligns with back wheh speed.
	public void setBikeSteering(float steerInput, float timeStep)
	{
		// Have softened the input reading.
		// One-pole filter: each call moves 10% towards the negated input, e.g. full input from
		// rest gives -0.1 then -0.19.
		m_currentSteer = (m_currentSteer*0.9f) - (steerInput*0.1f);
		m_lean = m_maxSteerAngle*(m_currentSteer);
		
		// Reduces the lean percentage at low velocity.
		if(m_ChassisState.m_speed < 10f)
		{
			// Lean fades linearly to zero below 10 m/s, e.g. half lean at 5 m/s.
			m_lean *= m_ChassisState.m_speed/10f;
		}
		
		// Apply the bike steering
		float alignmentAngle;
		// Wheel velocity index 0 is taken as the rear wheel.
		float rearWheelSpeed = m_VehicleState.m_wheelVelocity[0].magnitude;
		float armGain = 0.8f;
		
		if(rearWheelSpeed > 0f)
		{
			// Has been squighlty multipled to improve appearance.
			alignmentAngle = Mathf.Asin(Vector3.Dot(m_ChassisState.m_rightVec,(m_VehicleState.m_wheelVelocity[0]/rearWheelSpeed)));
			if(Vector3.Dot(m_ChassisState.m_vel,m_ChassisState.m_forwardVec) < 0f)
			{
				alignmentAngle *= -1f;
			}
			
			// Drift to angle and clamps (introduction of giving into angles faster then resisting.
			m_steerOutput =(m_steerOutput*armGain) + 0.2f*(Mathf.Clamp(alignmentAngle,-m_maxSteerAngle,m_maxSteerAngle));
		}
		else
		{
			m_steerOutput *= armGain; //Drift back
		}
	}

	//////////////////////////////////////////////////////////////
	//
	// setCarSteering - Sets the steering for the common car type steering
	public void setCarSteering(float steerInput,float timeStep)
	{
		// Squaring while keeping the sign softens small inputs, e.g. 0.5 becomes 0.25.
		m_steerInput = steerInput*Mathf.Abs(steerInput);
		float tooSlowEffect;
		float carSpeed = Mathf.Abs(Vector3.Dot(m_ChassisState.m_forwardVec,m_ChassisState.m_vel));
		
		if(carSpeed > 5f)
		{
			tooSlowEffect = 1f;
		}
		else if(carSpeed > 1f)
		{
			// Ramp up the steering effectiveness between 1m/s - 5m/s
			tooSlowEffect = (carSpeed - 1f)*0.25f;
		}
		else
		{
			tooSlowEffect = 0f;
		}

		// No steering effectiveness when going backwards
		if(Vector3.Dot(m_ChassisState.m_vel,m_ChassisState.m_forwardVec) < 0f)
		{
			tooSlowEffect = 0f;
		}


		
		// straight line stability
		// Find the angle between the velocity direction and the forward direction then turn toward it
		float alignmentAngle = Mathf.Asin(Vector3.Dot(m_ChassisState.m_rightVec,m_ChassisState.m_velDir));
		alignmentAngle *= m_alignForwardsPC*tooSlowEffect;
		
		// Steer less at Hight speed
		// Steering halves at m_steerReductionHalfSpeed, e.g. half speed 20 and 20 m/s give 0.5; a
		// zero half speed gives zero effect.
		float speedEffect = 1f/(1f + (carSpeed/m_steerReductionHalfSpeed));
		
		// angular damping
		float angVelDamp = Vector3.Dot(m_ChassisState.m_upVec,m_ChassisState.m_angVel);
		
		// counteract skid
		float angVelSteer = m_angVelSteeringScalar*steerInput + angVelDamp;
		
		// blend the input and the control outputs.
		m_steerOutput = (alignmentAngle + speedEffect*m_steerInput*m_maxSteerAngle + 
			                angVelSteer*m_angVelSteerEffectScalar*tooSlowEffect);
		
		// Reduce steering authority in reverse so not satilite dish spinning steering wheel
		if(Vector3.Dot(m_ChassisState.m_vel,m_ChassisState.m_forwardVec) < 0f)
		{
			// Reverse limit of 60% applies before the full clamp below.
			m_steerOutput = Mathf.Clamp(m_steerOutput,-m_maxSteerAngle*0.6f,m_maxSteerAngle*0.6f);
		}
		
		// Limit the steering angles
		m_steerOutput = Mathf.Clamp(m_steerOutput,-m_maxSteerAngle,m_maxSteerAngle);
		
		// Turning rate is basically the same as slewing.
		float delta = m_steerOutput - m_currentSteer;
		if(delta > m_steerRate*timeStep)
		{
			delta = m_steerRate*timeStep;
		}
		else if(delta < -m_steerRate*timeStep)
		{
			delta = -m_steerRate*timeStep;
		}
		
		m_currentSteer += delta;
		m_steerOutput = m_currentSteer;
	}
	

	public void setSteering(float steerInput,float timeStep)
	{
		if(m_bikeSteering)
		{
			setBikeSteering(steerInput, timeStep);
		}
		else
		{
			setCarSteering(steerInput, timeStep);
		}
	}
	
	public float getLeanResult()
	{
		return m_lean;
	}
	
	/// <summary>
	/// Returns a yaw torque driving yaw rate towards a target from input and speed, scaled by
	/// chassis yaw inertia.
	/// </summary>
	public float calcYawAssist(float steerInput)
	{
		float yawTorque = 0f;
		float desiredYawVel = -m_yawScale*steerInput;
		float speed = m_ChassisState.m_speed;
		float yawVel = m_ChassisState.m_yawVel;
		
		
		
		float yawVelDiff;
		if(Mathf.Abs(speed) < 0.1f)
		{
			yawVelDiff = yawVel;
		}
		else
		{
			// Target rate as lateral g over speed, e.g. scale 1, full input, 20 m/s gives about
			// -0.49.
			yawVelDiff = (desiredYawVel*9.81f)/speed;
		}
	
		bool reverse = false;
		if(Vector3.Dot(m_ChassisState.m_vel,m_ChassisState.m_forwardVec) < 0f)
		{
			yawVelDiff = -1f;
			reverse = true;
		}

		yawVelDiff *= 2.5f;

		// Fades assist in between 1 and 10 m/s and zeroes it below 1.
		if(m_ChassisState.m_speed < 10)
		{
			yawVelDiff *= (m_ChassisState.m_speed - 1f)/9f;
		}

		if(m_ChassisState.m_speed < 1f)
		{
			yawVelDiff = 0f;
		}


		
		if(!reverse)
		{
			/* increase yaw assist if rear side force saturation is being invoked. */
			
			float averageSatSquare = (m_VehicleState.m_wheelSlipRatio[2] + 
				m_VehicleState.m_wheelSlipRatio[3])*0.5f;
			float powEffect;
			if(averageSatSquare > 0.1f)
			{
				if(averageSatSquare < 1f)
				{
					powEffect = (1f + 2f*((averageSatSquare - 0.1f)/0.9f));
				}
				else
				{
					powEffect = 3f;
				}
				
				yawVelDiff = yawVelDiff*powEffect;
			}
		}
		
		yawVelDiff = yawVelDiff - yawVel;
		
		
		
		yawTorque = m_yawAssist*yawVelDiff*m_ChassisState.m_inertia.y;
		
		
		
		// no yaw assist when reversing
		if(reverse)
		{
			return 0f;
		}
		
		return yawTorque;
	}
	
}
