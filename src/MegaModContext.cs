/*
 * Struct bundling a bounding box, offset, modifiers reference and game object.
 */
using UnityEngine;

public struct MegaModContext
{
	public MegaBox3	bbox;
	public Vector3	Offset;

	public MegaModifiers mod;

	public GameObject go;
};
