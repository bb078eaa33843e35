/*
 * Each test builds a few objects with Make or Box, drives the host's mouse, keys, axes and frames,
 * and checks one small script's visible effect. Cam provides the main camera that lets a click at
 * the screen centre (512, 384) hit boxes placed at Ahead. Several tests set Time values or load
 * scenes, which the host's World base is relied on to reset between tests.
 */
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SmallScriptTests : World
{
	/// <summary>
	/// Counts the Fire, OnMouseDown and OnMouseUp messages it receives; these arrive by name, so
	/// the methods can stay private.
	/// </summary>
	public class MessageReceiver : MonoBehaviour
	{
		public int fired, downs, ups;
		void Fire() { fired++; }
		void OnMouseDown() { downs++; }
		void OnMouseUp() { ups++; }
	}

	// The main camera at the origin looking down +z; the screen centre hits a box at (0, 0, 5).
	static Camera Cam()
	{
		GameObject go = Make("Main Camera", typeof(Camera), typeof(GUILayer));
		go.tag = "MainCamera";
		return go.camera;
	}

	static GameObject Box(string name, Vector3 at, params System.Type[] scripts)
	{
		GameObject go = Make(name, typeof(BoxCollider));
		go.transform.position = at;
		foreach (System.Type t in scripts) go.AddComponent(t);
		return go;
	}

	static Vector3 Ahead = new Vector3(0, 0, 5);

	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, actual.ToString()); }

	static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }

	[Fact]
	public void Handles_KeepOneStateForEachTypeAndArguments()
	{
		// The same type with the same arguments gives back the same object; another type gets a
		// fresh instance of that type.
		object list = _Handles.GetState(typeof(ArrayList), 1, "x");
		Assert.Same(list, _Handles.GetState(typeof(ArrayList), 1, "x"));
		Assert.IsType<Hashtable>(_Handles.GetState(typeof(Hashtable), 1, "x"));
	}

	[Fact]
	public void FPSWalker_WalksOnGroundOnly()
	{
		// The ground's top is at -0.4 and the walker's box reaches down to -0.5, so the walker
		// starts in contact with the ground.
		Box("ground", new Vector3(0, -0.9f, 0)).transform.localScale = new Vector3(10, 1, 10);
		GameObject w = Box("walker", Vector3.zero, typeof(FPSWalker));
		// Turned 90° about y, the walker's forward is +x, so Vertical input shows up as x velocity
		// of about 10.5 with drag 20.
		w.transform.eulerAngles = new Vector3(0, 90, 0);
		Host.SetAxis("Vertical", 1);
		Step(15);
		Assert.True(w.rigidbody.freezeRotation);
		Assert.Equal(10.5f, w.rigidbody.velocity.x, 1);
		Assert.Equal(20, w.rigidbody.drag);
		Host.SetAxis("Vertical", 0);
		Step(2);
		Assert.Equal(0, w.rigidbody.velocity.magnitude, 3);
		// A jump sets velocity to (0, 8, 0); in the air, forward input no longer changes it and
		// drag drops to 0.
		Host.SetButton("Jump", true);
		Step(2);
		Assert.Equal(new Vector3(0, 8, 0), w.rigidbody.velocity);
		Host.SetAxis("Vertical", 1);
		Step(2);
		Assert.Equal(new Vector3(0, 8, 0), w.rigidbody.velocity);
		Assert.Equal(0, w.rigidbody.drag);
	}

	[Fact]
	public void FollowCamera_And_SmoothParentRotation_Ease()
	{
		GameObject target = Make("car");
		target.transform.eulerAngles = new Vector3(0, 90, 0);
		FollowCamera f = Get<FollowCamera>(Make("cam", typeof(FollowCamera)));
		f.target = target.transform;
		f.rotationDamping = 50;
		GameObject child = Make("wheel", typeof(SmoothParentRotation));
		child.transform.parent = target.transform;
		Step();
		Near(new Vector3(-0.2f, 0.1f, 0), f.transform.position);
		Vector3 look = (new Vector3(2.2f, 5.9f, 0)).normalized;
		Assert.Equal(look.y, f.transform.TransformDirection(new Vector3(0, 0, 1)).y, 3);
		// One frame turns the child 9° of the parent's 90°; after 200 more it has caught up.
		Assert.Equal(9, child.transform.eulerAngles.y, 2);
		Step(200);
		Assert.Equal(90, child.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void MoveGUIonDrag_KeepsTheGrabOffset()
	{
		Cam();
		GameObject go = Make("panel", typeof(GUITexture), typeof(MoveGUIonDrag));
		go.transform.position = new Vector3(0.4f, 0.5f, 0);
		// Grabbed at the centre and moved by (+256, -192) px, the panel shifts by +0.25 on both
		// axes, from (0.4, 0.5) to (0.65, 0.75), keeping its grab offset. After release, mouse
		// moves leave it put.
		Host.MoveMouse(512, 384);
		Host.HoldMouse(true);
		Step();
		Host.MoveMouse(768, 192);
		Step();
		Near(new Vector3(0.65f, 0.75f, 0), go.transform.position);
		Host.HoldMouse(false);
		Step();
		Host.MoveMouse(600, 300);
		Step();
		Near(new Vector3(0.65f, 0.75f, 0), go.transform.position);
	}

	[Theory]
	[InlineData(0.02f, "50.0")]
	[InlineData(0.001f, "1,000.0")]
	public void FPSCounter_And_CPUThrottle(float step, string shown)
	{
		Time.fixedDeltaTime = step;
		GameObject go = Make("fps", typeof(GUIText), typeof(FPSCounter), typeof(CPUThrottle));
		// With a cap of 50 fps, five frames must take at least 100 ms. timeLeft ends at 1 / step,
		// i.e. 50 or 1000. The counter prints the rate with one decimal and a thousands separator.
		Get<CPUThrottle>(go).capFps = 50;
		Stopwatch watch = Stopwatch.StartNew();
		Step(5);
		Assert.True(watch.ElapsedMilliseconds >= 100);
		Assert.Equal(shown, Get<GUIText>(go).text);
		Assert.Equal((int)(1 / step), Get<CPUThrottle>(go).timeLeft);
		// Paused, the throttle still sleeps.
		Time.timeScale = 0;
		watch.Restart();
		Step(5);
		Assert.True(watch.ElapsedMilliseconds >= 100);
		Assert.Empty(Errors());
	}

	[Fact]
	public void TextInput_EditsAtTheCaret()
	{
		GameObject go = Make("input", typeof(GUIText), typeof(TextInput));
		Host.Type("abc");
		Step();
		Assert.Equal("abc|", Get<GUIText>(go).text);
		// The caret is drawn as '|'. In the second frame the arrow and the typed X arrive
		// together, and the result "aX|bc" shows the key moves the caret first. Likewise "\b" with
		// RightArrow moves to after b and then deletes b, giving "aX|c".
		Host.PressKey(KeyCode.LeftArrow);
		Step();
		Host.PressKey(KeyCode.LeftArrow);
		Host.Type("X");
		Step();
		Assert.Equal("aX|bc", Get<GUIText>(go).text);
		Host.Type("\b");
		Host.PressKey(KeyCode.RightArrow);
		Step();
		Assert.Equal("aX|c", Get<GUIText>(go).text);
	}

	[Fact]
	public void RealTime_IgnoresTimeScale()
	{
		Make("clock", typeof(RealTime));
		Time.timeScale = 0;
		Step(2);
		Assert.Equal(0, Time.deltaTime);
		Assert.Equal(0.02f, RealTime.deltaTime, 4);
	}

	[Fact]
	public void UniqueRandom_AndHandles()
	{
		// Each run of three draws is a shuffle of 1, 2 and 3 with no repeats, and the next run
		// starts afresh.
		UniqueRandomGenerator g = new UniqueRandomGenerator(1, 3);
		int[] n = Enumerable.Range(0, 6).Select(i => g.getRandomNumber()).ToArray();
		Assert.Equal(new[] { 1, 2, 3 }, n.Take(3).OrderBy(i => i));
		Assert.Equal(new[] { 1, 2, 3 }, n.Skip(3).OrderBy(i => i));
		object a = _Handles.GetState(typeof(ArrayList), "unique", 1);
		Assert.IsType<ArrayList>(a);
		Assert.Same(a, _Handles.GetState(typeof(ArrayList), "unique", 1));
		Assert.NotSame(a, _Handles.GetState(typeof(ArrayList), "unique", 2));
	}

	[Fact]
	public void MouseManager_BlockedByGUIAndCameras()
	{
		MouseManager m = Get<MouseManager>(Make("mouse", typeof(MouseManager)));
		Cam();
		GameObject tex = Make("icon", typeof(GUITexture));
		tex.transform.position = new Vector3(0.9f, 0.9f, 0);
		tex.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		Camera radar = Get<Camera>(Make("radar", typeof(Camera)));
		radar.rect = new Rect(0, 0, 0.5f, 0.5f);
		// Host mouse y runs down from the top: (921, 77) lands on the icon near the top-right
		// corner. (100, 700) lies inside the radar's lower-left quarter, which blocks only while
		// the radar is registered. The centre (512, 384) is not blocked.
		bool At(float x, float y) { Host.MoveMouse(x, y); return m.IsBlocked(); }
		Assert.True(At(921, 77));
		Assert.False(At(100, 700));
		m.AddBlockingCamera(radar);
		Assert.True(At(100, 700));
		Assert.False(At(512, 384));
		m.RemoveBlockingCamera(radar);
		Assert.False(At(100, 700));
	}

	[Fact]
	public void Button_ClicksOnReleaseOverIt()
	{
		Cam();
		GameObject go = Box("ok", Ahead, typeof(GUIText), typeof(Button));
		Button b = Get<Button>(go);
		int clicks = 0;
		b.Click += (s, e) => clicks++;
		// The press arms the button and tints it red; the click is counted on release a frame
		// later. A press followed by a move away before release counts nothing and resets the
		// colour to white.
		Host.ClickMouse(512, 384);
		Step();
		Assert.Equal(ButtonState.armed, b.state);
		Assert.Equal(Color.red, Get<GUIText>(go).material.color);
		Step();
		Assert.Equal(1, clicks);
		Assert.Equal(ButtonState.hover, b.state);
		Host.ClickMouse(512, 384);
		Step();
		Host.MoveMouse(0, 0);
		Step();
		Assert.Equal(1, clicks);
		Assert.Equal(Color.white, Get<GUIText>(go).material.color);
	}

	[Fact]
	public void MouseForwarding_ToTargetAndParent()
	{
		Cam();
		GameObject target = Make("door", typeof(MessageReceiver));
		GameObject lever = Box("lever", Ahead, typeof(GUITexture), typeof(SendMessageOnMouseDown));
		SendMessageOnMouseDown s = Get<SendMessageOnMouseDown>(lever);
		s.target = target;
		s.messageName = "Fire";
		Host.MoveMouse(512, 384);
		Step();
		// Hovering tints the texture to (0.6, 0.6, 0.6, 0.5), and leaving sets it to grey.
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 0.5f), Get<GUITexture>(lever).color);
		Host.HoldMouse(true);
		Step(3);
		Host.HoldMouse(false);
		Step();
		Assert.Equal(2, Get<MessageReceiver>(target).fired);
		Host.MoveMouse(0, 0);
		Step();
		Assert.Equal(Color.grey, Get<GUITexture>(lever).color);
		Object.DestroyImmediate(lever);
		// The knob, 3 ahead and a child of the door, passes one down and one up to its parent.
		GameObject knob = Box("knob", new Vector3(0, 0, 3), typeof(ForwardMouseToParent));
		knob.transform.parent = target.transform;
		Host.ClickMouse(512, 384);
		Step(2);
		MessageReceiver r = Get<MessageReceiver>(target);
		Assert.True(r.downs == 1 && r.ups == 1);
	}

	[Fact]
	public void ClickToStart_AndFullScreen()
	{
		Host.RegisterScene(0, "menu", () => Make("Menu"));
		Host.RegisterScene(1, "mission", () =>
		{
			Cam();
			Make("MissionDescription");
			Make("FadeoutPlane");
			Box("start", Ahead, typeof(GUIText), typeof(ClickToStart));
			Box("full", new Vector3(0, 0, 9), typeof(FullScreen));
		});
		Host.LoadLevel(1);
		Time.timeScale = 0;
		// The first click resumes time and removes the description, the fade plane and the start
		// box. That clears the way so the second click reaches the full-screen box at z = 9, which
		// loads the menu.
		Host.ClickMouse(512, 384);
		Step();
		Assert.Equal(1, Time.timeScale);
		Assert.True(GameObject.Find("/MissionDescription") == null && GameObject.Find("/FadeoutPlane") == null && GameObject.Find("start") == null);
		Host.ClickMouse(512, 384);
		Step();
		Assert.NotNull(GameObject.Find("Menu"));
		Assert.Null(GameObject.Find("full"));
	}

	[Fact]
	public void KeptObjects_AcrossLevelLoads()
	{
		// Clears GlobalSingleton's private table so instances from earlier tests don't count.
		typeof(GlobalSingleton).GetField("instancesByType", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Hashtable());
		Host.RegisterScene(0, "menu", () =>
		{
			Make("Music", typeof(DontDestroyOnLoad));
			Make("Globals", typeof(GlobalSingleton));
			Make("Splash", typeof(DontDestroyOnLoad), typeof(DestroyOnLoad));
			Make("Plain");
		});
		Host.RegisterScene(1, "town", () => { });
		Host.LoadLevel(0);
		Step();
		GameObject music = GameObject.Find("Music"), globals = GameObject.Find("Globals"), splash = GameObject.Find("Splash");
		// Reloading scene 0 leaves exactly one of each, and the kept objects are the same ones as
		// before. Loading scene 1 keeps Music and Globals but drops Splash and Plain.
		Host.LoadLevel(0);
		Step();
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "Music", "Globals", "Splash", "Plain" }.Select(Count));
		Assert.True(GameObject.Find("Music") == music && GameObject.Find("Globals") == globals && GameObject.Find("Splash") == splash);
		Host.LoadLevel(1);
		Step();
		Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { "Music", "Globals", "Splash", "Plain" }.Select(Count));
	}
}
