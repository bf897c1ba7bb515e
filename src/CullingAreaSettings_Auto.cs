/*
 * Serializable pairing of a culling area script with its culling options.
 */
using UnityEngine;

[System.Serializable]
public class CullingAreaSettings_Auto
{
	public CullingArea_Auto script;
	
	public CullingOptions_Auto cullingOptions;
}
