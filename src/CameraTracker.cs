using UnityEngine;

public class CameraTracker : MonoBehaviour
{
	[SerializeField]
	private bool trackTarget;
	private GameObject cameraTarget;
	private int trackVehichleNo;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		
		if (trackTarget)
		{
			//Track the object
			//If we don't have the object yet, search for it by the tracked vehicle number
			if (!cameraTarget)
			{
				// Target 2 looks up "Player_2_Vehicle". The search repeats each frame until the
				// object is found.
				string targetName = "Player_" + trackVehichleNo.ToString () + "_Vehicle";
				cameraTarget = GameObject.Find (targetName);
			}
			if (cameraTarget)
				transform.LookAt(cameraTarget.transform.position);
		}
	}
	
	private void RecieveTarget(int target)
	{
		trackVehichleNo = target;
	}
}
