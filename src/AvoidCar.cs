/*
 * Holds data about another car relative to this one: spline and world offsets, relative speed,
 * predictions, size and side constraints. m_AheadBehindAlongside doubles as the validity flag,
 * where NONE means invalid. Reset restores NONE and clears both constraint flags but leaves the
 * distances.
 */
using UnityEngine;

public class AvoidCar 
{
	public enum WHERE
	{
		AHEAD,
		ALONGSIDE,
		BEHIND,
		NONE
	}
		
	public int m_RouteIndex;
	public float m_splineZDist;
	public float m_splineXDist;
	public float m_worldZDist;
    public float m_worldXDist;
	public float m_relativeSpeed;
	public float m_splinePredition;
	public float m_linearPrediction;
	public float m_vehicleLength;
	public float m_vehicleWidth;
	public float m_actualSplineXDist;
	public float m_actualSplineZDist;
	public bool	 m_leftConstraintSet;
	public bool	 m_rightConstraintSet;
	public float m_leftDistance;
	public float m_rightDistance;
	public LogicInfo m_LogicInfo;
	public WHERE m_AheadBehindAlongside = WHERE.NONE;

	public void Reset()
	{
		m_AheadBehindAlongside = WHERE.NONE;
		m_leftConstraintSet = false;
		m_rightConstraintSet = false;
	}
	
	public bool IsValid()
	{
		return m_AheadBehindAlongside != WHERE.NONE;
	}
};
