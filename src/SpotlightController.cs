/*
 * Replaces the object's children with one new searchlight instance per configured entry, centred
 * on the object. It passes each instance to its entry and updates every entry each frame.
 */
using UnityEngine;

public class SpotlightController : MonoBehaviour {

    [SerializeField]
    Searchlight[] searchlights;

    [SerializeField]
    GameObject searchlightPrefab;

	// Use this for initialization
	void Start ()
    {
        foreach (Transform t in transform)
        {
            // Clearing the old children first leaves only the instances created below.
            Destroy(t.gameObject);
        }
        foreach (Searchlight searchlight in searchlights)
        {
            GameObject searchlightObject = Instantiate(searchlightPrefab, transform.position, Quaternion.identity) as GameObject;
            searchlightObject.transform.parent = transform;
            searchlightObject.transform.localPosition = Vector3.zero;
            // The entry's Start must run before its first Update, since Update moves this object.
            searchlight.Start(searchlightObject);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        foreach (Searchlight searchlight in searchlights)
        {
            searchlight.Update();
        }
	}
}
