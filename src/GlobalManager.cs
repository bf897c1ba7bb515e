using UnityEngine;

/// <summary>
/// Base of a manager that lives for the whole game. The first one is kept across level loads and
/// initialised once; a copy in a scene that is loaded again destroys itself.
/// </summary>
public class GlobalManager<T> : MonoBehaviour where T : GlobalManager<T>
{
	private static T m_instance;

	/// <summary>
	/// The live manager, looked up in the scene when it is not known yet.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = (T)FindObjectOfType(typeof(T));
			}
			return m_instance;
		}
	}

	void Awake()
	{
		if (m_instance != null && m_instance != this)
		{
			// Disabled at once, so the copy never listens before it goes.
			enabled = false;
			Destroy(gameObject);
			return;
		}
		m_instance = (T)this;
		DontDestroyOnLoad(gameObject);
		Init();
	}

	protected virtual void Init()
	{
	}
}
