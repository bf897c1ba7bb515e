// Stand-in for UnityEngine.AudioSource, AudioClip, AudioReverbFilter and their enums (Unity 4).
// Nothing is heard: a source plays its clip for the clip's length of real time (a delayed play
// counts as playing from the call), or until stopped when it loops; volume, pitch and the 3D
// settings are kept as set (volume within 0 to 1).
namespace UnityEngine
{
	public enum AudioVelocityUpdateMode
	{
		Auto = 0,
		Fixed = 1,
	}

	public enum AudioReverbPreset
	{
		Off = 0,
		Parking = 23,
	}

	public sealed class AudioClip : Object
	{
		readonly float m_length;

		internal AudioClip(string name, float length)
		{
			this.name = name;
			m_length = length;
		}

		public float length { get { return m_length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		float m_endTime = float.NegativeInfinity;

		public AudioClip clip;
		public bool loop;
		public bool mute;
		float m_volume = 1f;
		public float pitch = 1f;
		public float dopplerLevel = 1f;
		public float panLevel = 1f;
		public float spread;
		public AudioVelocityUpdateMode velocityUpdateMode;

		/// Kept within 0 to 1, as Unity does.
		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp01(value); }
		}

		public bool isPlaying
		{
			get { return Time.realtimeSinceStartup < m_endTime; }
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (clip == null)
				return;
			m_endTime = loop ? float.PositiveInfinity : Time.realtimeSinceStartup + delay + clip.length;
		}

		public void Stop()
		{
			m_endTime = float.NegativeInfinity;
		}
	}

	public sealed class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset;
	}
}
