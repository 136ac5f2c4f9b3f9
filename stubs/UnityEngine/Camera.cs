// Stand-in for the Unity engine: Camera (the main camera is the one tagged MainCamera, made on first use if there is none).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static Camera s_main;

		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public float orthographicSize = 1f;

		// Screen pixels to world: an orthographic view of orthographicSize half-height around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float half = Screen.height * 0.5f;
			float scale = half > 0f ? orthographicSize / half : 0f;
			Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * scale, (position.y - half) * scale, position.z);
			Vector3 s = transform.lossyScale;
			return transform.TransformPoint(new Vector3(local.x / Safe(s.x), local.y / Safe(s.y), local.z / Safe(s.z)));
		}

		private static float Safe(float f)
		{
			return f == 0f ? 1f : f;
		}

		public static Camera main
		{
			get
			{
				if (s_main && s_main.isActiveAndEnabled && s_main.gameObject.tag == "MainCamera")
					return s_main;
				s_main = null;
				foreach (GameObject go in GameObject.s_sceneObjects)
				{
					Camera cam = go._destroyed || go.tag != "MainCamera" ? null : (Camera)go.FindComponent(typeof(Camera));
					if (cam != null && cam.isActiveAndEnabled)
						return s_main = cam;
				}
				// It stands for the camera of the scene that isn't written, so it is a placeholder too.
				GameObject made = new GameObject("Main Camera");
				made.isPlaceholder = true;
				made.tag = "MainCamera";
				return s_main = made.AddComponent<Camera>();
			}
		}
	}
}
