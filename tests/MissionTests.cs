/*
 * Drives the example's mission level through the test host. Each test starts mission 0, then
 * clicks, presses keys, moves sliders or fires mission events, and advances frames with Step. It
 * then checks the game mode, camera placement, drawn controls and scene loads. MissionWorld's
 * helpers read the host's log and its list of drawn controls, so they only see what earlier frames
 * produced.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class MissionWorld : World
{
	protected static string LastScene()
	{
		// Last throws if no log line mentions a load, so call it only after a scene has loaded; it
		// returns the most recent load line.
		return Host.log.Last(l => l.Contains("\" loaded"));
	}

	protected static GUIControlInfo Control(string text)
	{
		// Matches exact text only and returns the first drawn match, or the default when nothing
		// with that text is drawn.
		return Host.controls.FirstOrDefault(c => c.text == text);
	}
}

// Play on the example's mission level: the camera, help, the article to the extro, game over.
public class MissionTests : MissionWorld
{
	static float Distance(Vector3 a, Vector3 b)
	{
		return (a - b).magnitude;
	}

	[Fact]
	public void Camera_FollowsPlayer_ZoomSliderAndRotateButtonsMoveIt()
	{
		StartMission(0);
		PersCamera cam = PersCamera.get;
		Transform player = PersPlayer.get.transform;
		player.position = new Vector3(6, 0, 0);
		// One frame moves the view centre only part of the way toward x = 6, so the follow eases
		// rather than snaps.
		Step();
		Assert.InRange(cam.centerView.x, 0.01f, 5.9f);
		// After 100 frames the centre sits on the player and the camera is 20 away, behind on -z,
		// at the same x because the angle is still 0.
		Step(100);
		Assert.Equal(6, cam.centerView.x, 2);
		Assert.Equal(20, Distance(cam.transform.position, cam.centerView), 2);
		Assert.True(cam.transform.position.z < -5 && Mathf.Abs(cam.transform.position.x - 6) < 0.01f);
		// The zoom target changes at once, but two frames later the distance is still between 20
		// and 30; it takes about 200 more to settle at 30.
		Host.SetSlider("0", 30);
		Step(2);
		Assert.Equal(30, cam.targetZoom);
		Assert.InRange(Distance(cam.transform.position, cam.centerView), 20.1f, 29.9f);
		Step(200);
		Assert.Equal(30, Distance(cam.transform.position, cam.centerView), 2);
		// One click turns by a small positive angle below 0.1 rad, which swings the camera to x
		// below 6. Two left clicks then pass zero and wrap to just under 2π, putting it past x =
		// 6.
		Click("RotateRight");
		Assert.InRange(cam.angle, 0.001f, 0.1f);
		Assert.True(cam.transform.position.x < 6);
		Click("RotateLeft");
		Click("RotateLeft");
		Assert.InRange(cam.angle, 6.1f, 2 * Mathf.PI);
		Assert.True(cam.transform.position.x > 6);
		Assert.Empty(Errors());
	}

	[Fact]
	public void Help_OpensTextBox_ContinueGivesPlayBack()
	{
		StartMission(0);
		Click("HELP");
		Assert.Equal(GameMode.BACKGROUND, MissionManager.gameMode);
		Assert.True(PersPlayer.get.Disabled);
		Assert.Contains(Host.controls, c => c.text != null && c.text.StartsWith("HOW TO PLAY"));
		Click("Continue");
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.False(PersPlayer.get.Disabled);
		Assert.Empty(TextBox.textBoxes);
		Assert.False(Shown("Continue"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void Article_DebriefThenExtro_SpacePausesEscapeSkips_ThenMenu()
	{
		StartMission(0);
		ConversationManager.get.globalVariables["g_m1_newspaper_pal"] = 1f;
		MissionManager.get.FireMissionEvent("e_article");
		// 200 frames let the article screen come up before Submit is clicked.
		Step(200);
		Click("Submit");
		Assert.Equal(GameMode.BACKGROUND, MissionManager.gameMode);
		Assert.True(Shown("Editor: This article has little news in it. Try to find stronger quotes next time."));
		Click("Continue");
		Assert.Equal(GameMode.EXTRO, MissionManager.gameMode);
		MissionInfo info = MissionLoader.get.currentMissionInfo;
		// Either extro text may be the one drawn, so the test follows whichever is shown.
		string extro = Shown(info.extro1) ? info.extro1 : info.extro2;
		float y = Control(extro).rect.y;
		// The extro scrolls upward, so its rect.y shrinks from frame to frame.
		Step(5);
		Assert.True(Control(extro).rect.y < y);
		Host.PressKey(KeyCode.Space);
		// y is sampled two frames after the key, once the pause has taken hold; during 20 more
		// frames it stays put, and a second Space resumes the scroll.
		Step(2);
		y = Control(extro).rect.y;
		Step(20);
		Assert.Equal(y, Control(extro).rect.y);
		Host.PressKey(KeyCode.Space);
		Step(2);
		Assert.True(Control(extro).rect.y < y);
		Assert.Contains("Scene 2", LastScene());
		Assert.Empty(Errors());
		Host.PressKey(KeyCode.Escape);
		Step(3);
		Assert.Contains("Scene 1", LastScene());
		Assert.Null(MissionLoader.get.currentMissionInfo);
	}

	[Theory]
	[InlineData("Menu", "Scene 1")]
	[InlineData("Restart", "Scene 2")]
	public void GameOver_ShowsFailedScreen_WhoseButtonsWork(string button, string scene)
	{
		StartMission(0);
		// Loads are counted first, so the later check proves that exactly one new scene loaded.
		int loads = Host.log.Count(l => l.Contains("\" loaded"));
		MissionManager.get.FireMissionEvent("e_gameover");
		Step(2);
		Assert.Equal(GameMode.GAMEOVER, MissionManager.gameMode);
		Assert.True(Shown("The mission failed.") && PersPlayer.get.Disabled);
		Assert.Empty(Errors());
		Click(button);
		Step(2);
		Assert.Equal(loads + 1, Host.log.Count(l => l.Contains("\" loaded")));
		Assert.Contains(scene, LastScene());
		// Restart keeps the current profile and Menu clears it.
		Assert.Equal(button == "Restart", MissionLoader.get.currentProfile != null);
	}
}
