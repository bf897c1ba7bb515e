using UnityEngine;

public class SpotlightController : MonoBehaviour {

    [SerializeField]
    Searchlight[] searchlights;

    [SerializeField]
    GameObject searchlightPrefab;

	// Use this for initialization
	void Start ()
    {
        // Existing children are removed first so only the lights spawned here stay under this
        // object.
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        foreach (Searchlight i in searchlights)
        {
            // One prefab instance per entry, placed at this object's origin, which its Searchlight
            // then rotates.
            GameObject m = Instantiate(searchlightPrefab, transform.position, Quaternion.identity) as GameObject;
            m.transform.parent = transform;
            m.transform.localPosition = Vector3.zero;
            i.Start(m);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        foreach (Searchlight i in searchlights)
        {
            i.Update();
        }
	}
}
