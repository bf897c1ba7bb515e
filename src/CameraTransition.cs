/*
 * Flies a camera along a chain of splines and then removes it. Awake moves the parent to the
 * StartPosition_6 object when the game mode is not the default one, and destroys the object
 * otherwise. Update walks through the splines in order and destroys the object after the last one.
 */
using UnityEngine;
using SplineUtilities;

public class CameraTransition : MonoBehaviour
{
	private int currentSpline;
	public Spline[] splines;
	public Vector3[] rotations;
	public float passedTime;
	private bool isDead;
	
	public float speed = 1;
	
	private bool findingObject = true;
	public bool isDebug = true;
	
	void Awake()
	{
			if(GlobalManager<OverallGameController>.Instance.GetGameMode() != default(Config.GameModes))
			{
				GameObject startPosition = GameObject.Find("StartPosition_6");

				if(startPosition != null)
				{
					transform.parent.position = startPosition.transform.position;//move camera to the start location
					transform.parent.rotation = startPosition.transform.rotation;
					findingObject = false;
				}
			}
			else
			{
				Destroy (gameObject);
			}
	}
    void Update ()
	{
        // While findingObject is still true, because no start position was found, nothing moves
        // unless isDebug is set.
        if (findingObject == true && isDebug == false)
		{
		}
		else if (!isDead)
		{
			passedTime += Time.deltaTime * speed;
            float splineTime = passedTime.WrapValue(0, 1, WrapMode.Clamp);
            transform.position = splines[currentSpline].GetPositionOnSpline(splineTime);
            transform.rotation = splines[currentSpline].GetOrientationOnSpline(splineTime);

            // With speed 1, each spline lasts about 0.99 seconds before the next one starts from
            // its beginning.
            if(passedTime > 0.99)
            {
                passedTime = 0;
                currentSpline++;
                if (currentSpline == splines.Length)
                {
                    isDead = true;

                    Destroy(gameObject);
                }
                else
                {
                    transform.position = splines[currentSpline].GetPositionOnSpline(passedTime);
                    transform.rotation = splines[currentSpline].GetOrientationOnSpline(passedTime);
                    // Entering spline n applies rotations[n] to the Camera child, so rotations
                    // needs at least as many entries as splines.
                    transform.FindChild("Camera").transform.localRotation = Quaternion.Euler(rotations[currentSpline]);
                }
            }
		}
    }
}
