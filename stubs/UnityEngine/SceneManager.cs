// Stand-in for the Unity engine: SceneManager and Scene (the active scene's name).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string _name;

		internal Scene(string name)
		{
			_name = name;
		}

		public string name
		{
			get { return _name; }
		}
	}

	public static class SceneManager
	{
		private static string s_activeName = "";

		public static Scene GetActiveScene()
		{
			return new Scene(s_activeName);
		}

		public static void SetActiveSceneName(string name)
		{
			s_activeName = name;
		}

		internal static void ResetScene()
		{
			s_activeName = "";
		}
	}
}
