using UnityEngine;

/// <summary>
/// The scene's one T, made on a new GameObject when the scene has none.
/// </summary>
public static class UnitySingleton<T> where T : MonoBehaviour
{
	private static T m_instance;

	public static T Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = (T)Object.FindObjectOfType(typeof(T));
				if (m_instance == null)
				{
					m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return m_instance;
		}
	}
}
