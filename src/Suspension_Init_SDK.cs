/*
 * Suspension setup values that Suspension.Init passes through its setters, with min and max length
 * giving the range.
 */
using UnityEngine;

public class Suspension_Init_SDK
{
	public float m_compressionDamping;
	public float m_reboundDamping;
	public float m_springConst;
	public float m_springRate;
	public float m_sprungMass;
	public Vector3 m_axis = new Vector3(0f,-1f,0f);
	public float m_minLength;
	public float m_maxLength;
	public float m_preload;
	public float m_maxForce;
	public float m_currLength;
}
