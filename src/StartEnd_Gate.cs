/*
 * Finds where the start/finish gate lies on the tagged racing spline and broadcasts that fraction
 * once from Start on START_END_PARAM_MESSAGE. After that, each rigidbody whose collider leaves the
 * trigger sends START_END_LAP_MESSAGE with the rigidbody's object.
 */
using UnityEngine;


public class StartEnd_Gate : MonoBehaviour
{
    public ValtaToSplineData wwSplineData;
    private float paramatisedValueOnSpline;

	void Start(){
        // Find the racing wonkey woo tag
        GameObject go = GameObject.FindGameObjectWithTag("RacingSplineValtaTo");
        if (go)
        {
            wwSplineData = go.GetComponent<ValtaToSplineData>();
            // Samples 7.5 units along the gate's forward direction rather than its centre, so the
            // nearest spline index lies just beyond the gate.
            Vector3 point = transform.position + transform.forward * 7.5f;
            int index = wwSplineData.GetNearestIndex(point);
            // Index over length gives the fraction, so index 100 of 400 is 0.25. If no spline
            // carries the tag, the fraction stays 0 and 0 is broadcast.
            paramatisedValueOnSpline = (float)index / wwSplineData.GetLength();
            Debug.Log("Start nearest index is " + index + " param is " + paramatisedValueOnSpline + " length = " + wwSplineData.GetLength());
        }

        // Set the P value correctly acting softly as a gate function
        Messenger<float>.Broadcast(Config.START_END_PARAM_MESSAGE, paramatisedValueOnSpline);
    }

    // Update is called once per frame
    void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody)
        {
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody)
        {
            Debug.Log("Sending START_END_LAP_MESSAGE message");
            Messenger<GameObject>.Broadcast(Config.START_END_LAP_MESSAGE, other.attachedRigidbody.transform.gameObject);
        }

    }

}
