/*
 * Event data naming which kind of conversation event ConversationManager broadcast.
 */
using System;

public class ConversationEventArgs : EventArgs
{
	public ConversationEventArgs(Type type)
	{
		this.type = type;
	}

	public Type type;

	public enum Type
	{
		talking,
		playing,
		cutscene,
		advanceTalk
	}
}
