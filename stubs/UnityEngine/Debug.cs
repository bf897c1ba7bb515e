// Stand-in for UnityEngine.Debug (Unity 4): Log goes to standard output, LogError to standard
// error; lines drawn in the editor are not drawn.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
