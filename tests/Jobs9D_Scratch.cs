using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Jobs9D_Scratch : World
{
	ITestOutputHelper o;
	public Jobs9D_Scratch(ITestOutputHelper o) { this.o = o; }
	void Dump(string t) { o.WriteLine("== " + t + " " + MissionManager.gameMode + " t=" + Time.time + " s_I=" + MissionManager.get.EventFired("s_I_Leah")); o.WriteLine(Host.ScreenText()); }
	[Fact]
	public void Look()
	{
		StartMission(0);
		MissionManager.get.MissionEvent += (s, n) => o.WriteLine("EVENT " + n + " mode " + MissionManager.gameMode + " t=" + Time.time);
		Host.ClickControl("Leah"); // label is not a button
		Host.controls.Where(c => c.text == "Leah").ToList().ForEach(c => o.WriteLine(c.ToString()));
		var r = Host.controls.First(c => c.text == "Leah").rect;
		Host.ClickMouse(r.x + r.width / 2, r.y + r.height / 2);
		for (int i = 0; i < 60 && MissionManager.gameMode != GameMode.TALKING; i++) Step(10);
		Step(30);
		Dump("talk");
		foreach (string t in new[] { "Can I buy you a coffee?", "Thank you.", "Who else should I talk to?" })
		{
			Click(t); Step(30); Dump(t);
		}
		Click("Thank you. Goodbye."); Step(60); Dump("bye");
		foreach (string l in Host.log.Where(l => l.StartsWith("ERROR") || l.StartsWith("WARN"))) o.WriteLine(l);
	}
}
