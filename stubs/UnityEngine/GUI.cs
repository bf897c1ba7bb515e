// Stand-in for UnityEngine.GUI and Screen (Unity 4): nothing is drawn; the labels of the last
// OnGUI pass are kept so a host or test can read what was shown.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUI
	{
		internal static readonly List<string> s_labels = new List<string>();

		public static Color contentColor = Color.white;

		public static void Label(Rect position, string text)
		{
			s_labels.Add(text);
		}
	}

	public sealed class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}
}
