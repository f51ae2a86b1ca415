// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity 4): one pointer driven by the player (Engine.PointerPosition / PointerDown), keys by Engine.KeyDown.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324 }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
		static bool down, wasDown;
		static Vector2 pos, lastPos;

		internal static void BeginFrame()
		{
			down = Engine.PointerDown;
			pos = Engine.PointerPosition;
			frameKeys.Clear();
			frameKeys.UnionWith(pressedKeys);
			pressedKeys.Clear();
		}
		internal static void EndFrame()
		{
			wasDown = down;
			lastPos = pos;
		}

		public static Vector3 mousePosition { get { return new Vector3(pos.x, pos.y, 0f); } }
		/// <summary>
		/// Only button 0 is ever reported, where Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }

		public static int touchCount { get { return down || wasDown ? 1 : 0; } }
		/// <summary>
		/// The index is ignored, and every call returns the one pointer touch; Unity throws for an
		/// index outside the current touches.
		/// </summary>
		public static Touch GetTouch(int index)
		{
			Touch t = new Touch();
			t.position = pos;
			t.deltaTime = Time.deltaTime;
			if (down && !wasDown) t.phase = TouchPhase.Began;
			else if (!down) t.phase = TouchPhase.Ended;
			else if (pos != lastPos) t.phase = TouchPhase.Moved;
			else t.phase = TouchPhase.Stationary;
			return t;
		}
	}

	// Stand-in for UnityEngine.TouchScreenKeyboard (Unity 4): the player's `type TEXT` command fills in the text and finishes.
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		public static bool hideInput { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			current = new TouchScreenKeyboard { text = text ?? "", active = true };
			return current;
		}

		internal static void Typed(string text)
		{
			if (current == null) current = new TouchScreenKeyboard();
			current.text = text;
			current.done = true;
			current.active = false;
		}
	}
}
