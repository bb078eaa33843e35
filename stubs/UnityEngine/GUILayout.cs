// Plain stand-in for the Unity engine (not the engine): GUILayout, a plain layout that stacks controls in rows and columns.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal string kind;
		internal float value;

		internal GUILayoutOption(string kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	public static class GUILayout
	{
		// An open row or column: screen position of its corner, the size used so far, and its options.
		class Group
		{
			internal bool horizontal;
			internal float x, y, w, h;
			internal GUILayoutOption[] options = new GUILayoutOption[0];
			// Clip depth of an implicit group (layout outside any area), else -1.
			internal int root = -1;
		}

		static Stack<Group> groups = new Stack<Group>();

		internal static void ResetState()
		{
			groups.Clear();
		}

		// Drops the implicit groups of a clip that ended.
		internal static void DropRoots(int depth)
		{
			while (groups.Count > 0 && groups.Peek().root > depth)
			{
				groups.Pop();
			}
		}

		// The open group; outside any area an implicit column starts at the current group's corner.
		static Group Current()
		{
			if (groups.Count == 0 || (groups.Peek().root >= 0 && groups.Peek().root != GUI.depth))
			{
				Group g = new Group();
				g.x = GUI.ox;
				g.y = GUI.oy;
				g.root = GUI.depth;
				groups.Push(g);
			}
			return groups.Peek();
		}

		static Vector2 Sized(Vector2 size, GUILayoutOption[] options)
		{
			foreach (GUILayoutOption o in options)
			{
				switch (o.kind)
				{
					case "Width": size.x = o.value; break;
					case "Height": size.y = o.value; break;
					case "MinWidth": size.x = Math.Max(size.x, o.value); break;
					case "MinHeight": size.y = Math.Max(size.y, o.value); break;
				}
			}
			return size;
		}

		// Takes the next w x h of the open group and gives its screen rect.
		static Rect Place(float w, float h)
		{
			Group g = Current();
			Rect r;
			if (g.horizontal)
			{
				r = new Rect(g.x + g.w, g.y, w, h);
				g.w += w;
				g.h = Math.Max(g.h, h);
			}
			else
			{
				r = new Rect(g.x, g.y + g.h, w, h);
				g.h += h;
				g.w = Math.Max(g.w, w);
			}
			return r;
		}

		static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Vector2 size = Sized(style.CalcSize(content), options);
			return Place(size.x, size.y);
		}

		// Corner of the next element of the open group.
		static Group Open(bool horizontal, float sx, float sy, GUILayoutOption[] options)
		{
			Group parent = Current();
			Group g = new Group();
			g.horizontal = horizontal;
			g.x = (parent.horizontal ? parent.x + parent.w : parent.x) - sx;
			g.y = (parent.horizontal ? parent.y : parent.y + parent.h) - sy;
			g.options = options;
			groups.Push(g);
			return g;
		}

		// Closes the open group and gives it its room in the parent.
		static void Close()
		{
			Group g = groups.Pop();
			Vector2 size = Sized(new Vector2(g.w, g.h), g.options);
			Place(size.x, size.y);
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption("Width", width);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption("Height", height);
		}

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption("MinWidth", minWidth);
		}

		public static GUILayoutOption MinHeight(float minHeight)
		{
			return new GUILayoutOption("MinHeight", minHeight);
		}

		public static void BeginArea(Rect screenRect, string text)
		{
			BeginArea(screenRect, new GUIContent(text), GUIStyle.none);
		}

		public static void BeginArea(Rect screenRect, string text, GUIStyle style)
		{
			BeginArea(screenRect, new GUIContent(text), style);
		}

		// An area is a group (GUI.* inside it are relative to it) holding a column inside the style's padding.
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
		{
			Rect r = GUI.ToScreen(screenRect);
			if (content.text != "" || style != GUIStyle.none)
			{
				GUIHost.Control("Area", r, content, style, false);
			}
			GUI.PushClip(r.x, r.y, r.width, r.height, 0, 0);
			Group g = new Group();
			g.x = r.x + style.padding.left;
			g.y = r.y + style.padding.top;
			groups.Push(g);
		}

		public static void EndArea()
		{
			groups.Pop();
			GUI.PopClip();
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			Open(true, 0, 0, options);
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
			Open(true, 0, 0, options);
		}

		public static void EndHorizontal()
		{
			Close();
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
			Open(false, 0, 0, options);
		}

		public static void EndVertical()
		{
			Close();
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return BeginScrollView(scrollPosition, GUIStyle.none, GUIStyle.none, options);
		}

		// A column moved by the scroll position, seen through a clip of the options' size (unbounded without them).
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options)
		{
			Group g = Open(false, scrollPosition.x, scrollPosition.y, options);
			Vector2 size = Sized(new Vector2(1e6f, 1e6f), options);
			GUI.PushClip(g.x + scrollPosition.x, g.y + scrollPosition.y, size.x, size.y, scrollPosition.x, scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			GUI.PopClip();
			Close();
		}

		public static void Space(float pixels)
		{
			Group g = Current();
			if (g.horizontal)
			{
				g.w += pixels;
			}
			else
			{
				g.h += pixels;
			}
		}

		// The plain layout has no second pass to share out spare room: a flexible space takes none.
		public static void FlexibleSpace()
		{
			Place(0, 0);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return Button(new GUIContent(text), GUI.skin.button, options);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return Button(new GUIContent(text), style, options);
		}

		public static bool Button(GUIContent content, params GUILayoutOption[] options)
		{
			return Button(content, GUI.skin.button, options);
		}

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUIHost.Control("Button", Place(content, style, options), content, style, false);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Label(new GUIContent(text), style, options);
		}

		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			GUIHost.Control("Label", Place(content, style, options), content, style, false);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return Toggle(value, new GUIContent(text), GUI.skin.GetStyle("toggle"), options);
		}

		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
		{
			return Toggle(value, content, GUI.skin.GetStyle("toggle"), options);
		}

		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return value != GUIHost.Control("Toggle", Place(content, style, options), content, style, value);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return HorizontalSlider(value, leftValue, rightValue, GUI.skin.GetStyle("horizontalslider"), GUI.skin.GetStyle("horizontalsliderthumb"), options);
		}

		// 100 x 20 unless the options say otherwise.
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			Vector2 size = Sized(new Vector2(100, 20), options);
			return GUIHost.Slider(Place(size.x, size.y), value, leftValue, rightValue, slider);
		}
	}
}
