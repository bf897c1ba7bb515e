using UnityEngine;

/// <summary>
/// The older per-car sound component, kept on the car beside Vehicle, which drives it when it is
/// there: the engine loop on the car's own AudioSource, a skid loop on a second source and tunnel
/// reverb on the reverb filters under the car. RaceControlLogic allows the sound only after the
/// car is made (and Vehicle.Awake has called Startup), so the loops start in the first frame that
/// both have happened, and stop while the sound is not allowed.
/// </summary>
public class VehicleSoundController : MonoBehaviour
{
	public bool soundEnabled = true;
	public bool disableSoundForGarage = false;

	/// <summary>
	/// The engine loop. Left empty, it is the car's own AudioSource.
	/// </summary>
	public AudioSource engineSource;
	/// <summary>
	/// The skid loop. It runs silent with the engine, and Skid sets its volume.
	/// </summary>
	public AudioSource skidSource;

	private bool m_started = false;
	private bool m_isPlayer = false;

	public void Startup(bool isPlayer)
	{
		m_isPlayer = isPlayer;
		m_started = true;
		if (engineSource == null)
		{
			engineSource = audio;
		}
		UpdateLoops();
	}

	void Update()
	{
		if (m_started)
		{
			UpdateLoops();
		}
	}

	private void UpdateLoops()
	{
		bool allowed = soundEnabled && !disableSoundForGarage;
		foreach (AudioSource source in new AudioSource[] { engineSource, skidSource })
		{
			if (source == null)
			{
				continue;
			}
			if (allowed && !source.isPlaying)
			{
				source.loop = true;
				if (source == skidSource)
				{
					source.volume = 0.0f;
				}
				source.Play();
			}
			else if (!allowed && source.isPlaying)
			{
				source.Stop();
			}
		}
	}

	/// <summary>
	/// Does nothing until the skid loop plays.
	/// </summary>
	public void Skid(bool play, float volumeFactor)
	{
		if (skidSource == null || !skidSource.isPlaying)
		{
			return;
		}
		skidSource.volume = play ? volumeFactor : 0.0f;
	}

	/// <summary>
	/// Only the player's car gets tunnel reverb. fadeTime is not used, as in
	/// VehicleNewSoundController.
	/// </summary>
	public void Tunnel(bool inTunnel, float fadeTime)
	{
		if (!m_isPlayer)
		{
			return;
		}
		foreach (AudioReverbFilter reverb in GetComponentsInChildren<AudioReverbFilter>())
		{
			reverb.reverbPreset = inTunnel ? AudioReverbPreset.Parking : AudioReverbPreset.Off;
		}
	}
}
