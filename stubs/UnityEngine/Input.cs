// Plain stand-in for the Unity engine (not the engine): Input and KeyCode, fed by the host (HostInput.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace,
		Tab,
		Return,
		Escape,
		Space,
		Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow,
		PageUp,
		PageDown,
		KeypadEnter,
		LeftShift,
		RightShift
	}

	public static class Input
	{
		// Key names for GetKeyDown(string): letters as themselves, the rest from this table.
		static readonly string[] names = { "backspace", "tab", "return", "escape", "space", "delete", "up", "down", "right", "left", "page up", "page down", "enter", "left shift", "right shift" };
		static readonly KeyCode[] namedKeys = { KeyCode.Backspace, KeyCode.Tab, KeyCode.Return, KeyCode.Escape, KeyCode.Space, KeyCode.Delete, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.PageUp, KeyCode.PageDown, KeyCode.KeypadEnter, KeyCode.LeftShift, KeyCode.RightShift };

		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<int> clicked = new HashSet<int>();
		// Mouse buttons the host holds down across frames (a drag).
		internal static HashSet<int> mouseHeld = new HashSet<int>();
		static string typed = "";

		// Mouse point in GUI coordinates (origin top left); axes and buttons as the host set them.
		internal static Vector2 mouse;
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Dictionary<string, bool> buttons = new Dictionary<string, bool>();

		// Queued by the host for the next frame.
		internal static List<KeyCode> pendingPress = new List<KeyCode>();
		internal static Dictionary<KeyCode, bool> pendingHold = new Dictionary<KeyCode, bool>();
		internal static string pendingTyped = "";
		internal static List<Event> pendingEvents = new List<Event>();

		// This frame's mouse and key events, for the GUI passes.
		internal static List<Event> events = new List<Event>();

		public static float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		public static bool GetButton(string buttonName)
		{
			bool value;
			buttons.TryGetValue(buttonName, out value);
			return value;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key) || pressed.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyFromName(name));
		}

		public static bool GetMouseButtonDown(int button)
		{
			return clicked.Contains(button);
		}

		public static string inputString
		{
			get { return typed; }
		}

		// Bottom-left origin, as the engine gives it.
		public static Vector3 mousePosition
		{
			get { return new Vector3(mouse.x, Screen.height - mouse.y, 0); }
		}

		internal static KeyCode KeyFromName(string name)
		{
			int i = Array.IndexOf(names, name);
			if (i >= 0)
			{
				return namedKeys[i];
			}
			if (name.Length == 1 && char.IsLetter(name[0]))
			{
				return (KeyCode)Enum.Parse(typeof(KeyCode), name.ToUpperInvariant());
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// Applies the input the host queued for this frame.
		internal static void BeginFrame()
		{
			down.Clear();
			pressed.Clear();
			clicked.Clear();
			events = pendingEvents;
			pendingEvents = new List<Event>();
			foreach (KeyValuePair<KeyCode, bool> h in pendingHold)
			{
				if (h.Value && !held.Contains(h.Key))
				{
					down.Add(h.Key);
					events.Add(new Event { type = EventType.KeyDown, keyCode = h.Key, mousePosition = mouse });
				}
				if (h.Value)
				{
					held.Add(h.Key);
				}
				else
				{
					held.Remove(h.Key);
				}
			}
			pendingHold.Clear();
			foreach (KeyCode k in pendingPress)
			{
				down.Add(k);
				pressed.Add(k);
			}
			pendingPress.Clear();
			typed = pendingTyped;
			pendingTyped = "";
			foreach (Event e in events)
			{
				if (e.type == EventType.MouseDown)
				{
					clicked.Add(e.button);
				}
			}
		}

		internal static void Reset()
		{
			held.Clear();
			mouseHeld.Clear();
			down.Clear();
			pressed.Clear();
			clicked.Clear();
			typed = "";
			mouse = new Vector2(0, 0);
			axes.Clear();
			buttons.Clear();
			pendingPress.Clear();
			pendingHold.Clear();
			pendingTyped = "";
			pendingEvents.Clear();
			events.Clear();
			GUIHost.Reset();
		}
	}
}
