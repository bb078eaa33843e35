using System.Collections;
using Xunit;

public class Jobs9A_Template : World
{
	class Quote : IRendersHTML
	{
		public string html { get { return "<b>q</b>"; } }
		public string htmlDetailed { get { return "<p>quote</p>"; } }
	}

	// "\$" gives "$" and "${ key }" is trimmed: both wait for a mend of TemplateParser's regex.
	[Theory]
	[InlineData("Hi ${name}, $name!", "Hi Ann, Ann!")]
	[InlineData("${ name } costs \\$5", "Ann costs $5")]
	[InlineData("$q / ${q}", "<b>q</b> / <p>quote</p>")]
	[InlineData("${who} and $who stay", "${who} and $who stay")]
	[InlineData("5$. \\$name", "5$. $name")]
	public void Run_FillsKeysAndKeepsUnknownOnes(string source, string expected)
	{
		Hashtable h = new Hashtable();
		h["name"] = "Ann";
		h["q"] = new Quote();
		Assert.Equal(expected, TemplateParser.Run(source, h));
	}

	[Fact]
	public void Run_InternalHtmlBase()
	{
		Assert.Equal("file://" + DataPath + "/HTML/x.png", TemplateParser.Run("${HTMLBASE}x.png"));
	}
}
