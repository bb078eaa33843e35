/*
 * Flips a rect's y within the innermost container, using a stack of heights seeded once with
 * Screen.height. Each BeginContainer must be paired with an EndContainer.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Flipper {
	private static Stack<float> _heights;
	private static Stack<float> heights {
		get {
			if(_heights == null) {
				_heights = new Stack<float>();
				_heights.Push(Screen.height);
			}
			return _heights;
		}
	}

	public static Rect BeginContainer(Rect r) {
		r = Rect(r);
		heights.Push(r.height);
		return r;
	}

	public static void EndContainer() {
		heights.Pop();
		if(heights.Count < 1)
			Debug.LogError("There is a Flipper.EndContainer() without a matching Flipper.BeginContainer() somewhere");
	}

	/// <summary>
	/// With a height of 600, a rect at y 100 with height 50 moves to y 450.
	/// </summary>
	public static Rect Rect(this Rect r) {
		r.y = heights.Peek() - r.y - r.height;
		return r;
	}
}
