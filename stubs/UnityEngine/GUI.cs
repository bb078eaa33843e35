// Plain stand-in for the Unity engine (not the engine): GUI, the immediate-mode controls (recorded, not drawn), and ScaleMode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Records the immediate-mode controls through GUIHost instead of drawing them, moving each
	/// rect into screen pixels by the offset of the innermost group or scroll view; PushClip and
	/// PopClip keep a stack of offsets and visible bounds, which ResetState clears before each
	/// pass.
	/// </summary>
	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public static class GUI
	{
		static GUISkin currentSkin;
		static GUISkin defaultSkin;

		public static Color color = Color.white;
		public static string tooltip = "";

		// Screen offset of the current group and the visible part of the screen (x0, y0 to x1, y1).
		internal static float ox, oy, x0, y0, x1, y1;
		static Stack<float[]> clips = new Stack<float[]>();

		// Unset or null gives the plain default skin.
		public static GUISkin skin
		{
			get
			{
				if (currentSkin != null)
				{
					return currentSkin;
				}
				if (defaultSkin == null)
				{
					defaultSkin = new GUISkin();
				}
				return defaultSkin;
			}
			set { currentSkin = value; }
		}

		internal static int depth
		{
			get { return clips.Count; }
		}

		// Before each event pass: no groups, whole screen visible, default skin, color and tooltip.
		internal static void ResetState()
		{
			clips.Clear();
			ox = oy = x0 = y0 = 0;
			x1 = Screen.width;
			y1 = Screen.height;
			currentSkin = null;
			color = Color.white;
			tooltip = "";
		}

		internal static void ResetSkin()
		{
			defaultSkin = null;
		}

		// Opens a clip at the screen rect (x, y, w, h) whose contents are moved by (-sx, -sy).
		internal static void PushClip(float x, float y, float w, float h, float sx, float sy)
		{
			clips.Push(new float[] { ox, oy, x0, y0, x1, y1 });
			x0 = Math.Max(x0, x);
			y0 = Math.Max(y0, y);
			x1 = Math.Min(x1, x + w);
			y1 = Math.Min(y1, y + h);
			ox = x - sx;
			oy = y - sy;
		}

		internal static void PopClip()
		{
			float[] c = clips.Pop();
			ox = c[0];
			oy = c[1];
			x0 = c[2];
			y0 = c[3];
			x1 = c[4];
			y1 = c[5];
			GUILayout.DropRoots(clips.Count);
		}

		internal static Rect ToScreen(Rect r)
		{
			return new Rect(r.x + ox, r.y + oy, r.width, r.height);
		}

		internal static Rect Visible()
		{
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		public static void BeginGroup(Rect position)
		{
			PushClip(position.x + ox, position.y + oy, position.width, position.height, 0, 0);
		}

		public static void EndGroup()
		{
			PopClip();
		}

		// The view rect's corner shows at the top left when the scroll position is zero.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			PushClip(position.x + ox, position.y + oy, position.width, position.height, scrollPosition.x + viewRect.x, scrollPosition.y + viewRect.y);
			// The position comes back unchanged and no scrollbar is shown or used, unlike Unity,
			// where dragging the scrollbars changes it.
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			PopClip();
		}

		public static void Box(Rect position, string text)
		{
			Box(position, new GUIContent(text), skin.GetStyle("box"));
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Box(position, new GUIContent(text), style);
		}

		public static void Box(Rect position, Texture image)
		{
			Box(position, new GUIContent(image), skin.GetStyle("box"));
		}

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			GUIHost.Control("Box", ToScreen(position), content, style, false);
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, new GUIContent(text), skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, new GUIContent(text), style);
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return Button(position, content, skin.button);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return GUIHost.Control("Button", ToScreen(position), content, style, false);
		}

		public static bool RepeatButton(Rect position, string text)
		{
			return RepeatButton(position, new GUIContent(text), skin.button);
		}

		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
		{
			return GUIHost.Control("RepeatButton", ToScreen(position), content, style, false);
		}

		public static void Label(Rect position, string text)
		{
			Label(position, new GUIContent(text), skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Label(position, new GUIContent(text), style);
		}

		public static void Label(Rect position, GUIContent content)
		{
			Label(position, content, skin.label);
		}

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			GUIHost.Control("Label", ToScreen(position), content, style, false);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			return Toggle(position, value, new GUIContent(text), style);
		}

		// A click flips the value.
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			return value != GUIHost.Control("Toggle", ToScreen(position), content, style, value);
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			return GUIHost.Slider(ToScreen(position), value, leftValue, rightValue, slider);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			GUIHost.Control("Texture", ToScreen(position), new GUIContent(image), null, false);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			// The scale mode is ignored in this stub, unlike Unity, where it sets how the image
			// fits the rect.
			DrawTexture(position, image);
		}
	}
}
