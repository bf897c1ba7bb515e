/*
 * Two enums with identical members for level and group status.
 */
using UnityEngine;

public enum SMLevelStatus
{
	New,
	Open,
	Visited,
	Done
}

public enum SMGroupStatus
{
	New,
	Open,
	Visited,
	Done
}
