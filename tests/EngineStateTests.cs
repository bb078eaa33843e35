// Scripts whose output is engine state: read back from what the stand-in keeps.
using System.Reflection;
using UnityEngine;
using Xunit;

// Helpers shared by the engine state, NPC, editor tool and text asset tests: object paths and a main camera.
public abstract class PathAndCameraWorld : World
{
	// Makes the objects of a "/"-separated path under root, each at its parent (or finds them); gives the last.
	protected static Transform Path(Transform root, string path)
	{
		// Walks the path one name at a time; Find looks only at direct children, so
		// "Arm/R_Hand_Loc" first finds or makes Arm under root, then R_Hand_Loc under Arm. A
		// second call with a shared prefix reuses the objects already made, which the face rig
		// setup below depends on.
		foreach (string n in path.Split('/'))
		{
			Transform t = root.Find(n);
			if (t == null)
			{
				t = new GameObject(n).transform;
				t.parent = root;
				// Assigning parent keeps the world position, so the local position is zeroed
				// afterwards to put the new object exactly on its parent.
				t.localPosition = Vector3.zero;
			}
			root = t;
		}
		return root;
	}

	protected static Camera MainCamera()
	{
		GameObject go = Make("Cam", typeof(Camera));
		// The MainCamera tag is what Camera.main looks up.
		go.tag = "MainCamera";
		return Get<Camera>(go);
	}
}

public class EngineStateTests : PathAndCameraWorld
{
	/// <summary>
	/// Fills every field of s in place with assets named after n, so each preset's cubemaps and
	/// lightmaps are told apart by reference. The fog colour doubles as the flare colour, and its
	/// red part as the flare strength: white gives 1, blue gives 0. The callers below drop the
	/// return value and rely on the in-place fill.
	/// </summary>
	static CubeLightManager.LightSettings Preset(CubeLightManager.LightSettings s, string n, Color fog)
	{
		s.specularCubemap = s.specularHDRCubemap = new Cubemap(n + "Spec", 8, fog);
		s.diffuseCubemap = s.diffuseHDRCubemap = new Cubemap(n + "Diff", 8, fog);
		s.fogColor = fog;
		s.skybox = new Material("");
		s.lightMap0 = new Texture2D(n + "0", 4, 4);
		s.lightMap1 = new Texture2D(n + "1", 4, 4);
		s.lightMap2 = new Texture2D(n + "2", 4, 4);
		s.flareDirection = new Vector3(1, 0, 0);
		s.flareColor = fog;
		s.flareStrength = fog.r;
		return s;
	}

	[Fact]
	public void CubeLightManager_AppliesThePresetAndSwapsLightmaps()
	{
		MainCamera();
		CubeLightManager m = Get<CubeLightManager>(Make("Lights", typeof(CubeLightManager), typeof(LensFlare)));
		m.flare = Get<LensFlare>(m.gameObject);
		Preset(m.debug, "debug", Color.grey);
		Preset(m.sunshine, "sun", Color.white);
		Preset(m.cloudy, "cloud", Color.grey);
		Preset(m.dawn, "dawn", Color.red);
		Preset(m.night, "night", Color.blue);
		GameObject wall = Make("Wall", typeof(MeshRenderer));
		m.rootLightmapObject = wall.transform;
		// Three materials test the swap: lit carries the sunshine preset's lightMap1, brick a
		// texture of no preset, and debug the debug preset's lightMap0; after the switch to night
		// only lit changes.
		Material lit = new Material("") { mainTexture = m.sunshine.lightMap1 };
		Material brick = new Material("") { mainTexture = new Texture2D("brick", 4, 4) };
		Material debug = new Material("") { mainTexture = m.debug.lightMap0 };
		Get<MeshRenderer>(wall).sharedMaterials = new Material[] { lit, brick, debug };
		m.lighting = CubeLightManager.Lighting.sunshine;
		// The first frame's LateUpdate comes before any camera renders.
		Step();
		Assert.Empty(Errors());
		Step();
		Assert.Equal(Color.white, RenderSettings.fogColor);
		Assert.Same(m.sunshine.skybox, RenderSettings.skybox);
		Assert.Same(m.sunshine.lightMap1, lit.mainTexture);
		// Nothing changed: nothing is applied again.
		RenderSettings.fogColor = Color.green;
		Step();
		Assert.Equal(Color.green, RenderSettings.fogColor);

		m.lighting = CubeLightManager.Lighting.night;
		m.hdr = true;
		m.night.diffuseHDRCubemap = null;
		Step();
		// Color times a float scales alpha too, so Color.blue * .5f is (0, 0, 0.5, 0.5), half the
		// preset's fog colour.
		Assert.Equal(Color.blue * .5f, RenderSettings.fogColor);
		Assert.Same(m.night.skybox, RenderSettings.skybox);
		Assert.Same(m.night.lightMap1, lit.mainTexture);
		Assert.Equal("brick", brick.mainTexture.name);
		Assert.Same(m.debug.lightMap0, debug.mainTexture);
		Assert.Equal(Color.blue, m.flare.color);
		// Preset gave night a flareStrength of blue's red part, 0, the brightness expected here.
		Assert.Equal(0f, m.flare.brightness);
		Assert.Equal(Quaternion.LookRotation(new Vector3(1, 0, 0)), m.flare.transform.rotation);
	}

	[Fact]
	public void CubeLightManager_LogsMissingCubemapsAndRoot()
	{
		MainCamera();
		CubeLightManager m = Get<CubeLightManager>(Make("Lights", typeof(CubeLightManager)));
		Step(2);
		Assert.True(Logged("Specular cubemap not found"));
		Assert.True(Logged("Diffuse cubemap not found"));
		Assert.True(Logged("root lightmap object must be set"));
	}

	[Fact]
	public void ShadowRenderer_ProjectsTheRectOnItsTextureAndKeysScaleTheShadow()
	{
		Camera dest = MainCamera();
		dest.transform.position = new Vector3(3, 7, -2);
		dest.transform.rotation = Quaternion.LookRotation(new Vector3(1, -1, 1));
		Camera shadow = Get<Camera>(Make("Shadow", typeof(Camera)));
		shadow.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
		// With the shadow camera looking straight down, the 20 by 10 rect is centred at (10, 5) in
		// x and z. The camera sits 50 above that centre, with an orthographic frustum of half the
		// rect each way.
		ShadowRenderer.SetupMatrix(new Rect(0, 0, 20, 10), shadow, dest, 0, 0);
		Assert.Equal(new Vector3(10, 50, 5), shadow.transform.position);
		Assert.Equal(Matrix4x4.Ortho(-10, 10, -5, 5, 0, 50), shadow.projectionMatrix);
		// _ShadowProj takes a point in dest's view to the shadow texture: the rect's far corner to (1, 1).
		Vector3 t = ((Matrix4x4)Shader.globals["_ShadowProj"]).MultiplyPoint(dest.worldToCameraMatrix.MultiplyPoint(new Vector3(20, 0, 10)));
		Assert.Equal(new[] { 1f, 1f }, new[] { t.x, t.y }, new FloatNear());
		// An x offset of 0.1 shifts the frustum by -5 (0.1 of the height 50): from -15 to 5.
		ShadowRenderer.SetupMatrix(new Rect(0, 0, 20, 10), shadow, dest, 0.1f, 0);
		// m03 of an orthographic matrix is -(right + left) / (right - left), so -(5 + -15) / 20 =
		// 0.5.
		Assert.Equal(0.5f, shadow.projectionMatrix.m03, 4);

		ShadowRenderer r = (ShadowRenderer)dest.gameObject.AddComponent(typeof(ShadowRenderer));
		// shadowColor starts with alpha 1; the alpha is read back from the _ShadowColor global,
		// and each press gets its own Step so it lands on a separate frame.
		r.shadowColor = Color.white;
		Host.PressKey(KeyCode.I);
		Step();
		Host.PressKey(KeyCode.I);
		Step();
		Host.PressKey(KeyCode.O);
		Step();
		Assert.Equal(1.1f, ((Color)Shader.globals["_ShadowColor"]).a, 4);
	}

	[Fact]
	public void CameraCubeLightManager_GivesShadersTheCameraRotationOnly()
	{
		Camera cam = MainCamera();
		cam.gameObject.AddComponent(typeof(CameraCubeLightManager));
		cam.transform.position = new Vector3(1, 2, 3);
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 1));
		Step();
		Matrix4x4 m = (Matrix4x4)Shader.globals["_ViewToWorld"];
		// The camera sits at (1, 2, 3), yet the origin maps to the origin: the matrix carries no
		// translation.
		Assert.Equal(Vector3.zero, m.MultiplyPoint(Vector3.zero));
		// Camera view space looks down -z, so view-space (0, 0, -1) must come out as the camera's
		// world forward.
		Assert.True((m.MultiplyPoint(new Vector3(0, 0, -1)) - cam.transform.rotation * Vector3.forward).magnitude < 1e-5f);
	}

	[Fact]
	public void LightWires_SagsTheWireToItsLastChild()
	{
		GameObject wire = Make("Wire", typeof(LineRenderer));
		// Mid's offset of (1, 1, 1) is not on the wire: the points run straight from the wire's
		// origin to End at x 9.
		Path(wire.transform, "Mid").localPosition = Vector3.one;
		Path(wire.transform, "End").localPosition = new Vector3(9, 0, 0);
		wire.AddComponent(typeof(LightWires));
		Step();
		Vector3[] p = Get<LineRenderer>(wire).Positions;
		Assert.Equal(new[] { 10f, 0, 9 }, new[] { p.Length, p[0].magnitude, p[9].x }, new FloatNear());
		// Points are one unit apart in x, and the sag is symmetric: point i sits as low as point 9
		// - i.
		for (int i = 1; i < 9; i++)
			Assert.Equal(new[] { i, p[9 - i].y }, new[] { p[i].x, p[i].y }, new FloatNear());
		// Parabolic: 1 - (1 - 2i/9)^2 of a depth 0.05 to 0.1 of the length.
		Assert.Equal(2.5f, p[4].y / p[1].y, 3);
		// Dividing p[4] by its share 80/81 leaves the full depth. On a length of 9 the 0.05 to 0.1
		// range is 0.45 to 0.9, and y is negative because the wire hangs down.
		Assert.InRange(-p[4].y / (80f / 81), 0.45f, 0.9f);
	}

	// Sees the texture each image effect before it on the camera left active.
	class ActiveProbe : MonoBehaviour
	{
		public RenderTexture source, active;

		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			this.source = source;
			// RenderTexture.active is read at the moment this effect runs, so it shows what the
			// effects before it left bound.
			active = RenderTexture.active;
		}
	}

	[Fact]
	public void BlurEffect_PingPongsItsPassesAndBlitsTheLast()
	{
		Camera cam = MainCamera();
		BlurEffect blur = (BlurEffect)cam.gameObject.AddComponent(typeof(BlurEffect));
		ActiveProbe probe = (ActiveProbe)cam.gameObject.AddComponent(typeof(ActiveProbe));
		Texture[] read = new Texture[3];
		for (int levels = 0; levels < 3; levels++)
		{
			blur.levels = levels;
			// The counters are reset on each pass through the loop, so each count covers one frame
			// only.
			GL.primitives = GL.vertices = 0;
			Step();
			// One quad each: the 4x downsample, each level, the blit.
			Assert.Equal(new[] { levels + 2, 4 * (levels + 2), 0 }, new[] { GL.primitives, GL.vertices, GL.matrixDepth });
			Assert.Same(probe.source, probe.active);
			read[levels] = (Texture)Shader.globals["__RenderTex"];
			// The buffers are a quarter of the 1024-pixel width: 256.
			Assert.Equal(1024 / 4, read[levels].width);
		}
		// The same two buffers come each frame: the blit reads the one the last pass wrote.
		Assert.NotSame(read[0], read[1]);
		// The downsample writes buffer A and each level flips buffers: 0 levels end on A, 1 on B,
		// and 2 back on A.
		Assert.Same(read[0], read[2]);
		Assert.Empty(Errors());
	}

	[Theory]
	[InlineData(1280, 1024, 0f, 0.1484f, 1f, 0.7031f)]
	[InlineData(2560, 1080, 0.125f, 0f, 0.75f, 1f)]
	[InlineData(1920, 1080, 0f, 0f, 1f, 1f)]
	public void Letterboxer_BarsTheScreenTo16By9(int w, int h, float x, float y, float rw, float rh)
	{
		Camera cam = MainCamera();
		// 1024 by 576 is exactly 16:9, so the component starts on a screen that needs no bars
		// before the size changes.
		Host.SetScreenSize(1024, 576);
		Letterboxer box = (Letterboxer)cam.gameObject.AddComponent(typeof(Letterboxer));
		Host.SetScreenSize(w, h);
		Step();
		Rect r = cam.rect;
		// At 1280 by 1024 a 16:9 band is 1280 * 9/16 = 720 high, 720/1024 = 0.7031, centred at y
		// (1 - 0.7031)/2 = 0.1484. At 2560 by 1080 the band is 1080 * 16/9 = 1920 wide, 0.75 of
		// the width, at x 0.125.
		Assert.Equal(new[] { x, y, rw, rh }, new[] { r.x, r.y, r.width, r.height }, new FloatNear());
		box.enabled = false;
		// Disabling the component puts the full-screen rect back at once, without a Step.
		Assert.Equal(new Rect(0, 0, 1, 1), cam.rect);
	}

	class FloatNear : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.001f; }
		/// <summary>
		/// Every float hashes alike, so only Equals decides, and near values are never split by
		/// their hashes.
		/// </summary>
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void PlaceRadarCamera_KeepsTheRadarInPixelsAcrossResizes()
	{
		Camera cam = MainCamera();
		cam.gameObject.AddComponent(typeof(PlaceRadarCamera));
		Host.SetScreenSize(1000, 800);
		Step();
		Rect r = cam.rect;
		// At 1000 by 800 the radar is 158 px wide and 155 px high, with its left edge 813 px in
		// and its bottom 562 px up.
		Assert.Equal(new[] { 0.813f, 0.7025f, 0.158f, 0.19375f }, new[] { r.x, r.y, r.width, r.height }, new FloatNear());
		Host.SetScreenSize(2000, 800);
		Step();
		// Its left edge stays 187 px from the right side: 1000 - 813 = 2000 - 1813.
		Assert.Equal(1813f, cam.rect.x * 2000, 2);
	}

	[Fact]
	public void HUDScreenWidth_ScalesXByTheCameraAspect()
	{
		Host.SetScreenSize(1280, 720);
		GameObject hud = Make("Hud", typeof(Camera));
		GameObject item = new GameObject("Item");
		item.transform.parent = hud.transform;
		item.transform.localPosition = new Vector3(1.33f, 2, 3);
		item.AddComponent(typeof(HUDScreenWidth));
		// No Step runs, so the change happens as the component is added: x becomes the aspect
		// 1280/720 = 16/9 while y and z stay.
		Assert.Equal(new Vector3(16f / 9, 2, 3), item.transform.localPosition);
	}

	[Fact]
	public void PlayMovie_StartsItsMovie()
	{
		PlayMovie p = Get<PlayMovie>(Make("Movie", typeof(PlayMovie)));
		p.tex = new MovieTexture("intro", 64, 32);
		Step();
		Assert.True(p.tex.isPlaying);
	}

	[Fact]
	public void HeadToBody_GluesTheFaceRigAndHelmetToTheAnimatedHead()
	{
		Transform npc = new GameObject("Npc").transform;
		Transform rig = Path(npc, "Rig");
		Transform mouth = Path(rig, "Face_Neck/Face_Head/Face_MouthGroup");
		Path(rig, "Face_Neck/Face_Head/Face_FaceGroup");
		Path(rig, "Face_Neck/Face_Head/Face_L_EyeGroup");
		Path(rig, "Face_Neck/Face_Head/Face_R_EyeGroup");
		Transform neck = Path(rig, "Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3/Neck");
		Transform head = Path(neck, "Head");
		// Head sits 1 above the neck and Face_Head 1 above Face_Neck, so once glued both heads
		// share the same offset.
		head.localPosition = rig.Find("Face_Neck/Face_Head").localPosition = new Vector3(0, 1, 0);
		Transform helmet = Path(npc, "Helmet");
		helmet.gameObject.tag = "HIGH_HEAD";
		helmet.position = new Vector3(0, 1.5f, 0);
		// The face rig's head and the helmet start turned two different ways.
		rig.Find("Face_Neck/Face_Head").rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
		helmet.rotation = Quaternion.LookRotation(new Vector3(0, 1, 1));
		// The mouth's local offset is set before HeadToBody is added and zeroed after; the check
		// below finds 0.1 again.
		mouth.localPosition = new Vector3(0, 0, 0.1f);
		rig.gameObject.AddComponent(typeof(HeadToBody));

		neck.position = new Vector3(3, 0, 0);
		neck.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
		mouth.localPosition = Vector3.zero;
		Step();
		Assert.Equal(neck.position, rig.Find("Face_Neck").position);
		Assert.Equal(head.position, rig.Find("Face_Neck/Face_Head").position);
		Assert.Equal(head.rotation, rig.Find("Face_Neck/Face_Head").rotation);
		Assert.Equal(new Vector3(0, 0, 0.1f), mouth.localPosition);
		// The head ends at (3, 1, 0), and the helmet keeps its 0.5 above it.
		Assert.True((helmet.position - new Vector3(3, 1.5f, 0)).magnitude < 1e-4f);
		// The head ends turned as it started, so the helmet does too.
		Assert.True((helmet.rotation * Vector3.forward - new Vector3(0, 1, 1).normalized).magnitude < 1e-4f);
		Assert.Empty(Errors());
	}

	// An NPC whose skeleton (its AnimationController) has a hand locator.
	static GameObject Skeleton(out Transform hand)
	{
		GameObject npc = new GameObject("Npc");
		GameObject skel = Make("Skel", typeof(Animation), typeof(AnimationController));
		skel.transform.parent = npc.transform;
		hand = Path(skel.transform, "Arm/R_Hand_Loc");
		hand.position = new Vector3(1, 2, 3);
		hand.rotation = Quaternion.LookRotation(new Vector3(1, 0, 1));
		return npc;
	}

	[Fact]
	public void CharacterProp_FollowsItsLocatorHiddenOrNot()
	{
		Transform hand;
		GameObject npc = Skeleton(out hand);
		CharacterProp prop = Get<CharacterProp>(Make("Cup", typeof(CharacterProp), typeof(MeshRenderer)));
		prop.startActive = false;
		prop.Setup(npc.transform);
		Step();
		Assert.Equal(hand.position, prop.transform.position);
		Assert.Equal(hand.rotation, prop.transform.rotation);
		// startActive false hides the renderer, yet the prop still follows the locator.
		Assert.False(Get<MeshRenderer>(prop.gameObject).enabled);

		prop.ChangeLocator("L_Hand_Loc", npc.transform);
		// An unknown locator name disables the prop, and the log joins the NPC's name and the
		// locator name.
		Assert.False(prop.enabled);
		Assert.True(Logged("Npc: Unable to find locatorL_Hand_Loc"));
	}

	[Fact]
	public void GrabLocator_MovesThePropToTheFoundLocator()
	{
		Transform hand;
		GameObject npc = Skeleton(out hand);
		GameObject grab = new GameObject("Grab");
		// The component is reached by name, reflection and SendMessage only, so its field names
		// and its Attach message are what this test depends on. RequireReceiver makes a missing
		// Attach an error.
		Component g = grab.AddComponent("GrabLocator");
		Transform prop = new GameObject("Prop").transform;
		g.GetType().GetField("attachmentPointProp").SetValue(g, prop);
		g.SendMessage("Attach", npc.transform.Find("Skel"), SendMessageOptions.RequireReceiver);
		Step();
		Assert.Equal(hand.position, prop.position);
		Assert.Equal(hand.rotation, prop.rotation);

		g.GetType().GetField("npcLocName").SetValue(g, "Nope");
		g.SendMessage("Attach", npc.transform.Find("Skel"), SendMessageOptions.RequireReceiver);
		Assert.False(((Behaviour)g).enabled);
		Assert.True(Logged("Npc: Unable to find locatorNope"));
	}
}
