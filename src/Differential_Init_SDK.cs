/*
 * Setup data for differentials: Differential.Init copies the slip level, link count and each
 * link's torque radius.
 */
using UnityEngine;

public class RotatableDiff_Init_SDK
{
	public int m_index;
	public float m_torqueRadius;
	public Rotatable m_rotatable;
	public int m_rType;
}

public class Differential_Init_SDK 
{
	public RotatableDiff_Init_SDK[] m_rotatableInit;
	public float m_lsdLevel;
	public int m_numRotatables;
	
}

public class Main_Diff_Init_SDK
{
	public Differential_Init_SDK[] m_diffs;
	private int m_numDiffs = 0;
}
