/*
 * Drives a vehicle's engine, skid and crash audio through MasterAudio, reading engine speed,
 * throttle and gear from the Vehicle component on the same object. Two Messenger events start it:
 * "EnableVehicleAudio" unlocks Update, and "StartEngineAudio" starts a staged sequence that plays
 * the start-up sounds, then the looping rev sounds, then hands control to UpdateEngine each frame.
 * UpdateEngine turns engine angular velocity into a smoothed pitch factor and writes pitch and
 * volume onto the rev loops through SetPitch and SetVolume. When the gear changes, the GearShift
 * coroutine takes over those loops for a short sweep, and UpdateEngine is skipped until it
 * finishes. Tunnel, Skid and collisions change reverb, skid volume and impact one-shots on the
 * sounds the start sequence created.
 */
using UnityEngine;
using System.Collections;
using ValtaTo.Tools.Data;
using DarkTonic.MasterAudio;


public class VehicleNewSoundController : MonoBehaviour
{
	/// <summary>
	/// Stages run in order from START_ENGINE_1 to ENGINE_RUNNING. Update acts on no stage while
	/// ENGINE_OFF, which is the starting value.
	/// </summary>
	private enum VehicleEngineStage
	{
		START_ENGINE_1,
		START_ENGINE_2,
		START_ENGINE_3,
		ENGINE_RUNNING,
		ENGINE_TEST,
		ENGINE_OFF
	}
	
	private VehicleEngineStage engineStage = VehicleEngineStage.ENGINE_OFF;
	
	// * sample sounds: edit these as needed
	public string	StartRevSound = "07_MUSTGT_START_3"; // start engine rampup (1 time)
	/// <summary>
	/// Played once after the start rev ends, plus twice more with delays so its revs line up with
	/// the idle loops.
	/// </summary>
	public string	StartMultiRevSound = "07_MUSTGT_REV_7_MULTI"; // stationary multi to 4k then silent (1 time)
	public string   Revs1Sound = "07_MUSTGT_4500RPM_HVY_STDY";
	public string   Revs2Sound = "07_MUSTGT_5500RPM_HVY_STDY";
	public string   Revs3Sound = "07_MUSTGT_5500RPM_HVY_STDY";
	public string   Revs4Sound = "07_MUSTGT_5500RPM_HVY_STDY";
	public string   Revs5Sound = "07_MUSTGT_5500RPM_HVY_STDY";
	
	
	/// <summary>
	/// Read for gear, engine angular velocity and throttle. It also decides AI versus player spread
	/// and reverb handling.
	/// </summary>
	private Vehicle vehicle;
	
	// * current variation results
	private PlaySoundResult revs1Result, revs2Result, revs3Result, revs4Result, revs5Result;
	
	private PlaySoundResult startRev1;
	private PlaySoundResult startRev2;
	
	/// <summary>
	/// Stays null until START_ENGINE_2 creates the skid loop, so Skid does nothing before then.
	/// </summary>
	private PlaySoundResult skidResult = null;
	
	/// <summary>
	/// Both buses are fetched in START_ENGINE_1. Crash plays nothing while crashBus is null.
	/// </summary>
	private GroupBus vehBus;
	private GroupBus crashBus;
	
	private bool vehicleAudioEnabled = false;
	
	
	/// <summary>
	/// Set for the length of a GearShift coroutine. UpdateEngine returns at once while it is true,
	/// so the shift sweep owns the rev loops.
	/// </summary>
	private bool shiftingGear = false;
	private int gearShiftsStarted = 0;
	private int crashesStarted = 0;
	
	/// <summary>
	/// Last gear the audio has reacted to. It is compared with the gearbox's current gear to detect
	/// a shift.
	/// </summary>
	private int gear = 0;
	
	private float carMaxSpeed = 75.0f;
	/// <summary>
	/// Length in seconds of a GearShift pitch sweep.
	/// </summary>
	private float gearShiftTime = 0.1f;
	/// <summary>
	/// Seconds each Crash coroutine counts toward crashesStarted.
	/// </summary>
	private float crashTime = 0.2f;
	
	/// <summary>
	/// OneShotLimitReached compares the in-flight crash and shift count against this.
	/// </summary>
	private int oneShotLimit = 8;
	private int topGear = 5;
	
	private float secondRevTime = 0;
	

	private float prevPitchFactor = 0;
	
	private bool inTheTunnel = false;
	
	private float pitchFactor = 0;
	private float oldPitchFactor = 0;
	private float throttleSound = 0;

	/// <summary>
	/// Each gear lerps from its own low pitch to a high pitch by pitchFactor 0..1, so higher gears
	/// start their sweep higher.
	/// </summary>
	private float idlePitch = 0.7f;
	private float startPitch = 0.85f;
	private float lowPitch = 0.45f;
	private float medPitch = 0.65f;
	private float highPitch = 0.85f;
	private float highPitchFirst = 0.99f;
	private float highPitchSecond = 1.15f;
	private float highPitchThird = 1.35f;
	private float highPitchFourth = 1.64f;
	private float shiftPitch = 1.44f;

	/// <summary>
	/// Smooths pitch factor and throttle across frames. Each UpdateEngine call adds one sample to
	/// each.
	/// </summary>
	private IMovingAverage avg = new SimpleMovingAverage(10);
	private IMovingAverage avgThrottle = new SimpleMovingAverage(10);

	void Awake()
	{
		vehicle = GetComponent<Vehicle>();
	}
	
	void Start()
	{
		secondRevTime = 0;
	}

	void OnEnable()
	{
		// Both listeners must be removed in OnDisable with the same delegates, or the events would
		// keep reaching a disabled component.
		Messenger.AddListener("EnableVehicleAudio", EnableVehicleAudio);
		Messenger.AddListener("StartEngineAudio", StartEngineAudio);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("EnableVehicleAudio", EnableVehicleAudio);
		Messenger.RemoveListener("StartEngineAudio", StartEngineAudio);
	}

    void OnDestroy()
    {
        Debug.Log("Destroy vehicle sounds...");
        revs1Result = null;
        revs2Result = null;
        revs3Result = null;
        revs4Result = null;
        revs5Result = null;

        startRev1 = null;
        startRev2 = null;

        skidResult = null;
        avg.ClearSamples();
        avg = null;
        avgThrottle.ClearSamples();
        avgThrottle = null;

        vehBus = null;
        crashBus = null;
        // Called after the references above are dropped, so assets they held can be unloaded.
        Resources.UnloadUnusedAssets();
    }
	
	private void EnableVehicleAudio()
	{
		vehicleAudioEnabled = true;	
	}
	
	private void StartEngineAudio()
	{
		engineStage = VehicleEngineStage.START_ENGINE_1;
	}
	
	/// <summary>
	/// Each frame advances the start-up stages one step at most. Nothing runs until
	/// EnableVehicleAudio has been received.
	/// </summary>
	private void Update()
	{
		if(vehicleAudioEnabled)
		{
			if(engineStage != VehicleEngineStage.ENGINE_OFF)
			{
				switch (engineStage)
		    	{
			        case VehicleEngineStage.START_ENGINE_1:
						// The buses are looked up here rather than in Awake, so they exist only
						// once the engine has been started.
						vehBus = MasterAudio.GrabBusByName("VEH");
						crashBus = MasterAudio.GrabBusByName("CRASH");
						startRev1 = MasterAudio.PlaySound3DAtVector3(StartRevSound, transform.position, 1.0f, 1.0f, 1.0f); 
			            engineStage = VehicleEngineStage.START_ENGINE_2;
						break;						
			        case VehicleEngineStage.START_ENGINE_2:
						// Waits frame by frame until the single start rev has finished playing.
						if(!startRev1.ActingVariation.audio.isPlaying)
						{
							// The last argument of these plays is the delay in seconds: 0 here,
							// 2.0 and 1.5 for the two fire-and-forget copies.
							startRev2 = MasterAudio.PlaySound3DAtVector3(StartMultiRevSound, transform.position, 1.0f, 1.0f, 0.0f);  
							engineStage = VehicleEngineStage.START_ENGINE_3;
							// * Play these ahead of time so they sync with idle rev
							MasterAudio.PlaySound3DAtVector3AndForget(StartMultiRevSound, transform.position, 1.0f, 1.0f, 2.0f); 
							MasterAudio.PlaySound3DAtVector3AndForget(StartMultiRevSound, transform.position, 1.0f, 1.0f, 1.5f); 
							// The rev loops follow the vehicle and start at volume 0. UpdateEngine
							// raises their volume once running.
							revs1Result = MasterAudio.PlaySound3DFollowTransform(Revs1Sound, transform, 0, 1, 0);
							revs2Result = MasterAudio.PlaySound3DFollowTransform(Revs2Sound, transform, 0, 1, 0);
							revs3Result = MasterAudio.PlaySound3DFollowTransform(Revs3Sound, transform, 0, 1, 0);
							revs4Result = MasterAudio.PlaySound3DFollowTransform(Revs4Sound, transform, 0, 1, 0);
							revs5Result = MasterAudio.PlaySound3DFollowTransform(Revs5Sound, transform, 0, 1, 0);
							// Doppler is off, the sound is fully positional, and spread is 180
							// degrees. UpdateEngine rewrites these settings every frame.
							revs1Result.ActingVariation.audio.dopplerLevel = 0.0f;
							revs2Result.ActingVariation.audio.dopplerLevel = 0.0f;
							revs3Result.ActingVariation.audio.dopplerLevel = 0.0f;
							revs5Result.ActingVariation.audio.dopplerLevel = 0.0f;
							revs4Result.ActingVariation.audio.dopplerLevel = 0.0f;
							revs1Result.ActingVariation.audio.panLevel = 1.0f;
							revs2Result.ActingVariation.audio.panLevel = 1.0f;
							revs3Result.ActingVariation.audio.panLevel = 1.0f;
							revs5Result.ActingVariation.audio.panLevel = 1.0f;
							revs4Result.ActingVariation.audio.panLevel = 1.0f;
							revs1Result.ActingVariation.audio.spread = 180.0f;
							revs2Result.ActingVariation.audio.spread = 180.0f;
							revs3Result.ActingVariation.audio.spread = 180.0f;
							revs5Result.ActingVariation.audio.spread = 180.0f;
							revs4Result.ActingVariation.audio.spread = 180.0f;
							revs1Result.ActingVariation.audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
							revs2Result.ActingVariation.audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
							revs3Result.ActingVariation.audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
							revs5Result.ActingVariation.audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
							revs4Result.ActingVariation.audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
							skidResult = MasterAudio.PlaySound3DFollowTransform("Car_skid1", transform, 0, 1, 0);
							// Gives the delayed multi-rev copies 4.8 seconds to play before the
							// rev loops are driven.
							secondRevTime = Time.time + 4.8f;
						}
						break;
			        case VehicleEngineStage.START_ENGINE_3:
						if(Time.time > secondRevTime)
						{
							engineStage = VehicleEngineStage.ENGINE_RUNNING;
						}
						break;
			        case VehicleEngineStage.ENGINE_RUNNING:
						UpdateEngine();
						break;
				}			
			}
		}
	}
	
	/// <summary>
	/// Reads the physics engine and gearbox, then either starts a GearShift sweep or sets pitch and
	/// volume for the current gear.
	/// </summary>
	private void UpdateEngine()
	{
		if(shiftingGear)
		{
			return;
		}
		
		int gear = vehicle.m_vehicle.m_gearbox.getCurrGear();
		
		// * Find my pitch based upon the derived rpm from my physics attributes..
		float engineAngVel = vehicle.m_vehicle.m_engine.m_angVel;
		
		// Engine speed as a fraction of the shift-up speed. For example, 500 against 600 gives
		// 0.83.
		float pitchFactor = engineAngVel / vehicle.m_vehicle.m_gearbox.m_shiftUpAngVel;
		if(vehicle.m_vehicle.m_gearbox.getCurrGear() == vehicle.m_vehicle.m_gearbox.m_numGears)
		{
			// When the current gear equals m_numGears, the speed is raised by 20 percent, so 500
			// against 600 becomes 1.0.
			pitchFactor = (engineAngVel + engineAngVel * 0.2f) / vehicle.m_vehicle.m_gearbox.m_shiftUpAngVel;
		}
		
		pitchFactor = Mathf.Clamp01(pitchFactor);

		// Filter the factors to make the engine revs smoother
		avg.AddSample(pitchFactor);
		// The averaged value lags the raw one, so sudden jumps in engine speed come out as a ramp
		// in pitch.
		pitchFactor = avg.Average;

		pitchFactor = Mathf.Clamp01(pitchFactor);
		
		avgThrottle.AddSample(vehicle.m_vehicle.m_engine.m_throttle);
		// Only SetVolume reads the smoothed throttle.
		throttleSound = avgThrottle.Average;

		// The Revs4 loop is driven apart from SetPitch and SetVolume. Its pitch runs from 0.4 to
		// 1.4 and its volume follows pitchFactor alone.
		if(vehBus != null)
		{
			revs4Result.ActingVariation.audio.volume = pitchFactor * vehBus.volume * MasterAudio.MasterVolumeLevel;
		}
		else
		{
			revs4Result.ActingVariation.audio.volume = pitchFactor;
		}
		revs4Result.ActingVariation.audio.pitch = pitchFactor + 0.4f;
		
		// * Gear shift detected.
		if((gear != this.gear) && (!shiftingGear))
		{
			if(gear > this.gear)
			{
				// The coroutine receives the old gear, which picks the upshift sweep's top pitch.
				// this.gear is then updated straight away, so the shift fires once.
				StartCoroutine(GearShift(prevPitchFactor, pitchFactor, this.gear, true));
			}
			else
			{
				StartCoroutine(GearShift(prevPitchFactor, pitchFactor, this.gear, false));
			}
			
			this.gear = gear;
		}
		else
		{
            float pitch = 0.0f;

            // Example: gear 2 at pitchFactor 0.5 gives lerp(0.45, 1.35, 0.5) = 0.9. Gears 3 and
            // above also end at highPitchThird, but from higher starts.
            if (this.gear == 0)
            {
                pitch = Mathf.Lerp(idlePitch, highPitchFirst, pitchFactor);
            }
            else if (this.gear == 1)
            {
                pitch = Mathf.Lerp(startPitch, highPitchSecond, pitchFactor);
            }
            else if (this.gear == 2)
            {
                pitch = Mathf.Lerp(lowPitch, highPitchThird, pitchFactor);
            }
            else if (this.gear == 3)
            {
                pitch = Mathf.Lerp(medPitch, highPitchThird, pitchFactor);
            }
            else
            {
                pitch = Mathf.Lerp(highPitch, highPitchThird, pitchFactor);
            }

            SetPitch(pitch);
            SetVolume(pitch);
		}
		
		// Kept so the next detected shift can start its sweep from this frame's factor.
		prevPitchFactor = pitchFactor;
		
		if(vehicle)
		{
			// Player and AI vehicles get the same doppler and pan settings. They differ only in
			// spread, 360 degrees for the player and 180 for AI.
			if(!vehicle.m_AI)
			{
				revs1Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs2Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs3Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs5Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs4Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs1Result.ActingVariation.audio.panLevel = 1.0f;
				revs2Result.ActingVariation.audio.panLevel = 1.0f;
				revs3Result.ActingVariation.audio.panLevel = 1.0f;
				revs5Result.ActingVariation.audio.panLevel = 1.0f;
				revs4Result.ActingVariation.audio.panLevel = 1.0f;
				revs1Result.ActingVariation.audio.spread = 360.0f;
				revs2Result.ActingVariation.audio.spread = 360.0f;
				revs3Result.ActingVariation.audio.spread = 360.0f;
				revs5Result.ActingVariation.audio.spread = 360.0f;
				revs4Result.ActingVariation.audio.spread = 360.0f;
			}
			else
			{
				revs1Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs2Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs3Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs5Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs4Result.ActingVariation.audio.dopplerLevel = 0.0f;
				revs1Result.ActingVariation.audio.panLevel = 1.0f;
				revs2Result.ActingVariation.audio.panLevel = 1.0f;
				revs3Result.ActingVariation.audio.panLevel = 1.0f;
				revs5Result.ActingVariation.audio.panLevel = 1.0f;
				revs4Result.ActingVariation.audio.panLevel = 1.0f;
				revs1Result.ActingVariation.audio.spread = 180.0f;
				revs2Result.ActingVariation.audio.spread = 180.0f;
				revs3Result.ActingVariation.audio.spread = 180.0f;
				revs5Result.ActingVariation.audio.spread = 180.0f;
				revs4Result.ActingVariation.audio.spread = 180.0f;
			}
		}
	}
	
	/// <summary>
	/// Eases in: value 0.5 gives 1 - cos(pi/4), about 0.29 of the way from start to end.
	/// </summary>
	private float Coserp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
	}

	/// <summary>
	/// Eases out: value 0.5 gives sin(pi/4), about 0.71 of the way from start to end.
	/// </summary>
	private float Sinerp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}
	
	/// <summary>
	/// Sets pitch on the loops in revs1Result, revs2Result, revs3Result and revs5Result. The
	/// revs4Result loop is set separately in UpdateEngine.
	/// </summary>
	private void SetPitch(float pitch)
	{
		revs1Result.ActingVariation.audio.pitch = pitch;
		revs2Result.ActingVariation.audio.pitch = pitch;
		revs3Result.ActingVariation.audio.pitch = pitch;
		revs5Result.ActingVariation.audio.pitch = pitch;
	}
	
	/// <summary>
	/// Volume is the pitch times the throttle floored at 0.75 and capped at 1, times bus and master
	/// volume. Pitch 0.9 at throttle 0.4 gives 0.675 times bus and master.
	/// </summary>
	private void SetVolume(float pitch)
	{
		revs1Result.ActingVariation.audio.volume = pitch * Mathf.Clamp01(Mathf.Max(throttleSound, 0.75f)) * vehBus.volume * MasterAudio.MasterVolumeLevel;
		revs2Result.ActingVariation.audio.volume = pitch * Mathf.Clamp01(Mathf.Max(throttleSound, 0.75f)) * vehBus.volume * MasterAudio.MasterVolumeLevel;
		revs3Result.ActingVariation.audio.volume = pitch * Mathf.Clamp01(Mathf.Max(throttleSound, 0.75f)) * vehBus.volume * MasterAudio.MasterVolumeLevel;
		revs5Result.ActingVariation.audio.volume = pitch * Mathf.Clamp01(Mathf.Max(throttleSound, 0.75f)) * vehBus.volume * MasterAudio.MasterVolumeLevel;
	}
	
	/// <summary>
	/// Sweeps the rev pitch over gearShiftTime, one step per frame, while shiftingGear blocks
	/// UpdateEngine.
	/// </summary>
	private IEnumerator GearShift(float oldPitchFactor, float newPitchFactor, int gear, bool shiftUp)
	{
		shiftingGear = true;
		
		// The timer starts one frame in, so a 0.1 second sweep at 60 fps takes about six steps.
		float timer = Time.deltaTime;
		
		float pitchFactor = 0;
		float newPitch = 0;
		if(shiftUp)
		{
			while(timer < gearShiftTime)
			{
				// On an upshift the factor falls from the previous factor to 0. For example, 0.9
				// halfway through gives 0.45, and with old gear 1 the pitch is lerp(0.45, 1.15,
				// 0.45), about 0.77.
				pitchFactor = Mathf.Lerp(oldPitchFactor, 0, timer / gearShiftTime);

				if(gear == 0)
				{
					newPitch = Mathf.Lerp(lowPitch, highPitchFirst, pitchFactor);
				}
				else
				{
					newPitch = Mathf.Lerp(lowPitch, highPitchSecond, pitchFactor);
				}
				
				SetPitch(newPitch);
				SetVolume(newPitch);
				
				timer += Time.deltaTime;
				
				yield return 0;
			}
		}
		else
		{
			while(timer < gearShiftTime)
			{
				// On a downshift the pitch rises from lowPitch to shiftPitch, 0.45 to 1.44,
				// whatever the factors passed in.
				pitchFactor = Mathf.Lerp(0, 1, timer / gearShiftTime);
				newPitch = Mathf.Lerp(lowPitch, shiftPitch, pitchFactor);
				
				SetPitch(newPitch);
				SetVolume(newPitch);
				
				timer += Time.deltaTime;
				
				yield return 0;
			}
		}
		
		
		// Clearing the flag lets UpdateEngine run again on the next frame, starting from the gear
		// stored at the shift.
		shiftingGear = false;
	}

	/// <summary>
	/// Only player vehicles are changed. Each rev loop's AudioReverbFilter, when found under its
	/// audio source, gets the Parking preset inside a tunnel and Off outside.
	/// </summary>
	public void Tunnel(bool inTunnel, float fadeTime)
	{	
		inTheTunnel = inTunnel;
		
		if(vehicle)
		{
			if(!vehicle.m_AI)
			{
				AudioReverbFilter revs1Reverb = revs1Result.ActingVariation.audio.GetComponentInChildren<AudioReverbFilter>();
				AudioReverbFilter revs2Reverb = revs2Result.ActingVariation.audio.GetComponentInChildren<AudioReverbFilter>();
				AudioReverbFilter revs3Reverb = revs3Result.ActingVariation.audio.GetComponentInChildren<AudioReverbFilter>();
				AudioReverbFilter revs5Reverb = revs5Result.ActingVariation.audio.GetComponentInChildren<AudioReverbFilter>();
				AudioReverbFilter revs4Reverb = revs4Result.ActingVariation.audio.GetComponentInChildren<AudioReverbFilter>();
				if(revs1Reverb)
				{		
					if(inTunnel)
					{
						revs1Reverb.reverbPreset = AudioReverbPreset.Parking;
					}
					else
					{
						revs1Reverb.reverbPreset = AudioReverbPreset.Off;				
					}
				}
				if(revs2Reverb)
				{
					if(inTunnel)
					{
						revs2Reverb.reverbPreset = AudioReverbPreset.Parking;
					}
					else
					{
						revs2Reverb.reverbPreset = AudioReverbPreset.Off;				
					}
				}
				if(revs3Reverb)
				{
					if(inTunnel)
					{
						revs3Reverb.reverbPreset = AudioReverbPreset.Parking;
					}
					else
					{
						revs3Reverb.reverbPreset = AudioReverbPreset.Off;				
					}
				}
				if(revs5Reverb)
				{
					if(inTunnel)
					{
						revs5Reverb.reverbPreset = AudioReverbPreset.Parking;
					}
					else
					{
						revs5Reverb.reverbPreset = AudioReverbPreset.Off;				
					}
				}
				if(revs4Reverb)
				{
					if(inTunnel)
					{
						revs4Reverb.reverbPreset = AudioReverbPreset.Parking;
					}
					else
					{
						revs4Reverb.reverbPreset = AudioReverbPreset.Off;				
					}
				}	
			}
		}
			
	}
	
	/// <summary>
	/// volumeFactor goes straight onto the skid loop's volume without clamping. Stopping sets the
	/// volume to 0 and leaves the loop playing.
	/// </summary>
	public void Skid(bool play, float volumeFactor)
	{
		if(skidResult == null)
		{
			return;
		}
				
        if(play)
		{
            skidResult.ActingVariation.audio.volume = volumeFactor;
		}
		else
		{
            skidResult.ActingVariation.audio.volume = 0.0f;
		}
	}
	
	/// <summary>
	/// Plays impact_small on every call and adds impact_large above 0.7. Each call counts as a
	/// started crash for crashTime seconds.
	/// </summary>
	private IEnumerator Crash(float volumeFactor)
	{
		if(crashBus != null)
		{
			if(volumeFactor > 0.7f)
			{
				MasterAudio.PlaySound3DAtVector3AndForget("impact_large", transform.position, 0.7f, 1.0f);
			}
			MasterAudio.PlaySound3DAtVector3AndForget("impact_small", transform.position, 0.7f, 1.0f);
			
			crashesStarted++;
			
			yield return new WaitForSeconds(crashTime);
			
			crashesStarted--;
		}
	}
	
	/// <summary>
	/// Counts crash coroutines still inside their crashTime window plus gearShiftsStarted, against
	/// oneShotLimit.
	/// </summary>
	private bool OneShotLimitReached()
	{
		return (crashesStarted + gearShiftsStarted) > oneShotLimit;
	}
	
	void OnCollisionEnter(Collision collInfo)
	{
		// contacts[0] is read below, so a collision with no contacts is skipped.
		if(collInfo.contacts.Length > 0)
		{
			// * 0..1
			float volumeFactor = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.08f);
			// * Shallow impacts make less volume...
			volumeFactor *= Mathf.Clamp01(0.3f+Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
			// * Make sure.
			volumeFactor = Mathf.Clamp01(volumeFactor);
	
			StartCoroutine(Crash(volumeFactor));
		}
	}
}
