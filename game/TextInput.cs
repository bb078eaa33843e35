/*
 * Edits a single line of text split at a cursor into leftText and rightText. The arrow keys move
 * one character across the split, typed characters are added to the left part, and backspace trims
 * it. Each frame the result is shown in the attached GUIText with "|" marking the cursor.
 */
using UnityEngine;

public class TextInput : MonoBehaviour
{
	private string leftText = "";
	private string rightText = "";
	
	void Update() {
		ProcessKeyboardInput();
		// Arrows are handled before typed input within the same frame; for example, left "ab",
		// right "c" and a left press display "a|bc".
		guiText.text = leftText+"|"+rightText;
	}
	
	public void ProcessKeyboardInput(){
		
		if (Input.GetKeyDown("left")){
			if (leftText.Length > 0){
				rightText = leftText[leftText.Length - 1] + rightText;
				leftText = leftText.Substring(0, leftText.Length - 1);
			}
		}
		
		if (Input.GetKeyDown("right")){
			if (rightText.Length > 0){
				leftText = leftText + rightText[0];
				rightText = rightText.Substring(1, rightText.Length - 1);
			}
		}
		
		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				if (leftText.Length > 0)
				{
					leftText = leftText.Substring(0, leftText.Length - 1);
				}
			}
			else
			{
				leftText += c;
			}
		}
	}
}
