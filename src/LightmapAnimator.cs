using UnityEngine;

/// <summary>
/// The entries are plain serializable classes, so Unity gives them no Start or Update of their own;
/// this forwards both.
/// </summary>
public class LightmapAnimator : MonoBehaviour {

    [SerializeField]
    AnimatedLightObject[] lightObjects;
	// Use this for initialization
	void Start ()
    {
        foreach(AnimatedLightObject lightObject in lightObjects)
        {
            lightObject.Start();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        foreach (AnimatedLightObject lightObject in lightObjects)
        {
            lightObject.Update();
        }
	}
}
