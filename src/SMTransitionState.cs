/*
 * Enum of three transition phases: in, out and hold.
 */
using UnityEngine;

public enum SMTransitionState
{
	In,
	Out,
	Hold
}
