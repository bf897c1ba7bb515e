/*
 * Trigger volume on the track that works in two steps: a rigidbody entering it is broadcast as a
 * vehicle reset, and the same rigidbody leaving it sends the sector 1 lap message.
 */
using UnityEngine;

public class ResetOnTrack : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnTriggerEnter(Collider other)
    {
        // Colliders with no attached rigidbody are ignored here and on exit.
        if (other.attachedRigidbody)
        {
            Debug.Log("Resetting the vehicle");
            // The listener gets the object that owns the rigidbody, not the child object whose
            // collider touched the trigger.
            Messenger<GameObject>.Broadcast(Config.RESET_VEHICLE_ON_TRACK, other.attachedRigidbody.transform.gameObject);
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
