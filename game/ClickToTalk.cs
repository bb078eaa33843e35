/*
 * Clicking starts a conversation with npc when none is running, and otherwise ends the current
 * one.
 */
using UnityEngine;

public class ClickToTalk : MonoBehaviour {
	
	public ConversationAgent npc;
		
	void OnMouseUp() {
		if(! ConversationManager.get.isRunning )
		{
			ConversationManager.get.EnterConversation(npc);
		}
		else
		{
			ConversationManager.get.ExitConversation();
		}
	}	
}
