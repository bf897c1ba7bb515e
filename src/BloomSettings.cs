/*
 * Holds inspector-editable bloom threshold, intensity and blur values for outdoor and indoor use;
 * its own methods do nothing with them.
 */
using UnityEngine;

public class BloomSettings : MonoBehaviour 
{
	public float OutdoorThreshold = 0.1f;
	public float OutdoorIntensity = 0.1f;
	public float OutdoorBlurSize = 1.04f;
	
	public float IndoorThreshold = 0.21f;
	public float IndoorIntensity = 0.21f;
	public float IndoorBlurSize = 1.04f;
	
	void Start () {
	}

	void Update () {
	}
}
