// Stand-in for UnityEngine.Gizmos (Unity 4): editor drawing; nothing is drawn, each cube is recorded
// with its colour so a test can see it.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Gizmos
	{
		internal struct Cube
		{
			public Vector3 center;
			public Vector3 size;
			public Color color;
		}

		internal static readonly List<Cube> s_cubes = new List<Cube>();

		public static Color color { get; set; } = Color.white;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
			s_cubes.Add(new Cube { center = center, size = size, color = color });
		}
	}
}
