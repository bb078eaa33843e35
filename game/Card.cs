using System.Collections;
using Dialogue;

/// <summary>
/// One card of a dialogue script: the NPC's line, an optional emotion and quote, and the replies.
/// </summary>
public class Card
{
	public Card(string name, Dialogue.Conversation conversation)
	{
		this.name = name;
		this.conversation = conversation;
	}

	/// <summary>
	/// Shows the card: the line and the replies whose conditions hold, each added with its index
	/// in replies, which SelectReply takes back.
	/// </summary>
	public void SetupCard(ConversationManager cm, ConversationAgent npc)
	{
		ConversationGUI.question = this.line;
		ConversationGUI.ClearReplies();
		for (int i = 0; i < this.replies.Count; i++)
		{
			Card.Reply reply = (Card.Reply)this.replies[i];
			if (reply.IsAvailable(this.conversation))
			{
				ConversationGUI.AddReply(reply.text, i);
			}
		}
		ConversationGUI.messageHandler = cm.gameObject;
		// Speak comes before AdvanceTalk, since the dialogue camera reads the speak length there.
		npc.AnimationController.Speak(this.line);
		if (npc.AnimationController.hasFacialAnimations)
		{
			// An empty emotion is the neutral face.
			npc.AnimationController.PlayEmotion(this.emotion);
		}
		cm.AdvanceTalk();
	}

	/// <summary>
	/// Runs all commands of the reply; if any of them ends the conversation, no card follows.
	/// </summary>
	public void SelectReply(int index)
	{
		Card.Reply reply = (Card.Reply)this.replies[index];
		bool goesOn = true;
		foreach (IScriptCommand command in reply.commands)
		{
			if (!command.Run(this.conversation))
			{
				goesOn = false;
			}
		}
		if (!goesOn)
		{
			this.conversation.nextCard = null;
		}
	}

	public string name;

	public string line = string.Empty;

	public string emotion = string.Empty;

	/// <summary>
	/// The quote the player may take from this card, or null.
	/// </summary>
	public Quote quote;

	public ArrayList replies = new ArrayList();

	private Dialogue.Conversation conversation;

	/// <summary>
	/// A reply: its text, the conditions that must all hold for it to show, and its commands.
	/// </summary>
	public class Reply
	{
		public Reply(string text)
		{
			this.text = text;
		}

		public bool IsAvailable(Dialogue.Conversation conversation)
		{
			foreach (IScriptCommand condition in this.conditions)
			{
				if (!condition.Run(conversation))
				{
					return false;
				}
			}
			return true;
		}

		public string text;

		public ArrayList conditions = new ArrayList();

		public ArrayList commands = new ArrayList();
	}
}
