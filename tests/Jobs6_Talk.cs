using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Jobs6_Spike : World
{
	ITestOutputHelper o;
	public Jobs6_Spike(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Spike()
	{
		StartMission(0);
		foreach (var c in Host.controls) o.WriteLine(c.ToString());
		GUIControlInfo tag = Host.controls.Last(c => c.kind == "Label" && c.text == "Leah");
		Host.ClickMouse(tag.rect.x + tag.rect.width / 2, tag.rect.y + tag.rect.height - 1);
		int n = 0;
		while (!ConversationManager.get.isRunning && n < 2000) { Step(); n++; }
		o.WriteLine("frames " + n + " q=" + ConversationGUI.question);
		Step(3);
		foreach (var c in Host.controls) o.WriteLine(c.ToString());
		o.WriteLine(ConversationGUI.question); foreach (var l in Host.log) o.WriteLine(l);
	}
}
