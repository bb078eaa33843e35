/*
 * Runtime pair of a script and its gating variable; ConversationAgent may rewrite onlyActiveWhen
 * with a g_ prefix.
 */
using UnityEngine;

public class ConversationPart
{
	public ConversationPart(TextAsset conversationScript, string onlyActiveWhen)
	{
		this.conversationScript = conversationScript;
		this.onlyActiveWhen = onlyActiveWhen;
	}

	public TextAsset conversationScript;

	public string onlyActiveWhen;
}
