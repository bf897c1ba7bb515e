using UnityEngine;

/// <summary>
/// The grid slot of a start position marker, matched against a race config's Start_Pos.
/// </summary>
public class StartPositionValue : MonoBehaviour
{
	public int startPosition;
}
