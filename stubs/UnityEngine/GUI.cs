// Stand-in for the Unity engine: immediate-mode GUI; no screen is drawn, the last label is kept.
namespace UnityEngine
{
	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static string lastLabel { get; private set; }

		public static void Label(Rect position, string text, GUIStyle style)
		{
			lastLabel = text;
		}
	}
}
