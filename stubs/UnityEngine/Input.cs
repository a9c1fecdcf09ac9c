// Stands in for UnityEngine.Input: mouse, touches and keys as the host program sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

	public partial struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static partial class Input
	{
		internal static Vector3 sMouse;
		internal static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>(), sKeysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return sMouse; } }
		public static int touchCount { get { return Engine.Touches.Count; } }
		public static Touch GetTouch(int i) { return Engine.Touches[i]; }
		public static bool GetKeyDown(KeyCode k) { return sKeysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return sKeysUp.Contains(k); }
		// a phone: touches, no mouse buttons
		public static bool GetMouseButtonDown(int b) { return false; }
		public static bool GetMouseButtonUp(int b) { return false; }

		// a key pressed for one frame is released the next
		internal static void EndFrame()
		{
			sKeysUp = sKeysDown;
			sKeysDown = new HashSet<KeyCode>();
		}
		internal static void Reset() { sMouse = Vector3.zero; sKeysDown.Clear(); sKeysUp.Clear(); }
	}
}
