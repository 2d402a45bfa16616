// Stand-in for the Unity engine (a host program, not rebuilt): attributes, small enums, keyboard/mouse/touch input
// (static state that start/ or a test drives; nothing pressed by default), Screen, Event, TouchScreenKeyboard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	// The engine adds the named component when the class is added to a GameObject.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum AndroidActivityIndicatorStyle { Large = 0 }
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }
	public enum EventType { KeyDown = 4 }
	public enum TouchScreenKeyboardType { NamePhonePad = 6 }
	public enum KeyCode {
		None = 0, Backspace = 8, Escape = 27,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0 = 323
	}

	public struct Touch {
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	// Driven from outside: SetKey presses or releases; GetKeyDown/GetKeyUp hold until NextFrame ends the frame.
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool touchSupported { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static void SetKey(KeyCode k, bool pressed) {
			if (pressed && held.Add(k)) down.Add(k);
			if (!pressed && held.Remove(k)) up.Add(k);
		}
		public static void NextFrame() { down.Clear(); up.Clear(); }
	}

	public static class Screen {
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	// The GUI event being handled; whoever calls OnGUI sets current.
	public class Event {
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public bool isKey { get { return type == EventType.KeyDown; } }
	}

	// No on-screen keyboard here: Open records the request; text and done are set by whoever plays the user.
	public class TouchScreenKeyboard {
		static TouchScreenKeyboard last;
		public static bool hideInput { get; set; }
		public static bool visible { get { return last != null && !last.done; } }
		public static Rect area { get { return new Rect(0, 0, 0, 0); } }
		public string text { get; set; }
		public bool done { get; set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType t, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) {
			return last = new TouchScreenKeyboard { text = text ?? "" };
		}
	}
}
