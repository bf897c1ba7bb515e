// Stand-in for UnityEngine.Physics (Unity 4). The host calls Simulate once per fixed step.
namespace UnityEngine
{
	public sealed class Physics
	{
		internal static void Simulate(float dt)
		{
		}
	}
}
