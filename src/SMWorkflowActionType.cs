/*
 * Enum of two workflow actions: load next level, load screen.
 */
using UnityEngine;

public enum SMWorkflowActionType
{
	LoadNextLevel,
	LoadScreen
}
