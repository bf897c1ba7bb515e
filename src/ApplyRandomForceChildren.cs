using UnityEngine;

/// <summary>
/// Holds no state. Start, Awake and Update all do nothing.
/// </summary>
public class ApplyRandomForceChildren : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	void Awake () {
	}

	// Update is called once per frame
	void Update () {
	}
}
