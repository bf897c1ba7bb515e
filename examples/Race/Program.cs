// The host example: it does the engine's part (registers the scenes, runs the frames) and the
// user's part, which the argument picks:
//   start   the game starts: the splash screen, then the menu.
using System;
using UnityEngine;

namespace Race
{
	public static class Program
	{
		const float k_frame = 0.02f;
		static int s_level = -1;

		public static int Main(string[] args)
		{
			string what = args.Length > 0 ? args[0] : "start";
			Scenes.Register();
			Host.Start();
			switch (what)
			{
			case "start":
				Run(4f);
				break;
			default:
				Console.Error.WriteLine("unknown: " + what + " (try: start)");
				return 1;
			}
			return 0;
		}

		/// Steps frames for that many seconds of real time, telling each level that loads.
		static void Run(float seconds)
		{
			for (float t = 0f; t < seconds; t += k_frame)
			{
				if (Application.loadedLevel != s_level)
				{
					s_level = Application.loadedLevel;
					Console.WriteLine("[host] t=" + Time.time.ToString("F2") + " s: level " + s_level + " (" + Application.loadedLevelName + ") loaded");
				}
				Host.Step(k_frame);
			}
		}
	}
}
