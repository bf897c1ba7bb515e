// Stand-in for UnityEngine.Time (Unity 4). The host advances it by the frame step it is given, not
// by the wall clock, so runs repeat exactly.
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_time;
		static float s_deltaTime;
		static float s_fixedTime;
		static float s_realtime;
		static bool s_inFixedStep;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = 0.02f;

		public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
		public static float realtimeSinceStartup { get { return s_realtime; } }

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		internal static void BeginFrame(float dt)
		{
			s_realtime += dt;
			// The whole step becomes the frame's delta here, whereas Unity caps Time.deltaTime at
			// Time.maximumDeltaTime.
			s_deltaTime = dt * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void BeginFixedStep()
		{
			s_fixedTime += s_fixedDeltaTime;
			s_inFixedStep = true;
		}

		internal static void EndFixedStep()
		{
			s_inFixedStep = false;
		}

		internal static void Reset()
		{
			s_time = s_deltaTime = s_fixedTime = s_realtime = 0f;
			s_inFixedStep = false;
			s_timeScale = 1f;
			s_fixedDeltaTime = 0.02f;
		}
	}
}
