/*
 * Enum selecting one of four colour channels, or None.
 */
using UnityEngine;

public enum MegaWeightChannel { Red, Green, Blue, Alpha, None };
