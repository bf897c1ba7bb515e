// Stand-in for the SuperSplines SplineUtilities helpers: WrapValue keeps a value within start..end,
// clamping it or looping it round as the WrapMode says.
using UnityEngine;

namespace SplineUtilities
{
	public static class SplineUtils
	{
		public static float WrapValue(this float v, float start, float end, WrapMode wMode)
		{
			if (wMode == WrapMode.Loop)
				return start + Mathf.Repeat(v - start, end - start);
			return Mathf.Clamp(v, start, end);
		}
	}
}
