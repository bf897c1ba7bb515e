/*
 * Internal struct of segment speed bounds, distance, enabled flag, disable distance.
 */
using UnityEngine;

internal struct RaceScriptSegment {

	public float maxTrackSpeed;
	public float minTrackSpeed;

	public float distance;
	public bool  enabled;
	public float disableDistance;
}
