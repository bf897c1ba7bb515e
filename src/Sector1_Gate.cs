/*
 * Marks the end of sector 1: when a rigidbody's collider leaves this trigger, it broadcasts
 * SECTOR_1_LAP_MESSAGE with the rigidbody's object. In Start it also finds where the gate sits
 * along the tagged racing spline, as a fraction of the spline's length, and logs it.
 */
using UnityEngine;


public class Sector1_Gate : MonoBehaviour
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
            // Nearest index divided by length, so index 250 of 1000 gives 0.25; with no tagged
            // spline the value stays 0.
            paramatisedValueOnSpline = (float)index / wwSplineData.GetLength();
        }
        Debug.Log("The Sector 1 is at : " + paramatisedValueOnSpline);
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
            Debug.Log("Sending SECTOR_1_LAP_MESSAGE message");
            Messenger<GameObject>.Broadcast(Config.SECTOR_1_LAP_MESSAGE, other.attachedRigidbody.transform.gameObject);
        }
    }
}
