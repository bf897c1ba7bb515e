// Stand-in for UnityEngine.Random (Unity 4): seeded the same on every start, so runs repeat.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_random = new System.Random(0);

		/// A float in [min, max].
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}

		internal static void Reset()
		{
			s_random = new System.Random(0);
		}
	}
}
