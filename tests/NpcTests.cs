// Scripts that need characters: blob shadows, the radar, Fix Layers, the dialogue camera and
// LayeredCameraController, on a bare level built here.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NpcTests : PathAndCameraWorld
{
	const string Talk = "<script><card name='a'><line>Hello there.</line><reply text='Go on.'><goto card='b'/></reply></card>"
		+ "<card name='b'><line>The road was closed.</line><reply text='Bye.'><end/></reply></card></script>";

	// The model every character spawns: a body and a rig whose chest is 1 up.
	static GameObject Model()
	{
		GameObject model = new GameObject("Model");
		Host.MakePrefab(model);
		Make("Body", typeof(MeshRenderer)).transform.parent = model.transform;
		Transform rig = Path(model.transform, "Rig");
		((Animation)rig.gameObject.AddComponent(typeof(Animation))).AddClip(new AnimationClip("Idle2", 1), "Idle2");
		rig.gameObject.AddComponent(typeof(AnimationController));
		Path(rig, "Root").localPosition = Vector3.up;
		Path(rig, "Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3");
		return model;
	}

	protected static ConversationAgent Agent(string name, Vector3 at, string script)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		ConversationAgent a = (ConversationAgent)go.AddComponent(typeof(ConversationAgent));
		if (script != null)
			a.conversationPartI.conversationScript = Host.NewTextAsset(name, script);
		return a;
	}

	// The managers, the model and a player (its script off, its chest at (0, 1, 4)), then build's objects.
	protected static void Level(Action build)
	{
		Host.RegisterScene(0, "Level", () =>
		{
			Get<ConversationManager>(Make("ConversationManager", typeof(ConversationManager))).template = Host.NewTextAsset("T", "${name}");
			Make("NPCManager", typeof(NPCManager));
			Make("SpriteManager", typeof(SpriteManager));
			Get<SpriteManagerMesh>(Make("Sprite", typeof(SpriteManagerMesh))).model = Model();
			Get<SpriteManagerMesh>(GameObject.Find("Sprite")).spriteName = SpriteName.averageMan;
			PersPlayer p = Get<PersPlayer>(Make("Player", typeof(PersPlayer)));
			p.enabled = false;
			p.transform.position = new Vector3(0, 0, 4);
			Transform rig = Make("Rig", typeof(Animation), typeof(AnimationController)).transform;
			rig.parent = p.transform;
			rig.localPosition = Vector3.zero;
			Path(rig, "Root").localPosition = Vector3.up;
			Path(rig, "Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3");
			build();
		});
		Host.LoadLevel(0);
	}

	[Fact]
	public void BlobShadows_OneQuadPerVisibleCharacter()
	{
		NPC walker = null;
		ConversationAgent a = null;
		BlobShadows blobs = null;
		Level(() =>
		{
			walker = Get<NPC>(Make("Walker", typeof(NPC)));
			walker.transform.position = new Vector3(10, 0, 0);
			a = Agent("Omri", Vector3.zero, Talk);
			blobs = Get<BlobShadows>(Make("Blobs", typeof(MeshFilter), typeof(BlobShadows)));
			blobs.blobSize = 1;
			blobs.blobWidth = 0.5f;
			blobs.blobOffset = 0.2f;
		});
		Step();
		Mesh mesh = Get<MeshFilter>(blobs.gameObject).mesh;
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, mesh.triangles);
		Assert.Equal(new Vector3(10.5f, 0, 0.8f), mesh.vertices[0]);
		Assert.Equal(new Vector3(-0.5f, 0, -1.2f), mesh.vertices[6]);
		// The quad shows the whole blob texture.
		Assert.Equal(new[] { new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1) }, mesh.uv.Take(4));

		foreach (Renderer r in walker.GetComponentsInChildren(typeof(Renderer)))
			r.enabled = false;
		Step();
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
		Assert.Equal(new Vector3(0.5f, 0, 0.8f), mesh.vertices[0]);
	}

	[Fact]
	public void Radar_DotsForTalkativeAgentsShownOnlyInPlay()
	{
		ParticleEmitter dots = null;
		GameObject radarCam = null;
		Level(() =>
		{
			MainCamera().gameObject.AddComponent(typeof(PersCamera));
			Make("MouseManager", typeof(MouseManager));
			Agent("Omri", new Vector3(5, 0, 0), Talk);
			Agent("Quiet", new Vector3(-5, 0, 0), null);
			radarCam = Make("RadarCam", typeof(Camera));
			Transform radar = Make("Radar", typeof(Radar)).transform;
			radar.parent = radarCam.transform;
			dots = Get<ParticleEmitter>(Make("Dots", typeof(ParticleEmitter), typeof(MeshRenderer)));
			dots.emit = false;
			dots.transform.parent = radar;
		});
		Step(25);
		Assert.Equal(1, dots.particleCount);
		Assert.Equal(0.25f, dots.renderer.material.GetColor("_TintColor").r, 3);
		MissionManager.gameMode = GameMode.TALKING;
		Assert.False(radarCam.active);
		ConversationManager.get._SendEvent(ConversationEventArgs.Type.playing);
		Assert.True(radarCam.active);
		Assert.Empty(Errors());
	}

	[Fact]
	public void FixLayers_RetagsEveryAgentByItsDialogue()
	{
		ConversationAgent a = null, b = null;
		Level(() =>
		{
			a = Agent("Omri", Vector3.zero, Talk);
			b = Agent("Quiet", new Vector3(3, 0, 0), null);
		});
		Step();
		Assert.Equal(new[] { "Conversation", "Untagged" }, new[] { a.gameObject.tag, b.gameObject.tag });
		a.gameObject.tag = "Untagged";
		b.gameObject.tag = "Conversation";
		Host.CallContextMenu(b, "Fix Layers");
		Assert.Equal(new[] { "Conversation", "Untagged" }, new[] { a.gameObject.tag, b.gameObject.tag });
	}

	static DialogueCamera.PositionAndTarget Shot(float x, float fov, bool playerShot)
	{
		DialogueCamera.PositionAndTarget s = new DialogueCamera.PositionAndTarget(new Vector3(x, 0.5f, 0), Vector3.zero);
		s.fov = fov;
		s.playerShot = playerShot;
		return s;
	}

	// A level with a dialogue camera whose shots each have their own field of view, so the camera's
	// tells which one shows, and Omri.
	static DialogueCamera ShotsLevel(out ConversationAgent omri)
	{
		DialogueCamera dc = null;
		ConversationAgent a = null;
		Level(() =>
		{
			dc = (DialogueCamera)MainCamera().gameObject.AddComponent(typeof(DialogueCamera));
			dc.establish = Shot(4, 10, true);
			dc.ots = Shot(1, 20, false);
			dc.revOts = Shot(2, 30, true);
			dc.ots2 = Shot(3, 40, false);
			dc.revOts2 = Shot(5, 50, true);
			dc.medium = dc.revMedium = dc.close = dc.revClose = Shot(6, 60, false);
			a = Agent("Omri", Vector3.zero, Talk);
		});
		Step();
		omri = a;
		return dc;
	}

	[Theory]
	[InlineData(0xFFFF, 20f)]
	[InlineData(0xFFFF & ~(1 << 2), 40f)]
	// No shot allowed: the fallback gives up and the shot asked for shows.
	[InlineData(0, 20f)]
	public void DialogueCamera_CutsBetweenShotsDuringATalk(int flags, float reactionFov)
	{
		ConversationAgent a;
		DialogueCamera dc = ShotsLevel(out a);
		a.cameraAngleFlags = flags;
		Camera cam = dc.camera;
		ConversationManager.get.EnterConversation(a);
		Assert.Equal(10f, cam.fieldOfView);
		Assert.Equal(0, cam.cullingMask & (1 << 1 | 1 << 3));
		// Midway between the chests, at the player's chest height, 4 to the side of the line.
		Assert.Equal(new Vector3(4, 1.5f, 2), cam.transform.position);

		// The first line, from a new NPC: the establishing shot holds.
		Step(300);
		Assert.Equal(10f, cam.fieldOfView);

		// The next line, from the same NPC: the reaction shot comes 1.5 s later.
		ConversationManager.get.SendMessage("ReplyClicked", "0", SendMessageOptions.RequireReceiver);
		Step(70);
		Assert.Equal(10f, cam.fieldOfView);
		Step(10);
		Assert.Equal(reactionFov, cam.fieldOfView);
	}

	// The editor's panel in play mode: the box beside a shot's button flips that shot's bit, and
	// mirror flips the shots once.
	[Fact]
	public void DialogueCamera_EditorPanelSetsShotsAndMirror()
	{
		ConversationAgent a;
		ShotsLevel(out a);
		a.cameraAngleFlags = 3;
		Application.isEditor = true;
		ConversationManager.get.EnterConversation(a);
		Step();
		var blank = Host.controls.Where(c => c.text == "" || c.textureName == "").ToList();
		// The second box stands beside OverShoulder, shot 2.
		int box = blank.IndexOf(blank.Where(c => c.kind == "Toggle").ElementAt(1));
		Click("", box);
		Assert.Equal(3 | 1 << 2, a.cameraAngleFlags);
		Click("", box);
		Assert.Equal(3, a.cameraAngleFlags);
		Click("mirror");
		Assert.True(a.xScale < 0);
		// A frame with a key event has one more GUI pass.
		Host.PressKey(KeyCode.A);
		Step();
		Assert.True(a.xScale < 0);
	}

	[Fact]
	public void LayeredCameraController_SetsDistancesByModeAndQuality()
	{
		Make("ConversationManager", typeof(ConversationManager));
		GameObject go = Make("Cam", typeof(LayeredCamera));
		Component c = go.AddComponent("LayeredCameraController");
		foreach (string f in new[] { "dialogueFocusDist", "dialogueMidDist", "dialogueFarDist", "cutsceneFocusDist", "cutsceneMidDist", "cutsceneFarDist" })
			c.GetType().GetField(f).SetValue(c, f.StartsWith("dialogue") ? 10f : 100f);
		LayeredCamera lc = Get<LayeredCamera>(go);
		lc.enabled = false;
		Step();
		QualitySettings.currentLevel = QualityLevel.Fantastic;
		MissionManager.gameMode = GameMode.TALKING;
		Assert.Equal(new[] { 15f, 15f, 15f }, new[] { lc.focusDistance, lc.midDistance, lc.farDistance });
		Assert.True(lc.enabled);
		QualitySettings.currentLevel = QualityLevel.Fastest;
		MissionManager.gameMode = GameMode.CUTSCENE;
		Assert.Equal(new[] { 70f, 70f, 70f }, new[] { lc.focusDistance, lc.midDistance, lc.farDistance });
		ConversationManager.get._SendEvent(ConversationEventArgs.Type.playing);
		Assert.False(lc.enabled);
	}
}
