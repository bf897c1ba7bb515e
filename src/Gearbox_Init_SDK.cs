/*
 * Gearbox setup values; Gearbox.Init copies all eight ratios, the gear count and the shift
 * settings.
 */
using UnityEngine;

public class Gearbox_Init_SDK 
{
	public float[] m_gearRatio = new float[8];
	public float m_finalDrive;
	public int m_numGears;
	public float m_shiftUpAngVel;
	public float m_shiftDownAngVel;
	public int m_rType;
	public int m_rotatableIndex;
	public Rotatable m_rotatable;
}
