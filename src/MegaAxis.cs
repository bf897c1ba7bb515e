/// <summary>
/// Three named axes, X, Y and Z, valued 0, 1, 2.
/// </summary>
public enum MegaAxis
{
	X,
	Y,
	Z,
}
