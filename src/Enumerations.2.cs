/// <summary>
/// A single mesh axis that a modifier acts along.
/// </summary>
public enum MegaAxis
{
	X,
	Y,
	Z,
}

/// <summary>
/// Whether a broadcast message needs at least one listener.
/// </summary>
public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}
