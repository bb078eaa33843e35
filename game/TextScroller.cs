using UnityEngine;
using System.Collections;

/// <summary>
/// Scrolls a text up through its box (the extro and the credits). IngameGUI skips it with Escape
/// and pauses it with Space.
/// </summary>
public class TextScroller : MonoBehaviour {

	private static TextScroller instance;
	public static TextScroller get { get { return instance; } }

	public GUIStyle backgroundBox;
	public GUIStyle seperatorLine;
	public GUIStyle innerBox;
	public GUIStyle textStyle;

	/// <summary>
	/// Scrolling speed in pixels per second.
	/// </summary>
	public float speed = 40;

	// Same layout as the menu's loading screen, in Flipper coordinates inside the box.
	const float boxWidth = 732;
	const float boxHeight = 620;
	static Rect seperatorR = new Rect(32, 588, 674, 2);
	static Rect innerR = new Rect(33, 94, 674, 487);
	const float margin = 40;

	string text = null;
	float textHeight;
	float offset;
	bool skip;
	bool paused;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Shows newText scrolling up until its last line has left the top of the box, or Skip is called.
	/// </summary>
	public IEnumerator PlayText(string newText) {
		text = newText;
		textHeight = TextHeight(newText, innerR.width - 2 * margin);
		offset = 0;
		skip = false;
		paused = false;
		while (!skip && offset < innerR.height + textHeight) {
			if (!paused) {
				offset += speed * Time.deltaTime;
			}
			yield return 0;
		}
		text = null;
	}

	public void Skip() {
		skip = true;
	}

	public void TogglePause() {
		paused = !paused;
	}

	// Each paragraph takes as many lines as its width needs at this width.
	float TextHeight(string s, float width) {
		float lineHeight = textStyle.CalcSize(new GUIContent(" ")).y;
		float height = 0;
		foreach (string line in s.Split('\n')) {
			float w = textStyle.CalcSize(new GUIContent(line)).x;
			height += lineHeight * Mathf.Max(1, (float)System.Math.Ceiling(w / width));
		}
		return height;
	}

	void OnGUI() {
		if (text == null) {
			return;
		}
		Rect r = new Rect((Screen.width - boxWidth) / 2, (Screen.height - boxHeight) / 2, boxWidth, boxHeight);
		GUI.Box(Flipper.Rect(r), "", backgroundBox);
		GUI.BeginGroup(Flipper.BeginContainer(r));

			GUI.Box(Flipper.Rect(seperatorR), "", seperatorLine);
			GUI.Box(Flipper.Rect(innerR), "", innerBox);

			GUI.BeginGroup(Flipper.BeginContainer(innerR));
				// The text starts just below the inner box and moves up by offset.
				Rect textR = new Rect(margin, offset - textHeight, innerR.width - 2 * margin, textHeight);
				GUI.Label(Flipper.Rect(textR), text, textStyle);
			GUI.EndGroup();
			Flipper.EndContainer();

		GUI.EndGroup();
		Flipper.EndContainer();
	}
}
