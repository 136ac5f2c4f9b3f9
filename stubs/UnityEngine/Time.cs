// Stand-in for the Unity engine: Time, advanced by the frame loop.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_timeScale = 1f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
			// Grows only by the frame's dt, unlike Unity, where it follows the wall clock.
			realtimeSinceStartup += dt;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void ResetTime()
		{
			s_timeScale = 1f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
		}
	}
}
