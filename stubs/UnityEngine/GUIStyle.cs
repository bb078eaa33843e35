// Plain stand-in for the Unity engine (not the engine): GUIStyle, GUIStyleState, GUISkin, GUIContent, RectOffset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		internal string text = "";
		internal Texture image;
		internal string tooltip = "";

		public static readonly GUIContent none = new GUIContent("");

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(Texture image)
		{
			this.image = image;
		}
	}

	public class RectOffset
	{
		internal int left;
		internal int right;
		internal int top;
		internal int bottom;

		// The rect shrunk by the offsets on each side.
		public Rect Remove(Rect rect)
		{
			return new Rect(rect.x + left, rect.y + top, rect.width - left - right, rect.height - top - bottom);
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		internal string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public RectOffset padding = new RectOffset();

		public static readonly GUIStyle none = new GUIStyle { name = "none" };

		// A style name stands for that style of the current skin.
		public static implicit operator GUIStyle(string styleName)
		{
			return GUI.skin.GetStyle(styleName);
		}

		// Plain size: 8 px per character of the longest line, 20 px per line, the image beside the text, plus padding.
		public Vector2 CalcSize(GUIContent content)
		{
			float w = 0;
			float h = 0;
			if (content.text != null)
			{
				string[] lines = content.text.Split('\n');
				foreach (string line in lines)
				{
					w = Math.Max(w, line.Length * 8);
				}
				h = lines.Length * 20;
			}
			if (content.image != null)
			{
				w += content.image.width;
				h = Math.Max(h, content.image.height);
			}
			return new Vector2(w + padding.left + padding.right, h + padding.top + padding.bottom);
		}
	}

	public class GUISkin : ScriptableObject
	{
		// Styles by name, any case; an unknown name gets a plain new style.
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUIStyle button { get { return GetStyle("button"); } }
		public GUIStyle label { get { return GetStyle("label"); } }
		public GUIStyle verticalScrollbar { get { return GetStyle("verticalScrollbar"); } }

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!styles.TryGetValue(styleName, out style))
			{
				style = new GUIStyle { name = styleName };
				styles[styleName] = style;
			}
			return style;
		}
	}
}
