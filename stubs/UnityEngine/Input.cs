// Stands in for UnityEngine.Input: keys, axes and touches as the Player feeds them (see Engine.KeyDown, SetAxis, Tap).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static HashSet<KeyCode> s_setDown = new HashSet<KeyCode>();
		internal static Dictionary<string, float> s_dicAxis = new Dictionary<string, float>();
		internal static List<Touch> s_listTouches = new List<Touch>();

		// A key pressed for one frame is down and held during that frame.
		public static bool GetKeyDown(KeyCode key)
		{
			return s_setDown.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return s_setDown.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float f;
			return s_dicAxis.TryGetValue(axisName, out f) ? f : 0f;
		}

		public static int touchCount
		{
			get { return s_listTouches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_listTouches[index];
		}

		// A tap (the Player's `click` on an object in the world): a finger comes down on that screen point for one
		// frame and lifts in the next.
		public static void Tap(Vector2 position)
		{
			Touch touch = new Touch();
			touch.position = position;
			touch.phase = TouchPhase.Began;
			s_listTouches.Add(touch);
		}

		internal static void EndFrame()
		{
			s_setDown.Clear();
			s_dicAxis.Clear();
			s_listTouches.RemoveAll(touch => touch.phase == TouchPhase.Ended);
			for (int i = 0; i < s_listTouches.Count; ++i)
			{
				Touch touch = s_listTouches[i];
				touch.phase = TouchPhase.Ended;
				s_listTouches[i] = touch;
			}
		}

		internal static void Clear()
		{
			EndFrame();
			s_listTouches.Clear();
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	// Unity's numeric values: the code casts (KeyCode)97 and (KeyCode)115.
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		A = 97,
		R = 114,
		S = 115,
	}
}
