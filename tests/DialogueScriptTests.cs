// Script rules: Dialogue.Conversation's parse errors, conditions and commands, on small scripts.
using System.Collections;
using System.Linq;
using Xunit;

public class DialogueScriptTests : World
{
	static Dialogue.Conversation Parse(string cards)
	{
		return new Dialogue.Conversation("<script>\n" + cards + "\n</script>", Get<ConversationAgent>(Make("Omri", typeof(ConversationAgent))));
	}

	static Card Next(IEnumerator run)
	{
		// Null when the run has ended.
		return run.MoveNext() ? (Card)run.Current : null;
	}

	[Theory]
	[InlineData("<card name=\"a\">\n<line>Hi</card>", "Line 3")]
	[InlineData("<card name=\"a\">\n<frown/></card>", "Unknown tag <frown> in <card>. Line 3")]
	[InlineData("<card name=\"a\">\n<reply/></card>", "<reply> needs a 'text' attribute. Line 3")]
	[InlineData("<card name=\"a\"><reply text=\"r\">\n<set var=\"x\" value=\"lots\"/></reply></card>", "'value' of <set> is not a number. Line 3")]
	[InlineData("<card name=\"a\"><reply text=\"r\">\n<if var=\"x\" op=\"is\" value=\"1\"/></reply></card>", "Unknown op 'is'; use eq, ne, lt, le, gt or ge. Line 3")]
	[InlineData("<card name=\"a\"/>\n<card name=\"a\"/>", "There are two cards named 'a'. Line 3")]
	[InlineData("<card name=\"a\"><reply text=\"r\">\n<goto card=\"z\"/></reply></card>", "There is no card named 'z'. Line 3")]
	[InlineData("", "The script has no card.")]
	public void MalformedScript_LoggedByLine_NoCard(string cards, string error)
	{
		Dialogue.Conversation c = Parse(cards);
		Assert.Contains(Errors(), e => e.Contains("script of Omri: ") && e.Contains(error));
		// A script with any of these errors yields no card at all.
		Assert.Null(Next(c.Run()));
	}

	[Theory]
	[InlineData("eq", 2f, true)]
	[InlineData("eq", 3f, false)]
	[InlineData("ne", 3f, true)]
	[InlineData("ne", 2f, false)]
	[InlineData("lt", 1f, true)]
	[InlineData("lt", 2f, false)]
	[InlineData("le", 2f, true)]
	[InlineData("le", 3f, false)]
	[InlineData("gt", 3f, true)]
	[InlineData("gt", 2f, false)]
	[InlineData("ge", 2f, true)]
	[InlineData("ge", 1f, false)]
	[InlineData("lt", null, true)]
	public void Condition_ComparesVariableWithNumber(string op, float? x, bool holds)
	{
		// The name " X " matches x: spaces are trimmed and case is ignored.
		Dialogue.Conversation c = Parse("<card name=\"a\"><reply text=\"r\"><if var=\" X \" op=\"" + op + "\" value=\"2\"/></reply></card>");
		// When x is not set at all, only the lt case is checked, and it holds.
		if (x != null) c.variables["x"] = x.Value;
		Card card = Next(c.Run());
		Assert.Equal(holds, ((Card.Reply)card.replies[0]).IsAvailable(c));
	}

	[Fact]
	public void Commands_SetAddGotoEnd_TrustIsTheNpcsGlobal()
	{
		Dialogue.Conversation c = Parse(
			"<card name=\"a\"><reply text=\"r\"><set var=\"G_X\" value=\"2\"/><add var=\"g_x\" value=\"1.5\"/><add var=\"n\" value=\"1\"/>" +
			"<add var=\"trust\" value=\"-1\"/><goto card=\"b\"/></reply></card>\n" +
			"<card name=\"b\"><reply text=\"end\"><goto card=\"a\"/><end/></reply><reply text=\"no goto\"/><reply text=\"back\"><goto card=\"a\"/></reply></card>");
		c.variables["g_omri_trust"] = 2f;
		IEnumerator run = c.Run();
		Next(run).SelectReply(0);
		Card b = Next(run);
		Assert.Equal("b", b.name);
		// G_X and g_x are one variable: 2 + 1.5 = 3.5. Adding -1 to trust lowers g_omri_trust from
		// 2 to 1 and also sets a plain trust of 1.
		Assert.Equal(new[] { "g_omri_trust = 1", "g_x = 3.5", "n = 1", "trust = 1" }, c.GetSortedVariables().Cast<string>());
		b.SelectReply(2);
		Next(run).SelectReply(0);
		// A reply without goto ends the run.
		Next(run).SelectReply(1);
		Assert.Null(Next(run));
		// A new run starts again at the first card.
		run = c.Run();
		Next(run).SelectReply(0);
		// <end/> wins over <goto/>.
		Next(run).SelectReply(0);
		Assert.Null(Next(run));
	}
}
