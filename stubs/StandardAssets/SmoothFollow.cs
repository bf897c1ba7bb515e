// Stand-in for Unity's Standard Assets camera script SmoothFollow: in LateUpdate the camera moves
// behind `target` at `distance` and `height`, turning and rising with damping, and looks at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	void LateUpdate()
	{
		if (!target)
			return;
		float wantedAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float angle = transform.eulerAngles.y;
		// Mathf.LerpAngle: the short way round.
		float turn = Mathf.Repeat(wantedAngle - angle, 360f);
		if (turn > 180f)
			turn -= 360f;
		angle += turn * Mathf.Clamp01(rotationDamping * Time.deltaTime);
		float currentHeight = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);
		Vector3 position = target.position - Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
		transform.position = new Vector3(position.x, currentHeight, position.z);
		transform.LookAt(target.position);
	}
}
