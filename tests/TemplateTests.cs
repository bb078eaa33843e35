using System.Collections;
using Xunit;

public class TemplateTests : World
{
	class Quote : IRendersHTML
	{
		public string html { get { return "<b>q</b>"; } }
		public string htmlDetailed { get { return "<p>quote</p>"; } }
	}

	// Rows 2 and 5 check that "\$" gives a plain "$" (so "\$name" is no key) and that "${ key }" is read with its spaces trimmed.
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
