namespace Dialogue {
	/// <summary>
	/// Sets a variable to a number.
	/// </summary>
	public class SetCommand : IScriptCommand {
		private string variable;
		private float value;

		public SetCommand(string variable, float value) {
			this.variable = variable;
			this.value = value;
		}

		public bool Run(Conversation state) {
			state.SetVariable(this.variable, this.value);
			return true;
		}
	}

	/// <summary>
	/// Adds a number to a variable; a missing variable counts as 0.
	/// </summary>
	public class AddCommand : IScriptCommand {
		private string variable;
		private float value;

		public AddCommand(string variable, float value) {
			this.variable = variable;
			this.value = value;
		}

		public bool Run(Conversation state) {
			state.SetVariable(this.variable, state.GetVariable(this.variable) + this.value);
			return true;
		}
	}

	/// <summary>
	/// Leads to the named card.
	/// </summary>
	public class GotoCommand : IScriptCommand {
		private string card;

		public GotoCommand(string card) {
			this.card = card;
		}

		public bool Run(Conversation state) {
			state.nextCard = this.card;
			return true;
		}
	}

	/// <summary>
	/// Ends the conversation.
	/// </summary>
	public class EndCommand : IScriptCommand {
		public bool Run(Conversation state) {
			return false;
		}
	}

	/// <summary>
	/// Queues a mission event; MissionManager fires it at the next conversation event that is
	/// not a cutscene: the next card, or the return to play.
	/// </summary>
	public class EventCommand : IScriptCommand {
		private string name;

		public EventCommand(string name) {
			this.name = name;
		}

		public bool Run(Conversation state) {
			MissionManager.get.FireMissionEventDelayed(this.name);
			return true;
		}
	}
}
