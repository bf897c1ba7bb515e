using UnityEngine;

/// <summary>
/// The entries are plain serializable classes and get no Unity calls of their own, so this forwards
/// Start and Update.
/// </summary>
public class MultipleMaterialReplacementAnimator : MonoBehaviour {

    [SerializeField]
    MMObject[] mmObjects;
	// Use this for initialization
	void Start ()
    {
	    
        foreach(MMObject mmObject in mmObjects)
        {
            mmObject.Start();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        foreach (MMObject mmObject in mmObjects)
        {
            mmObject.Update();
        }
	}
}
