using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Jobs8_Playthrough : World
{
	readonly ITestOutputHelper o;
	public Jobs8_Playthrough(ITestOutputHelper o) { this.o = o; }

	static void Run(params string[] lines) { foreach (string l in lines) Program.Run(l); }

	[Fact]
	public void Play()
	{
		Scenes.RegisterAll();
		Host.LoadLevel(0);
		Run("key Space", "step 60", "key Space", "step 60", "key Space", "step 100");
		Run("click Single Mission", "type \\b\\b\\b\\bMaya", "click Create Game", "click The Closed Road", "click Start Mission", "step 3");
		Run("clickat 300 600", "step 50");
		GUIControlInfo tag = Host.controls.Last(c => c.text == "Leah");
		o.WriteLine(tag.rect.ToString());
		Run("clickat " + (int)(tag.rect.x + 200) + " " + (int)(tag.rect.y + 70));
		Run("step 400");
		Run("click Yes. Which paper should I write for?", "click The neutral paper.", "click What happened here this morning?", "step 50");
		o.WriteLine(Host.ScreenText());
		Run("click Quote (0/15)", "step 50", "click That must have been hard for the cafe.", "step 50", "click Quote (1/15)", "step 50");
		Run("click Let me ask something else.", "click Who else should I talk to?", "click Let me ask something else.", "step 20");
		o.WriteLine(Host.ScreenText());
		Run("click Goodbye.", "step 50");
		o.WriteLine(MissionManager.gameMode.ToString());
		Run("key N", "step 5");
		o.WriteLine(MissionManager.gameMode.ToString());
		o.WriteLine(Host.ScreenText());
		Run("key Escape", "step 5", "key M", "step 5");
		o.WriteLine(MissionManager.gameMode.ToString());
		o.WriteLine(Host.ScreenText());
		Run("key M", "step 5", "click MENU");
		o.WriteLine(MissionManager.gameMode.ToString());
		o.WriteLine(Host.ScreenText());
		o.WriteLine(Host.ScreenText());
		o.WriteLine(string.Join("\n", Host.log));
	}
}
