namespace Dialogue {
	/// <summary>
	/// Holds when a variable compares with a number: op is eq, ne, lt, le, gt or ge. A missing
	/// variable reads as 0.
	/// </summary>
	public class Condition : IScriptCommand {
		private string variable;
		private string op;
		private float value;

		public Condition(string variable, string op, float value) {
			this.variable = variable;
			this.op = op;
			this.value = value;
		}

		public bool Run(Conversation state) {
			float current = state.GetVariable(this.variable);
			switch (this.op) {
			case "eq":
				return current == this.value;
			case "ne":
				return current != this.value;
			case "lt":
				return current < this.value;
			case "le":
				return current <= this.value;
			case "gt":
				return current > this.value;
			default:
				return current >= this.value;
			}
		}
	}
}
