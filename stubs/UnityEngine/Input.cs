// Stand-in for the Unity engine: Input; nothing is pressed or touched unless a test sets it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static readonly bool[] s_mouse = new bool[3];
		private static readonly bool[] s_mouseDown = new bool[3];
		private static readonly bool[] s_mouseUp = new bool[3];
		private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		private static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return s_mouse[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return s_mouseUp[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keysDown.Contains(key);
		}

		// For tests: press or release a mouse button; its Down/Up state lasts until the end of the next frame.
		public static void SetMouseButton(int button, bool pressed)
		{
			if (s_mouse[button] == pressed)
				return;
			s_mouse[button] = pressed;
			if (pressed)
				s_mouseDown[button] = true;
			else
				s_mouseUp[button] = true;
		}

		// For tests: a key pressed down this frame (until the end of the next frame).
		public static void SetKeyDown(KeyCode key)
		{
			s_keysDown.Add(key);
		}

		// For tests: the touches on the screen.
		public static void SetTouches(params Touch[] current)
		{
			s_touches = current ?? new Touch[0];
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < s_mouseDown.Length; i++)
			{
				s_mouseDown[i] = false;
				s_mouseUp[i] = false;
			}
			s_keysDown.Clear();
		}

		internal static void ResetInput()
		{
			EndFrame();
			for (int i = 0; i < s_mouse.Length; i++)
				s_mouse[i] = false;
			s_touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
