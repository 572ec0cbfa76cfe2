// Stand-in for the Unity engine: Input (mouse, one touch and keys, set by the host).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool held, began, ended, moved;
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;

		// Host: the pointer at a screen position, held down or not; the touch follows it.
		public static void SetMouse(Vector3 screenPos, bool down)
		{
			moved = held && down && screenPos != mousePosition;
			mousePosition = screenPos;
			if (down && !held) began = true;
			if (!down && held) ended = true;
			held = down;
		}

		// Host: a key pressed this frame; it is released (GetKeyUp) the next frame.
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

		public static float GetAxis(string axisName) { return axisName == "Fire1" && held ? 1f : 0f; }

		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && ended; }

		public static int touchCount { get { return held || ended ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			return new Touch
			{
				position = new Vector2(mousePosition.x, mousePosition.y),
				phase = began ? TouchPhase.Began : ended ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary
			};
		}

		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		internal static void EndFrame()
		{
			began = ended = moved = false;
			released = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			EndFrame();
			EndFrame();
			held = false;
			mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public enum KeyCode
	{
		Escape = 27
	}
}
