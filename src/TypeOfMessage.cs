/*
 * Enum choosing whether a message requires a receiver or not.
 */
using UnityEngine;

public enum TypeOfMessage
{
	requireReceiver,
	dontRequireReceiver,
}
