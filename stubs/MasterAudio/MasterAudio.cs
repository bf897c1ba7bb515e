// Stand-in for the Master Audio plug-in (Dark Tonic): `MasterAudio` in the global namespace, as four
// of the game's files call it without a using, and its result types in DarkTonic.MasterAudio.
// Nothing is heard. Sound groups and buses are made on first use; a group's sounds are silent
// clips of a fixed length (a host may set a group's bus, clip length and looping with SetGroup).
// Each play takes a free variation of the group (a child object of "MasterAudio" with an
// AudioSource and an AudioReverbFilter) and returns it, so isPlaying turns false by itself when the
// delay and the clip have run out.
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class MasterAudio
{
	/// The clip length of a group nobody described.
	internal const float k_defaultClipLength = 1f;

	sealed class Group
	{
		public string bus;
		public bool loop;
		public float clipLength = k_defaultClipLength;
		public GameObject gameObject;
	}

	static GameObject s_root;
	static Dictionary<string, Group> s_groups;
	static Dictionary<string, GroupBus> s_buses;
	static float s_masterVolume;
	static string s_playlistClip;

	/// Starts afresh when the world the last state lived in is gone.
	static void EnsureState()
	{
		if (s_root)
			return;
		s_root = new GameObject("MasterAudio");
		Object.DontDestroyOnLoad(s_root);
		s_groups = new Dictionary<string, Group>();
		s_buses = new Dictionary<string, GroupBus>();
		s_masterVolume = 1f;
		s_playlistClip = null;
	}

	static Group GetGroup(string name)
	{
		EnsureState();
		Group g;
		if (!s_groups.TryGetValue(name, out g))
		{
			g = new Group();
			g.gameObject = new GameObject(name);
			g.gameObject.transform.parent = s_root.transform;
			s_groups[name] = g;
		}
		return g;
	}

	/// The host's description of a sound group: its bus, its clip length and whether it loops.
	internal static void SetGroup(string groupName, string busName, float clipLength, bool loop)
	{
		Group g = GetGroup(groupName);
		g.bus = busName;
		g.clipLength = clipLength;
		g.loop = loop;
		if (busName != null)
			GrabBusByName(busName);
	}

	/// The playlist clip last triggered.
	internal static string PlaylistClip
	{
		get
		{
			EnsureState();
			return s_playlistClip;
		}
	}

	public static float MasterVolumeLevel
	{
		get
		{
			EnsureState();
			return s_masterVolume;
		}
		set
		{
			EnsureState();
			s_masterVolume = value;
		}
	}

	public static GroupBus GrabBusByName(string busName)
	{
		EnsureState();
		GroupBus bus;
		if (!s_buses.TryGetValue(busName, out bus))
		{
			bus = new GroupBus();
			s_buses[busName] = bus;
		}
		return bus;
	}

	public static void MuteBus(string busName) { SetBusMute(busName, true); }
	public static void UnmuteBus(string busName) { SetBusMute(busName, false); }

	static void SetBusMute(string busName, bool mute)
	{
		GrabBusByName(busName).isMuted = mute;
		foreach (AudioSource source in BusSources(busName))
			source.mute = mute;
	}

	public static void StopBus(string busName)
	{
		foreach (AudioSource source in BusSources(busName))
			source.Stop();
	}

	public static void StopAllOfSound(string sType)
	{
		foreach (AudioSource source in GetGroup(sType).gameObject.GetComponentsInChildren<AudioSource>())
			source.Stop();
	}

	static List<AudioSource> BusSources(string busName)
	{
		EnsureState();
		List<AudioSource> found = new List<AudioSource>();
		foreach (Group g in s_groups.Values)
		{
			if (g.bus == busName)
				found.AddRange(g.gameObject.GetComponentsInChildren<AudioSource>());
		}
		return found;
	}

	public static void TriggerPlaylistClip(string clipName)
	{
		EnsureState();
		s_playlistClip = clipName;
	}

	public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
	{
		return Play(sType, null, null, volumePercentage, pitch, delaySoundTime);
	}

	public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Play(sType, sourcePosition, null, volumePercentage, pitch, delaySoundTime);
	}

	public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Play(sType, sourcePosition, null, volumePercentage, pitch, delaySoundTime) != null;
	}

	public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Play(sType, sourceTrans.position, sourceTrans, volumePercentage, pitch, delaySoundTime);
	}

	static PlaySoundResult Play(string sType, Vector3? position, Transform follow, float volumePercentage, float? pitch, float delay)
	{
		Group g = GetGroup(sType);
		SoundGroupVariation variation = null;
		foreach (SoundGroupVariation v in g.gameObject.GetComponentsInChildren<SoundGroupVariation>())
		{
			if (!v.audio.isPlaying)
			{
				variation = v;
				break;
			}
		}
		if (variation == null)
		{
			GameObject go = new GameObject(sType);
			go.transform.parent = g.gameObject.transform;
			go.AddComponent<AudioSource>();
			go.AddComponent<AudioReverbFilter>();
			variation = go.AddComponent<SoundGroupVariation>();
		}
		GroupBus bus = g.bus != null ? GrabBusByName(g.bus) : null;
		AudioSource source = variation.audio;
		source.clip = new AudioClip(sType, g.clipLength);
		source.loop = g.loop;
		source.volume = volumePercentage * (bus != null ? bus.volume : 1f) * s_masterVolume;
		source.pitch = pitch ?? 1f;
		source.mute = bus != null && bus.isMuted;
		variation.m_follow = follow;
		if (position.HasValue)
			variation.transform.position = position.Value;
		source.PlayDelayed(delay);
		return new PlaySoundResult(variation);
	}
}

namespace DarkTonic.MasterAudio
{
	/// What a play started: the variation that plays it.
	public class PlaySoundResult
	{
		readonly SoundGroupVariation m_variation;

		internal PlaySoundResult(SoundGroupVariation variation)
		{
			m_variation = variation;
		}

		public SoundGroupVariation ActingVariation { get { return m_variation; } }
	}

	public class GroupBus
	{
		public float volume = 1f;
		public bool isMuted;

		internal GroupBus()
		{
		}
	}

	/// One voice of a sound group; a followed transform carries it along, and its going stops it.
	public class SoundGroupVariation : MonoBehaviour
	{
		internal Transform m_follow;

		void Update()
		{
			if ((object)m_follow == null)
				return;
			if (m_follow)
				transform.position = m_follow.position;
			else
			{
				audio.Stop();
				m_follow = null;
			}
		}
	}
}
