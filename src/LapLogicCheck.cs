using UnityEngine;

/// <summary>
/// Checkpoint trigger that re-arms the lap timer so the next crossing of the line counts as a lap.
/// </summary>
public class LapLogicCheck : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other)
	{
		// Only do something when the othe rObject was a Rigidbody (ignore other trigger colliders etc)
		if ( other.attachedRigidbody )
		{
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Only do something when the othe rObject was a Rigidbody (ignore other trigger colliders etc)
		if ( other.attachedRigidbody )
		{
			// Sent on exit, so the whole body of the car has passed the checkpoint; the int
			// payload is not read by LapTimerScript.
			Messenger<int>.Broadcast(Config.LAP_CHECK_MESSAGE, 1);
		}
	}
		
}
