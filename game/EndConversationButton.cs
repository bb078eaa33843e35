/*
 * Shows a clickable text label only after a talking event; any other conversation event hides and
 * disables it. A click ends the conversation.
 */
using UnityEngine;

public class EndConversationButton : MonoBehaviour {
	
	void Start() {
		ConversationManager.get.ConversationEvent += new ConversationEventHandler(HandleConversationEvent);
		enabled = false;
		guiText.enabled = false;
	}
	
	void OnMouseDown() {
		ConversationManager.get.ExitConversation();
	}
	
	void HandleConversationEvent(object sender, ConversationEventArgs e) {
		if (e.type == ConversationEventArgs.Type.talking) {
			enabled = true;
			guiText.enabled = true;
		}
		else {
			enabled = false;
			guiText.enabled = false;
		}
	}
}
