using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Jobs9C_Spike : World
{
	ITestOutputHelper o;
	public Jobs9C_Spike(ITestOutputHelper o) { this.o = o; }
	void Dump(string h) { o.WriteLine("=== " + h + " mode=" + MissionManager.gameMode); foreach (var c in Host.controls) o.WriteLine(c.ToString()); }

	[Fact]
	public void Spike()
	{
		StartMission(0);
		var sw=System.Diagnostics.Stopwatch.StartNew();
		o.WriteLine("start "+sw.ElapsedMilliseconds+" dt="+Time.deltaTime);
		QuoteManager.get.AddQuote(new Quote("Q one", 3, 1, 0, "g_m1_leah_quoted", "Leah"));
		QuoteManager.get.AddQuote(new Quote("Q two", 2, 1, 1, "Leah"));
		ConversationManager.get.globalVariables["g_m1_newspaper_neutral"] = 1f;
		MissionManager.get.FireMissionEvent("e_article");
		int n=0; while (MissionManager.gameMode != GameMode.ARTICLE && n < 1000) { Step(); n++; }
		o.WriteLine("frames "+n+" ms "+sw.ElapsedMilliseconds);
		Step(2);
		Dump("article");
		foreach (string r in new[]{"QUOTES","QUOTE 1\nQ one","Body","Back","HEADLINE","Photos","PHOTOS"}) { Click(r); Dump(r); }
		foreach (var l in Host.log) o.WriteLine(l);
	}
}
