// Stand-in for UnityEngine's Time, Input (touches, mouse, keys), Touch, TouchPhase, KeyCode, Screen and SleepTimeout
// (Unity engine): time is moved by EngineHost.Frame and input is set by the host for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float timeValue, deltaValue, unscaledDeltaValue, realtime;
		internal static int frames;
		static float scale = 1f;

		public static float time => timeValue;
		public static float deltaTime => deltaValue;
		public static float unscaledDeltaTime => unscaledDeltaValue;
		public static float realtimeSinceStartup => realtime;
		public static int frameCount => frames;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		internal static void Advance(float step)
		{
			frames++;
			unscaledDeltaValue = step;
			deltaValue = step * scale;
			timeValue += deltaValue;
			realtime += step;
		}

		internal static void Reset()
		{
			timeValue = deltaValue = unscaledDeltaValue = realtime = 0f;
			frames = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	/// <summary>
	/// Unity's Canceled phase is not defined in this stub, so only these four phases can occur.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	/// <summary>
	/// Only position, delta and phase are carried; Unity's Touch also has fingerId, tapCount and
	/// more.
	/// </summary>
	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Only five key codes are defined here, with Unity's values; Unity's enum holds many more.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27, C = 99, P = 112, UpArrow = 273, DownArrow = 274
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static Vector3 mousePositionValue;

		public static Vector3 mousePosition => mousePositionValue;
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => multiTouchEnabled ? touches.Length : Math.Min(1, touches.Length);
		public static bool GetMouseButton(int button) => buttonsHeld.Contains(button) || buttonsUp.Contains(button) && buttonsDown.Contains(button);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
		public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
		public static bool GetKey(KeyCode key) => keysHeld.Contains(key) || keysDown.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount)
				throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		internal static void SetTouches(Touch[] value) => touches = value ?? new Touch[0];

		internal static void Mouse(Vector3 position, int button, bool down)
		{
			mousePositionValue = position;
			if (down)
			{
				buttonsHeld.Add(button);
				buttonsDown.Add(button);
			}
			else
			{
				buttonsHeld.Remove(button);
				buttonsUp.Add(button);
			}
		}

		internal static void Key(KeyCode key, bool down)
		{
			if (down)
			{
				keysHeld.Add(key);
				keysDown.Add(key);
			}
			else
				keysHeld.Remove(key);
		}

		internal static void EndFrame()
		{
			touches = new Touch[0];
			buttonsDown.Clear();
			buttonsUp.Clear();
			keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			buttonsHeld.Clear();
			keysHeld.Clear();
			mousePositionValue = Vector3.zero;
			multiTouchEnabled = true;
		}
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
		public static float dpi => EngineHost.Dpi;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
