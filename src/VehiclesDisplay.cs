using System;

/// <summary>
/// One vehicle of the garage: its prefab name, class, livery materials (under Liveries/) with
/// their locks, and the prefab of its time-trial ghost.
/// </summary>
[Serializable]
public class VehiclesDisplay
{
	public string name;
	public string className;
	public bool locked;
	public string[] liveries;
	public bool[] liveriesLocked;
	public string timeTrialName;
}
