using System;

/// <summary>
/// Carries which kind of conversation event was raised.
/// </summary>
public class ConversationEventArgs : EventArgs
{
	public ConversationEventArgs(global::ConversationEventArgs.Type t)
	{
		this.type = t;
	}

	public global::ConversationEventArgs.Type type;

	public enum Type
	{
		talking,
		playing,
		cutscene,
		advanceTalk
	}
}
