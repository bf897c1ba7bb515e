/*
 * Marks the end of sector 2 by broadcasting SECTOR_2_LAP_MESSAGE with the rigidbody's object when
 * its collider leaves the trigger. Start places the gate on the tagged racing spline as a fraction
 * of the spline's length and logs that fraction.
 */
using UnityEngine;


public class Sector2_Gate : MonoBehaviour
{
    public ValtaToSplineData wwSplineData;
    private float paramatisedValueOnSpline;

    void Start()
    {
        GameObject go = GameObject.FindGameObjectWithTag("RacingSplineValtaTo");
        if (go)
        {
            wwSplineData = go.GetComponent<ValtaToSplineData>();
            int index = wwSplineData.GetNearestIndex(transform.position);
            // The float cast keeps the fraction; for example index 600 of 800 gives 0.75. If
            // nothing carries the tag, 0 is logged.
            paramatisedValueOnSpline = (float)index / wwSplineData.GetLength();
        }

        Debug.Log("The Sector 2 is at : " + paramatisedValueOnSpline);
    }

    // Update is called once per frame
    void Update()
    {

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
            Debug.Log("Sending SECTOR_2_LAP_MESSAGE message");
            Messenger<GameObject>.Broadcast(Config.SECTOR_2_LAP_MESSAGE, other.attachedRigidbody.transform.gameObject);
        }
    }
}
