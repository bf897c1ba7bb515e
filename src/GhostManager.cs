using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The time trial ghost. From the race start it records the car to record (race time, position,
/// rotation and track position), saves that lap when it is the fastest, and replays the level's
/// saved lap with a ghost car.
/// </summary>
public class GhostManager : MonoBehaviour
{
	public Vehicle vehicleToRecord;
	public LogicInfo logicToRecord;
	public GameObject replayObject;

	// Each sample is nine floats: race time, position x y z, rotation x y z w, track position.
	private const int SAMPLE_SIZE = 9;
	private const int TRACK_POS = 8;
	private List<float> m_recording = new List<float>();
	private List<float> m_ghost;
	private float m_ghostLapTime = -1f;
	private bool m_ghostLoaded;
	private bool m_recordingOn;
	private bool m_playing;
	private float m_raceStartTime;
	private int m_replayIndex;

	void OnEnable()
	{
		Messenger<float>.AddListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
		Messenger.AddListener(Config.SAVE_FASTEST_LAP_GHOST, SaveFastestLapGhost);
	}

	void OnDisable()
	{
		Messenger<float>.RemoveListener(Config.START_RACE_MESSAGE, StartRaceMessageHandler);
		Messenger.RemoveListener(Config.SAVE_FASTEST_LAP_GHOST, SaveFastestLapGhost);
	}

	/// <summary>
	/// The best lap of the selected level; OverallGameController.DeleteTT removes the same file.
	/// </summary>
	private string GhostFile()
	{
		return Application.persistentDataPath + "/" + GlobalManager<OverallGameController>.Instance.GetLevelSelected() + "/formulaforcefastest.txt";
	}

	private void LoadGhost()
	{
		m_ghostLoaded = true;
		if (!ES2.Exists(GhostFile()))
			return;

		m_ghost = ES2.LoadList<float>(GhostFile() + "?tag=ghost");
		m_ghostLapTime = ES2.Load<float>(GhostFile() + "?tag=lapTime");

		OverallGameController game = GlobalManager<OverallGameController>.Instance;
		string ghostName = game.GetGhostVehicleNameFromIndex(game.FindVehicleIndex(game.vehicleSelected));
		replayObject = Instantiate(Resources.Load(ghostName, typeof(GameObject))) as GameObject;
		ShowSample(0);
	}

	private void StartRaceMessageHandler(float v)
	{
		m_raceStartTime = Time.time;
		m_recordingOn = true;
		m_playing = m_ghost != null;
	}

	private void SaveFastestLapGhost()
	{
		m_recordingOn = false;
		ES2.Save<float>(m_recording, GhostFile() + "?tag=ghost");
		ES2.Save<float>(logicToRecord.GetTotalTime(), GhostFile() + "?tag=lapTime");
	}

	void Update()
	{
		if (!m_ghostLoaded && vehicleToRecord)
			LoadGhost();

		float raceTime = Time.time - m_raceStartTime;
		if (m_recordingOn && vehicleToRecord)
		{
			Vector3 p = vehicleToRecord.transform.position;
			Quaternion q = vehicleToRecord.transform.rotation;
			m_recording.AddRange(new float[] { raceTime, p.x, p.y, p.z, q.x, q.y, q.z, q.w, logicToRecord.GetRacePosSpline() });
		}

		if (m_playing)
		{
			while (m_replayIndex + 1 < NumSamples() && Sample(m_replayIndex + 1, 0) <= raceTime)
				m_replayIndex++;
			ShowSample(m_replayIndex);
			m_playing = m_replayIndex + 1 < NumSamples();
		}
	}

	private int NumSamples()
	{
		return m_ghost.Count / SAMPLE_SIZE;
	}

	private float Sample(int index, int field)
	{
		return m_ghost[index * SAMPLE_SIZE + field];
	}

	private void ShowSample(int index)
	{
		if (replayObject && NumSamples() > index)
		{
			replayObject.transform.position = new Vector3(Sample(index, 1), Sample(index, 2), Sample(index, 3));
			replayObject.transform.rotation = new Quaternion(Sample(index, 4), Sample(index, 5), Sample(index, 6), Sample(index, 7));
		}
	}

	/// <summary>
	/// -1 when the level has no saved ghost.
	/// </summary>
	public float GetCurrentGhostSavedLapTime()
	{
		return m_ghostLapTime;
	}

	public bool IsPlayingReplay()
	{
		return m_playing;
	}

	public float GetCurrentReplayTrackpos()
	{
		return m_ghost != null && NumSamples() > 0 ? Sample(m_replayIndex, TRACK_POS) : 0f;
	}

	/// <summary>
	/// How many seconds after the ghost the player reached the player's track position, negative
	/// when ahead. The ghost's lap is searched from where it is now: forward when the player is
	/// ahead of it, backward otherwise.
	/// </summary>
	public float GetTimeDifference(float playerTrackPos, int nearestIndex, bool playerAhead)
	{
		int i = m_replayIndex;
		if (playerAhead)
		{
			while (i + 1 < NumSamples() && Sample(i, TRACK_POS) < playerTrackPos)
				i++;
		}
		else
		{
			while (i > 0 && Sample(i - 1, TRACK_POS) >= playerTrackPos)
				i--;
		}
		return (Time.time - m_raceStartTime) - Sample(i, 0);
	}
}
