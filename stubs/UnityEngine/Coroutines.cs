// Stand-in for Unity 4's yield instructions: WaitForSeconds (scaled time), Coroutine (a started
// routine another can wait for) and AsyncOperation (a level load or unload). The host runs them.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal object m_wait;
		internal int m_frame;
		internal float m_resumeAt;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;

		public bool isDone { get { return m_isDone; } }
	}
}
