/*
 * Starts the playlist clip named in audioTrackName on Start, and listens for the AlterMusicVolume
 * message only while enabled.
 */
using UnityEngine;

class BackgroundMusic : MonoBehaviour {

	public string audioTrackName;

	void OnEnable(){
		Messenger.AddListener("AlterMusicVolume", AlterVolume);
	}

	void OnDisable(){
		Messenger.RemoveListener("AlterMusicVolume", AlterVolume);
	}

	void Awake(){
	}

	void Start () {
		MasterAudio.TriggerPlaylistClip(audioTrackName);
	}

	void AlterVolume(){

	}
}
