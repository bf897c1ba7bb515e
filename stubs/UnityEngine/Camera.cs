// Stand-in for UnityEngine.Camera (Unity 4): nothing renders; Camera.main is found by its tag.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}
	}
}
