/*
 * Serializable inspector slot holding a conversation script and its gating variable name, copied
 * into a runtime ConversationPart.
 */
using System;
using UnityEngine;

[Serializable]
public class AUXConversationPart
{
	public ConversationPart ToConversationPart()
	{
		return new ConversationPart(this.conversationScript, this.onlyActiveWhen);
	}

	public TextAsset conversationScript;

	public string onlyActiveWhen;
}
