/// <summary>
/// Queued on a ConversationAgent (InitiateConversation): the player comes to the agent and their
/// conversation starts.
/// </summary>
public class TalkToPlayerAction : NPCAction
{
	public override bool Run(NPC npc)
	{
		// Refused while the player is talking, so the action waits until that talk is over.
		return PersPlayer.get.TryToStartConversation((ConversationAgent)npc);
	}
}
