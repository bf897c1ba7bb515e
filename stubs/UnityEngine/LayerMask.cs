// Stand-in for UnityEngine.LayerMask (Unity 4): a bit per layer, as an int.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
