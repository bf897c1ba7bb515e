// Stand-in for the scene manager plug-in's SMGameEnvironment: the one instance, holding the scene
// manager.
public class SMGameEnvironment
{
	static SMGameEnvironment s_instance;

	public static SMGameEnvironment Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new SMGameEnvironment();
			return s_instance;
		}
	}

	public SMSceneManager SceneManager { get; } = new SMSceneManager();
}
