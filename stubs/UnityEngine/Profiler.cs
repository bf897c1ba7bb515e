// Stand-in for UnityEngine.Profiler (Unity 4): the managed heap in use.
using System;

namespace UnityEngine
{
	public sealed class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
	}
}
