/*
 * Holds styles and textures set on a settings prefab, which the static get property loads on first
 * use, and offers static immediate-mode GUI helpers that read them. DrawPlayerInfo stacks an
 * alignment box, a caption and a level bar. The alignment and level drawers both end in the two
 * progress bar helpers, which draw only during repaint events. BeginCenterView and EndCenterView
 * must be called as a pair because they open and close a GUI group.
 */
using UnityEngine;

/// <summary>
/// SeriousGUI contains GUI elements and utility functions.
/// 
/// For adding a new Serious game:
/// 1. Create a prefab called SeriousGUI in Resources/Settings
/// 2. Create all new style variables in this class
/// 3. Update all properties in the prefab
/// </summary>
public class SeriousGUI : MonoBehaviourExt
{
	private static SeriousGUI s_SeriousGUI;
	
	/// <summary>
	/// Source property containing instance of SeriousGUI settings prefab
	/// </summary>
	/// <value>
	/// The get.
	/// </value>
	public static SeriousGUI get
	{
		get
		{
			// Loaded lazily; if the load fails the error is logged, null is returned, and the next
			// access tries again.
			if (s_SeriousGUI == null)
			{
				s_SeriousGUI = (SeriousGUI) Resources.Load("Settings/SeriousGUI", typeof(SeriousGUI));
				if (s_SeriousGUI == null)
				{
					Debug.LogError("Unable to load Resources/Settings/SeriousGUI prefab");
					return null;
				}
				// Kept across scene loads only in a built player.
				if (!UnityEngine.Application.isEditor)
					DontDestroyOnLoad(s_SeriousGUI);
			}
			return s_SeriousGUI;
		}
	}
	
	//-------------------------
	// Alignment
	//-------------------------
	public Texture alignment1Icon;
	public GUIStyle alignment1Bar;
	
	public Texture alignment2Icon;
	public GUIStyle alignment2Bar;	
	public GUIStyle alignmentThumb;
		
	//-------------------------
	// Player Level
	//-------------------------
	public GUIStyle levelBar;
	public GUIStyle levelThumb;
	public GUIStyle levelText;
	
	//-------------------------
	// Misc
	//-------------------------
	public GUIStyle boxText;
	
	public static void BeginCenterView()
	{
		// A fixed 1024x768 area centred on the current camera, so positions drawn inside it do not
		// depend on screen size.
		Rect r = new Rect(Camera.current.pixelWidth / 2.0f - 512, Camera.current.pixelHeight / 2.0f - 384, 1024, 768);
		GUI.BeginGroup(r);
	}
	
	public static void EndCenterView()
	{
		GUI.EndGroup();
	}
	
	public static void DrawPlayerLevel(Rect r, float playerLevel)
	{
		if (Event.current.type != EventType.Repaint) return;
		
		// Find the base level
		int level = (int)Mathf.Floor(playerLevel - 1);
		// Clamped to 0..4, so the three labels run from at most LEVEL4 to LEVEL6.
		if (level < 0) level = 0;
		if (level > 4) level = 4;
		
		var sg = get; // SeriousGui
		
		// Sanitize so that it is between 0-1
		float progress = (playerLevel - level) / 3.0f;
		// For playerLevel 2.5: level is 1, progress is 1.5 / 3 = 0.5, and the labels read LEVEL1,
		// LEVEL2 and LEVEL3.
		ProgressBarFromLeft(r, progress, sg.levelBar, sg.levelThumb);
		
		// Draw labels
		float textWidth = r.width / 3.0f;
		// Three equal columns in a 10-pixel strip just above the bar, one label per level starting
		// from the base level.
		Rect labelRect = new Rect(r.xMin, r.yMin - 10, textWidth, 10);
		GUI.Label(labelRect.Rect(), Local.GUI["LEVEL" + (level + 0)], sg.levelText);
		
		labelRect = new Rect(r.xMin + textWidth, r.yMin - 10, textWidth, 10);
		GUI.Label(labelRect.Rect(), Local.GUI["LEVEL" + (level + 1)], sg.levelText);
		
		labelRect = new Rect(r.xMin + textWidth * 2, r.yMin - 10, textWidth, 10);
		GUI.Label(labelRect.Rect(), Local.GUI["LEVEL" + (level + 2)], sg.levelText);
	}
	
	public static void DrawPlayerInfo(Vector2 pos, float playerLevel, float alignment1, float alignment2)
	{
		Rect r = new Rect(pos.x, pos.y, 213, 65);
		DrawAlignment(r, alignment1, alignment2);
				
		// The caption sits 18 pixels below the 65-high alignment box, and the level bar starts 10
		// pixels below the caption's top, inset by 2.
		r = new Rect(pos.x, pos.y + 65 + 18, 213, 45);
		GUI.Label(r.Rect(), Local.GUI["JournalistLevel"], get.boxText);
		
		r = new Rect(pos.x + 2, pos.y + 28 + 65, 211, 16);
		DrawPlayerLevel(r, playerLevel);
	}
	
	public static void DrawAlignment(Rect r, float align1Value, float align2Value)
	{
		DrawAlignment(r, align1Value, align2Value, Local.GUI["Alignment"]);
	}
	
	public static void DrawAlignment(Rect r, float align1Value, float align2Value, GUIContent title)
	{
		// Alignment values are read on a 0 to 10 scale unless a maxValue is given.
		DrawAlignment(r, align1Value, align2Value, 10.0f, title);
	}
	
	public static void DrawAlignment(Rect r, float align1Value, float align2Value, float maxValue, GUIContent title)
	{
		var sg = get; // SeriousGui
		GUI.Label(r.Rect(), title, sg.boxText);
		
		// Alignment 1 takes the lower row at 31 pixels and alignment 2 the upper row at 6; each
		// icon sits 4 pixels in, and its bar fills the width past 32.
		Rect barR = new Rect(r.xMin + 32, r.yMin + 31, r.width - 32, 16);
		// The value divided by maxValue gives the bar fraction, so 4 on a scale of 10 places the
		// thumb at 0.4.
		ProgressBar(barR, align1Value / maxValue, sg.alignment1Bar, sg.alignmentThumb);
		
		Rect iconR = new Rect(r.xMin + 4, r.yMin + 1 + 30, sg.alignment1Icon.width, sg.alignment1Icon.height);
		GUI.DrawTexture(iconR.Rect(), sg.alignment1Icon);
		
		// Draw align 2
		barR = new Rect(r.xMin + 32, r.yMin + 6, r.width - 32, 16);
		ProgressBar(barR, align2Value / maxValue, sg.alignment2Bar, sg.alignmentThumb);
		
		iconR = new Rect(r.xMin + 4, r.yMin + 1 + 5, sg.alignment2Icon.width, sg.alignment2Icon.height);
		GUI.DrawTexture(iconR.Rect(), sg.alignment2Icon);
	}
	
	public static void ProgressBar(Rect r, float value, GUIStyle background, GUIStyle thumb)
	{
		if (Event.current.type != EventType.Repaint) return;
		
		// Progress
		GUI.Box(r.Rect(), GUIContent.none, background);
		r = background.padding.Remove(r);
		
		// The thumb box runs from the value's point to one pixel past the padded right edge; on a
		// padded rect from 0 to 200, value 0.25 gives a box from 50 to 201.
		r.xMin = Mathf.Lerp(r.xMin, r.xMax, value);
		r.xMax += 1;		
		GUI.Box(r.Rect(), GUIContent.none, thumb);
	}
	
	public static void ProgressBarFromLeft(Rect r, float value, GUIStyle background, GUIStyle thumb)
	{
		if (Event.current.type != EventType.Repaint) return;

		// Progress
		GUI.Box(r.Rect(), GUIContent.none, background);
		r = background.padding.Remove(r);
		

		// Fills from the left edge instead, so value 0.5 covers half of the padded width.
		r.width *= value;
		GUI.Box(r.Rect(), GUIContent.none, thumb);
	}
}
