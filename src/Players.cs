using System;

/// <summary>
/// One championship entrant. The per-class arrays use the vehicle class index (0 Super Mini to
/// 3 Formula Force).
/// </summary>
[Serializable]
public class Players
{
	public string playerName;
	public string displayName;
	public int points;
	public int[] pointsClass = new int[4];
	public string[] displayNamesClass = new string[4];
	public int coinsEarnedThisRace;
	public bool ai;
}
