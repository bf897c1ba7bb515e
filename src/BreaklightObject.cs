/*
 * Holds the light object whose material BreakLightController swaps.
 */
using UnityEngine;

public class BreaklightObject : MonoBehaviour 
{
	public GameObject breaklightObject;
}
