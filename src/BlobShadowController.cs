using UnityEngine;

public class BlobShadowController : MonoBehaviour {

	// Update is called once per frame
	void Update () {

		// Sits at a fixed height above the parent. It faces straight down, using the parent's
		// forward as up so the shadow turns with the vehicle.
		transform.position = transform.parent.position + Vector3.up * 8.246965f;
		transform.rotation = Quaternion.LookRotation (-Vector3.up, transform.parent.forward);

	}
}
