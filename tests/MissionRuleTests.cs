/*
 * Checks the rules the mission tests build on, each on a started mission or a bare scroller.
 * PersCamera clamps and eases its zoom, holds still outside play and fades to a chosen colour.
 * TextBox centres boxes and closes only the one clicked. TextScroller wraps long lines and scrolls
 * its text away.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the mission tests rest on: camera zoom and fade, text boxes, the scroller's end.
public class MissionRuleTests : MissionWorld
{
	[Fact]
	public void PersCamera_ZoomClampedAndEased_HeldOutOfPlay_FadeToColour()
	{
		StartMission(0);
		PersCamera cam = PersCamera.get;
		cam.ZoomTo(100);
		Assert.Equal(cam.maxZoom, cam.targetZoom);
		Step();
		// After one step the camera is part way along its eased move, not at either end.
		Assert.InRange((cam.transform.position - cam.centerView).magnitude, 20.01f, 39.9f);
		cam.ZoomTo(1);
		Assert.Equal(cam.minZoom, cam.targetZoom);
		MissionManager.gameMode = GameMode.CUTSCENE;
		Vector3 pos = cam.transform.position;
		PersPlayer.get.transform.position = new Vector3(5, 0, 5);
		Step(5);
		// In a cutscene the camera stays put though the player moved.
		Assert.Equal(pos, cam.transform.position);
		Assert.DoesNotContain(Host.controls, c => c.textureName == "White");
		FieldInfo colour = typeof(PersCamera).GetField("fadeColor", BindingFlags.NonPublic | BindingFlags.Instance);
		cam.FadeOut(1);
		Step();
		GUIControlInfo fade = Host.controls.Last(c => c.textureName == "White");
		Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), fade.rect);
		// FadeOut without a colour fades to black over the whole screen.
		Assert.Equal(Color.black, colour.GetValue(cam));
		cam.FadeOut(1, Color.red);
		Assert.Equal(Color.red, colour.GetValue(cam));
		Assert.Empty(Errors());
	}

	[Fact]
	public void TextBoxes_Centred_ButtonClosesOnlyItsOwnAndCallsBack()
	{
		StartMission(0);
		int a = 0, b = 0;
		TextBox.Create(new Vector2(400, 300), "First", "one", "A", () => a++);
		TextBox.Create(new Vector2(200, 100), "Second", "two", "B", () => b++);
		Step();
		// Boxes are centred on the screen: (1024 - 400)/2 = 312 and (768 - 300)/2 = 234.
		Assert.Equal(new Rect(312, 234, 400, 300), Control("First").rect);
		Click("B");
		Assert.Equal(new[] { 0, 1 }, new[] { a, b });
		Assert.True(Shown("First") && !Shown("Second"));
		Click("A");
		Assert.Equal(new[] { 1, 1 }, new[] { a, b });
		Assert.Empty(TextBox.textBoxes);
		Assert.Empty(Errors());
	}

	[Fact]
	public void TextScroller_WrapsLongLines_EndsWhenScrolledThrough()
	{
		TextScroller s = Get<TextScroller>(Make("Scroller", typeof(TextScroller)));
		s.backgroundBox = s.seperatorLine = s.innerBox = s.textStyle = new GUIStyle();
		s.speed = 500;
		string text = "a\n" + new string('x', 100);
		s.StartCoroutine(s.PlayText(text));
		Step();
		// 594 px wide at 8 px a letter: the long line takes two lines of 20 px.
		Assert.Equal(60, Control(text).rect.height);
		// Three lines of 20: "a" and the two halves of the long line.
		float y = Control(text).rect.y;
		Step(49);
		Assert.True(Control(text).rect.y < y);
		Step(10);
		// Ten more steps scroll it through, and the control is no longer drawn.
		Assert.Null(Control(text));
		Assert.Empty(Errors());
	}
}
