// Stand-in for UnityEngine.WrapMode (Unity 4): how a value past the end of a range is treated.
namespace UnityEngine
{
	public enum WrapMode
	{
		Clamp = 1,
		Loop = 2
	}
}
