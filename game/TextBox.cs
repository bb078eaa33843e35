using UnityEngine;
using System.Collections;

/// <summary>
/// A box centred on the screen with a title, a text and one button. IngameGUI draws the open
/// boxes every OnGUI; the button closes the box and calls its callback.
/// </summary>
public class TextBox {

	public delegate void CallBack();

	/// <summary>
	/// The open boxes. Closing puts a new list here, so a foreach over the old one goes on undisturbed.
	/// </summary>
	public static ArrayList textBoxes = new ArrayList();

	static GUISkin skin;

	Vector2 size;
	string title;
	string text;
	string buttonText;
	CallBack callback;

	public static void SetSkin(GUISkin newSkin) {
		skin = newSkin;
	}

	public static void Create(Vector2 size, string title, string text, string buttonText, CallBack callback) {
		TextBox box = new TextBox();
		box.size = size;
		box.title = title;
		box.text = text;
		box.buttonText = buttonText;
		box.callback = callback;
		textBoxes.Add(box);
	}

	public void Draw(Event e) {
		GUISkin saveSkin = GUI.skin;
		GUI.skin = skin;

		Rect r = new Rect((Screen.width - size.x) / 2, (Screen.height - size.y) / 2, size.x, size.y);
		GUI.Box(Flipper.Rect(r), title);
		GUI.BeginGroup(Flipper.BeginContainer(r));

			// Text between the title at the top and the button at the bottom.
			Rect textR = new Rect(40, 80, size.x - 80, size.y - 130);
			GUI.Label(Flipper.Rect(textR), text);

			Rect buttonR = new Rect((size.x - 200) / 2, 25, 200, 40);
			if (GUI.Button(Flipper.Rect(buttonR), buttonText)) {
				Close();
			}

		GUI.EndGroup();
		Flipper.EndContainer();

		GUI.skin = saveSkin;
	}

	void Close() {
		ArrayList open = new ArrayList(textBoxes);
		open.Remove(this);
		textBoxes = open;
		callback();
	}
}
