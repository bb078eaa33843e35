// Plain stand-in for the Unity engine (not the engine): the GUI event passes of a frame, the record of the
// controls drawn, and the host's input side (the stand-in's own API, not the engine's).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	// One control drawn in the last frame's Repaint pass; rect in screen pixels, origin top left.
	public class GUIControlInfo
	{
		public string kind;
		public string text;
		public string textureName;
		public string style;
		public Rect rect;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\"{2} ({3}) at {4},{5} {6}x{7}", kind, text,
				textureName != null ? " [" + textureName + "]" : "", style, rect.x, rect.y, rect.width, rect.height);
		}
	}

	internal static class GUIHost
	{
		internal static List<GUIControlInfo> controls = new List<GUIControlInfo>();
		static List<GUIControlInfo> drawn = new List<GUIControlInfo>();

		// Clickable controls of the Layout pass, by order: screen rect and visible part.
		static List<Rect[]> hits = new List<Rect[]>();
		static int clickables, matches, sliders;
		static string lastText;

		// The host's click by text or texture name, and slider values, for the next frame.
		internal static string clickText;
		internal static int clickNth;
		static bool clickPending;
		internal static Dictionary<string, float> pendingSliders = new Dictionary<string, float>();
		static Dictionary<string, float> frameSliders = new Dictionary<string, float>();

		internal static void Reset()
		{
			controls = new List<GUIControlInfo>();
			clickText = null;
			pendingSliders.Clear();
			frameSliders.Clear();
			Host.lastClickHit = false;
			GUI.ResetSkin();
		}

		// A Layout pass, the frame's mouse and key events, then a Repaint pass.
		internal static void RunFrame(Action<Event> callOnGUI)
		{
			List<Event> passes = new List<Event>();
			passes.Add(new Event { type = EventType.Layout, mousePosition = Input.mouse });
			passes.AddRange(Input.events);
			passes.Add(new Event { type = EventType.Repaint, mousePosition = Input.mouse });
			frameSliders = pendingSliders;
			pendingSliders = new Dictionary<string, float>();
			clickPending = clickText != null;
			if (clickPending || Input.events.Exists(m => m.type == EventType.MouseDown))
			{
				Host.lastClickHit = false;
			}
			hits.Clear();
			drawn = new List<GUIControlInfo>();
			foreach (Event e in passes)
			{
				GUI.ResetState();
				GUILayout.ResetState();
				clickables = 0;
				matches = 0;
				sliders = 0;
				lastText = null;
				Event.current = e;
				callOnGUI(e);
				if (e.type == EventType.Layout)
				{
					foreach (Event m in Input.events)
					{
						if (m.type == EventType.MouseDown || m.type == EventType.MouseUp)
						{
							m.target = HitAt(m.mousePosition);
						}
					}
				}
			}
			Event.current = null;
			controls = drawn;
			clickText = null;
		}

		// The last drawn (topmost) clickable control whose visible rect holds the point.
		static int HitAt(Vector2 p)
		{
			for (int i = hits.Count - 1; i >= 0; i--)
			{
				if (Inside(hits[i][0], p) && Inside(hits[i][1], p))
				{
					return i;
				}
			}
			return -1;
		}

		static bool Inside(Rect r, Vector2 p)
		{
			return p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height;
		}

		static void Record(string kind, Rect r, string text, string textureName, GUIStyle style)
		{
			if (Event.current.type == EventType.Repaint)
			{
				drawn.Add(new GUIControlInfo { kind = kind, text = text, textureName = textureName, style = style != null ? style.name : null, rect = r });
			}
		}

		// Records a control (r in screen pixels) and tells whether it takes a click in this pass:
		// a Button on the mouse up, a RepeatButton on the mouse down, or the host's click by name.
		internal static bool Control(string kind, Rect r, GUIContent content, GUIStyle style, bool on)
		{
			Event e = Event.current;
			Texture image = content.image;
			if (image == null && style != null)
			{
				image = on ? style.onNormal.background : style.normal.background;
			}
			string textureName = image != null ? image.name : null;
			Record(kind, r, content.text, textureName, style);
			if (!string.IsNullOrEmpty(content.tooltip) && Inside(r, e.mousePosition))
			{
				GUI.tooltip = content.tooltip;
			}
			if (!string.IsNullOrEmpty(content.text))
			{
				lastText = content.text;
			}
			if (kind != "Button" && kind != "RepeatButton" && kind != "Toggle")
			{
				return false;
			}
			int n = clickables++;
			if (e.type == EventType.Layout)
			{
				hits.Add(new Rect[] { r, GUI.Visible() });
				return false;
			}
			if (n == e.target && (e.type == EventType.MouseDown || e.type == EventType.MouseUp))
			{
				bool down = e.type == EventType.MouseDown;
				e.type = EventType.Used;
				if (down)
				{
					Host.lastClickHit = true;
				}
				return down == (kind == "RepeatButton");
			}
			if (clickPending && (content.text == clickText || textureName == clickText) && matches++ == clickNth)
			{
				clickPending = false;
				Host.lastClickHit = true;
				return true;
			}
			return false;
		}

		// A slider returns the host's value for it in this frame (by order "0", "1", ... or by the text drawn just before it).
		internal static float Slider(Rect r, float value, float left, float right, GUIStyle style)
		{
			float set;
			if (frameSliders.TryGetValue(sliders.ToString(CultureInfo.InvariantCulture), out set) || (lastText != null && frameSliders.TryGetValue(lastText, out set)))
			{
				value = Math.Min(Math.Max(set, Math.Min(left, right)), Math.Max(left, right));
			}
			sliders++;
			Record("Slider", r, value.ToString(CultureInfo.InvariantCulture), null, style);
			return value;
		}
	}

	public static partial class Host
	{
		// Whether a control took the last ClickControl or ClickMouse.
		public static bool lastClickHit;

		// The controls of the last frame's Repaint pass, in drawing order.
		public static List<GUIControlInfo> controls
		{
			get { return GUIHost.controls; }
		}

		// Down in the next frame, held for that frame only.
		public static void PressKey(KeyCode key)
		{
			Input.pendingPress.Add(key);
			Input.pendingEvents.Add(new Event { type = EventType.KeyDown, keyCode = key, mousePosition = Input.mouse });
		}

		// Held from the next frame on (down in that frame) until released.
		public static void HoldKey(KeyCode key, bool down)
		{
			Input.pendingHold[key] = down;
		}

		// Input.inputString of the next frame.
		public static void Type(string text)
		{
			Input.pendingTyped += text;
		}

		public static void SetAxis(string axisName, float value)
		{
			Input.axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool down)
		{
			Input.buttons[buttonName] = down;
		}

		// Screen point in GUI coordinates (origin top left).
		public static void MoveMouse(float x, float y)
		{
			Input.mouse = new Vector2(x, y);
		}

		// Moves the mouse there and clicks in the next frame: a GUI control there takes it, and Input sees the button down.
		public static void ClickMouse(float x, float y, int button = 0)
		{
			MoveMouse(x, y);
			Input.pendingEvents.Add(new Event { type = EventType.MouseDown, mousePosition = Input.mouse, button = button, clickCount = 1 });
			Input.pendingEvents.Add(new Event { type = EventType.MouseUp, mousePosition = Input.mouse, button = button, clickCount = 1 });
		}

		// Presses (true) or releases (false) a mouse button at the mouse point in the next frame; while
		// it is held, the collider it went down on gets OnMouseDrag each frame.
		public static void HoldMouse(bool down, int button = 0)
		{
			if (down)
				Input.mouseHeld.Add(button);
			else
				Input.mouseHeld.Remove(button);
			Input.pendingEvents.Add(new Event { type = down ? EventType.MouseDown : EventType.MouseUp, mousePosition = Input.mouse, button = button, clickCount = 1 });
		}

		// In the next frame the nth control (from 0) whose text or texture name is this one is clicked.
		public static void ClickControl(string textOrTextureName, int nth = 0)
		{
			GUIHost.clickText = textOrTextureName;
			GUIHost.clickNth = nth;
		}

		// In the next frame the slider with this order ("0", "1", ...) or this preceding text returns the value.
		public static void SetSlider(string labelOrOrder, float value)
		{
			GUIHost.pendingSliders[labelOrOrder] = value;
		}

		// The last frame's controls, one a line.
		public static string ScreenText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUIControlInfo c in GUIHost.controls)
			{
				sb.AppendLine(c.ToString());
			}
			return sb.ToString();
		}
	}
}
