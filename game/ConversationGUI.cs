/*
 * Draws a conversation window from static state that other code fills in: a question, a list of
 * reply texts and a parallel list of integer values. DrawGUI lays out the question, then a button
 * for taking the current card's quote when it has text, then one button per reply. Clicking a
 * reply sends ReplyClicked with its value to messageHandler.
 */
using UnityEngine;
using System.Collections;

public class ConversationGUI : MonoBehaviourExt {
	public static string question;
	/// <summary>
	/// replies and values stay index-aligned, since AddReply adds to both or to neither.
	/// </summary>
	static ArrayList replies = new ArrayList();
	static ArrayList values = new ArrayList();
	public static GameObject messageHandler;
	
	public GUIStyle questionStyle;
	public GUIStyle replyStyle;
	public GUIStyle windowStyle;
	
	private string lastQuestion;
	private static Vector2 s_ScrollPos = Vector2.zero;
	
	public static void ClearReplies () {
		replies.Clear();
		values.Clear();
	}
	
	public static void AddReply (string text, int index)
	{
		// Empty text is dropped together with its value, so it never becomes a button.
		if (text != "") {
			replies.Add (text);
			values.Add (index);
		}
	}
	
	[ContextMenu("Debug")]
	public void LogReplies () {
		foreach (string s in replies) {
			Debug.Log(s);
		}
	}
		
	public void DrawGUI ()
	{
		var width = 520.0f;
		var height = 226.0f;
		
		var windowRect = new Rect ((Screen.width - width)/2, 26, width, height);
		
		GUILayout.BeginArea(Flipper.BeginContainer(windowRect), "", windowStyle);
		
		// Reset menu sctooll position when changing question
		if (question != lastQuestion) {
			s_ScrollPos = Vector2.zero;
			lastQuestion = question;
		}
		
		s_ScrollPos = GUILayout.BeginScrollView(s_ScrollPos);
		
		GUILayout.Label(new GUIContent(question), questionStyle);
		
		/* QUOTES */
		// Do not allow to take quote if we already have, or we have too much
		bool canTakeQuote = ConversationManager.get.GetCard.quote != null ?
			!QuoteManager.get.HasQuote(ConversationManager.get.GetCard.quote) &&  QuoteManager.get.currentQuoteNumber < 15
			:
			false;
		
		if (ConversationManager.get.GetCard.quote != null && ConversationManager.get.GetCard.quote.quote != "") {
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
		
			// The string converts to the current skin's shared style, so the flashing text colour
			// is restored after the button to keep it off other controls.
			GUIStyle st = canTakeQuote ? "Button" : "DisabledButton";
			Color col = st.normal.textColor;
			if (OverlayGUI.flashQuote == true) {
				st.normal.textColor = OverlayGUI.flashingColor;
			}
			if (GUILayout.Button(Local.STR["Quote"] + string.Format(" ({0}/{1})", QuoteManager.get.currentQuoteNumber, 15), st, GUILayout.MinWidth(180))) {
				// A disabled-looking button still reports clicks, so the click is ignored here
				// when taking the quote is not allowed.
				if (canTakeQuote) {
					OverlayGUI.flashQuote = false;
					
					QuoteManager.get.AddQuote(ConversationManager.get.GetCard.quote);
					
					// If the player is in the talk animation, play the taking quote animation
					if (PersPlayer.get.AnimationController.IsPlaying(PersPlayer.get.talkAnimation)) {
						PersPlayer.get.StartCoroutine("PlayTakeQuote");
					}
				}
			}
		
			GUILayout.EndHorizontal();
			
			st.normal.textColor = col;
			
		}
		/* END QUOTES */
		
		int idx = 0;
		foreach (string s in replies) {
			
			if (GUILayout.Button(s, replyStyle)) {
				// idx walks values in step with replies and sends the matching value as a string.
				messageHandler.SendMessage ("ReplyClicked", "" + values[idx]);
			}
			idx++;
		}
		

		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		Flipper.EndContainer();
	}
}
