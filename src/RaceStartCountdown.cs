/*
 * Runs a race-start countdown on this object's label. It first enables and starts vehicle audio,
 * then waits three real-time seconds. It shows 5 down to 1, one second apart, then GO, and
 * broadcasts the race-start and car-unfreeze messages. Waits use unscaled real time, and both
 * Awake and the GO step set the time scale to 1.
 */
using UnityEngine;
using System.Collections;

public class RaceStartCountdown : MonoBehaviour
{
  private string StartRevSound = "07_MUSTGT_START_3";
  private string StartMultiRevSound = "07_MUSTGT_REV_7_MULTI";

  void Awake() {
    Time.timeScale = 1.0f;
  }

  void Start() {
    StartCoroutine(Countdown());
  }

  IEnumerator Countdown() {
    Messenger.Broadcast("EnableVehicleAudio", MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger.Broadcast("StartEngineAudio", MessengerMode.DONT_REQUIRE_LISTENER);

    // Each real-time wait runs as a nested coroutine, and Countdown pauses until it finishes.
    yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(3.0f));
    UILabel label = GetComponent<UILabel>();

    // The 5 appears with no sound; the countdown sound plays from 4 onward and again with GO.
    label.text = "" + 5;
    yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(1.0f));
    label.text = "" + 4;
    MasterAudio.PlaySound3DAtVector3AndForget("Countdown", gameObject.transform.position);
    yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(1.0f));
    label.text = "" + 3;
    MasterAudio.PlaySound3DAtVector3AndForget("Countdown", gameObject.transform.position);
    yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(1.0f));
    label.text = "" + 2;
    MasterAudio.PlaySound3DAtVector3AndForget("Countdown", gameObject.transform.position);
    yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(1.0f));
    label.text = "" + 1;
    MasterAudio.PlaySound3DAtVector3AndForget("Countdown", gameObject.transform.position);
    yield return StartCoroutine(WaitForSecondsIgnoreTimeScale(1.0f));
    label.text = "GO";
    MasterAudio.PlaySound3DAtVector3AndForget("Countdown", gameObject.transform.position);
    MasterAudio.PlaySound3DAtVector3AndForget("Go", gameObject.transform.position);
    Time.timeScale = 1.0f;
    Messenger<float>.Broadcast(Config.START_RACE_MESSAGE, 1.0f);
    Messenger<float>.Broadcast(Config.UNFREEZE_CARS, 1.0f, MessengerMode.DONT_REQUIRE_LISTENER);
    // Unlike the other waits, this one uses scaled time, so GO clears after one game second.
    yield return new WaitForSeconds(1.0f);
    label.text = "";
  }

  IEnumerator WaitForSecondsIgnoreTimeScale(float seconds) {
    float endTime = Time.realtimeSinceStartup + seconds;
    while (Time.realtimeSinceStartup < endTime) {
      yield return null;
    }
  }
}
