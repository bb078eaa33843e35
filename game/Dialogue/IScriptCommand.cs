/*
 * Defines a dialogue command whose Run takes the Conversation and returns a bool.
 */
namespace Dialogue {
	public interface IScriptCommand {
		bool Run(Conversation state);
	}
}
