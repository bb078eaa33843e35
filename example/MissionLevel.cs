// The example start, doing the engine's part: scene 2, the mission level, built in code with placeholder art.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class MissionLevel
{
	// The character models the level has, by sprite name (see RegisterAssets).
	static SpriteName[] sprites = { SpriteName.malePlayer, SpriteName.femalePlayer, SpriteName.leah, SpriteName.muhammed, SpriteName.oldMan, SpriteName.womanBlue };

	static GUISkin skin;

	// The level's objects; the mission prefab that MissionLoader chose is instantiated by MissionManager.
	public static void Build()
	{
		MissionPrefabs();
		skin = new GUISkin();
		skin.name = "MissionSkin";

		GameObject ground = Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), new Color(0.6f, 0.55f, 0.4f, 1), true);
		ground.layer = (int)GOLayer.kGround;

		GameObject cameraObject = Make("Main Camera", null, new Vector3(0, 14, -14));
		cameraObject.tag = "MainCamera";
		Add<Camera>(cameraObject).fieldOfView = 40;
		Add<AudioListener>(cameraObject);
		Add<PersCamera>(cameraObject).fadeTexture = Tex("White", 8, 8);
		Shots(Add<DialogueCamera>(cameraObject));

		GameObject conversations = Make("ConversationManager", null, Vector3.zero);
		ConversationManager cm = Add<ConversationManager>(conversations);
		cm.template = Host.NewTextAsset("LogTemplate", "${name}: ${question}\n${reply}\n");

		GameObject quotes = Make("QuoteManager", null, Vector3.zero);
		Art(Add<QuoteManager>(quotes));
		Art(Add<WriteArticle>(quotes));

		GameObject gui = Make("IngameGUI", null, Vector3.zero);
		IngameGUI ingame = Add<IngameGUI>(gui);
		ingame.mouseOverColor = new Color(1, 0.8f, 0.2f, 1);
		Art(ingame);
		OverlayGUI overlay = Add<OverlayGUI>(gui);
		overlay.rotateLeft = Tex("RotateLeft", 32, 16);
		overlay.rotateRight = Tex("RotateRight", 32, 16);
		overlay.flash1Color = new Color(1, 0.3f, 0.1f, 1);
		overlay.flash2Color = new Color(1, 1, 0.4f, 1);
		Art(overlay);
		Art(Add<ConversationGUI>(gui));
		Art(Add<TextScroller>(Make("TextScroller", null, Vector3.zero)));
		Art(Add<FailedScreen>(Make("FailedScreen", null, Vector3.zero)));
		Map();

		Sounds();
		Add<NPCManager>(Make("NPCManager", null, Vector3.zero));
		Nodes();

		Transform spriteManager = Make("SpriteManager", null, Vector3.zero).transform;
		Add<SpriteManager>(spriteManager.gameObject);
		foreach (SpriteName sprite in sprites)
		{
			SpriteManagerMesh mesh = Add<SpriteManagerMesh>(Make(sprite.ToString(), spriteManager, Vector3.zero));
			mesh.spriteName = sprite;
			mesh.model = (GameObject)Resources.Load("Characters/" + sprite);
			// Kind 1 nodes are the road: walkers go round it when they can.
			mesh.costFactors = new Vector4(0, 2, 0, 0);
		}

		CarSpawnManager traffic = Add<CarSpawnManager>(Make("CarSpawnManager", null, Vector3.zero));
		traffic.carPrefabs = Cars();
		traffic.maxCars = 3;

		PersPlayer player = Add<PersPlayer>(Make("Player", null, Vector3.zero));
		player.maleSpriteName = SpriteName.malePlayer;
		player.femaleSpriteName = SpriteName.femalePlayer;

		// Last, as its Awake instantiates the mission.
		GameObject manager = Make("MissionManager", null, Vector3.zero);
		Add<MissionManager>(manager);
		Add<MissionScoreKeeper>(manager);
	}

	// The talk shots, offsets along the line from the NPC (-z) to the player (+z).
	static void Shots(DialogueCamera dc)
	{
		dc.establish = Shot(new Vector3(4, 1.5f, 0), Vector3.zero, false);
		dc.ots = Shot(new Vector3(0.5f, 0.3f, 2), new Vector3(0, 0, -1), false);
		dc.revOts = Shot(new Vector3(-0.5f, 0.3f, -2), new Vector3(0, 0, 1), true);
		dc.ots2 = Shot(new Vector3(0.4f, 0.2f, 1.6f), new Vector3(0, 0, -1), false);
		dc.revOts2 = Shot(new Vector3(-0.4f, 0.2f, -1.6f), new Vector3(0, 0, 1), true);
		dc.medium = Shot(new Vector3(1.5f, 0.2f, 0.3f), new Vector3(0, 0, -0.6f), false);
		dc.revMedium = Shot(new Vector3(-1.5f, 0.2f, -0.3f), new Vector3(0, 0, 0.6f), true);
		dc.close = Shot(new Vector3(0.8f, 0.1f, 0), new Vector3(0, 0, -0.6f), false);
		dc.revClose = Shot(new Vector3(-0.8f, 0.1f, 0), new Vector3(0, 0, 0.6f), true);
	}

	static DialogueCamera.PositionAndTarget Shot(Vector3 position, Vector3 lookAt, bool playerShot)
	{
		DialogueCamera.PositionAndTarget shot = new DialogueCamera.PositionAndTarget(position, lookAt);
		shot.playerShot = playerShot;
		return shot;
	}

	static void Map()
	{
		GameObject go = Make("MiniMap", null, Vector3.zero);
		MiniMap map = Add<MiniMap>(go);
		map.map = Tex("Map", 1024, 1024);
		map.playerIcon = Tex("PlayerIcon", 16, 16);
		map.npcIcon = Tex("NpcIcon", 16, 16);
		map.customIcon = Tex("PlaceIcon", 16, 16);
		// Wider than deep, so the map and its close button fit a 4:3 screen.
		map.bottomLeft = Make("MapBottomLeft", go.transform, new Vector3(-60, 0, -40)).transform;
		map.topRight = Make("MapTopRight", go.transform, new Vector3(60, 0, 40)).transform;
		map.customMapEntries = new MiniMap.CustomMapEntry[] { Place("MAP_Market", new Vector3(-15, 0, -15)), Place("MAP_School", new Vector3(-10, 0, 15)), Place("MAP_BusStop", new Vector3(20, 0, -22), "Checkpoint") };
		Art(map);
	}

	static MiniMap.CustomMapEntry Place(string textID, Vector3 position, params string[] hideIn)
	{
		MiniMap.CustomMapEntry entry = new MiniMap.CustomMapEntry();
		entry.textID = textID;
		entry.worldPosition = position;
		entry.hideIn = hideIn;
		return entry;
	}

	// The sounds SoundManager and the scripts ask for by name, and a sound zone near the market.
	static void Sounds()
	{
		GameObject go = Make("SoundManager", null, Vector3.zero);
		SoundManager sm = Add<SoundManager>(go);
		sm.defaultClip = new AudioClip("DefaultSound", 1);
		sm.palestinianDesertLine = -40;
		sm.israeliDesertLine = 40;
		sm.mixingZone = 20;
		Sound(go, "PlayerWalk", 0.5f, 0.6f);
		Sound(go, "PlayerRun", 0.4f, 0.7f);
		Sound(go, "PalestinianCityAmbience", 12, 0.5f);
		Sound(go, "DesertAmbience", 15, 0.5f);
		Sound(go, "IsraeliCityAmbience", 12, 0.5f);
		Sound(go, "Fountain", 4, 0.8f);
		Sound(go, "Birds", 2, 0.6f);
		Sound(go, "Chatter", 3, 0.6f);
		foreach (string mood in new string[] { "annoyed", "angry", "rage" })
			foreach (GameObject car in Cars())
				Sound(go, car.name + mood, 0.5f, 1);

		SoundZoneRune zone = Add<SoundZoneRune>(Make("MarketSounds", null, new Vector3(-15, 0, -15)));
		zone.mainSoundName = "Fountain";
		zone.mainSoundMinPause = 2;
		zone.mainSoundMaxPause = 5;
		zone.sounds = new AudioElementRune[] { Element("Birds", 0.7f), Element("Chatter", 0.3f) };
	}

	static void Sound(GameObject go, string soundName, float length, float volume)
	{
		AUXAudioSource sound = Add<AUXAudioSource>(go);
		sound.soundName = soundName;
		sound.clip = new AudioClip(soundName, length);
		sound.volume = volume;
	}

	static AudioElementRune Element(string soundName, float probability)
	{
		AudioElementRune element = new AudioElementRune();
		element.soundName = soundName;
		element.probability = probability;
		return element;
	}

	// A 5 x 5 grid of nodes 10 apart, linked across and diagonally, that covers the walkable square
	// -25..25; the row z = -20 is road.
	static void Nodes()
	{
		GameObject go = Make("PathFinder", null, Vector3.zero);
		Add<PathFinder>(go);
		NavigationNode[,] grid = new NavigationNode[5, 5];
		for (int x = 0; x < 5; x++)
			for (int z = 0; z < 5; z++)
			{
				NavigationNode node = Add<NavigationNode>(Make("Node " + x + "," + z, go.transform, new Vector3(x * 10 - 20, 0, z * 10 - 20)));
				node.radius = 7.5f;
				node.kind = z == 0 ? 1 : 0;
				grid[x, z] = node;
			}
		for (int x = 0; x < 5; x++)
			for (int z = 0; z < 5; z++)
			{
				List<NavigationNode> links = new List<NavigationNode>();
				if (x < 4)
					links.Add(grid[x + 1, z]);
				if (z < 4)
					links.Add(grid[x, z + 1]);
				if (x < 4 && z < 4)
					links.Add(grid[x + 1, z + 1]);
				if (x > 0 && z < 4)
					links.Add(grid[x - 1, z + 1]);
				grid[x, z].neighbours = links.ToArray();
			}
	}

	// ---- building helpers ----

	// An object under parent (none: a root) at that local position.
	static GameObject Make(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	// A root made a prefab at once, so the scripts added to it do not wake.
	internal static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Host.MakePrefab(go);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	static Mesh cube;

	// A plain box of that size with its centre at position; collider gives it a BoxCollider too.
	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, Color colour, bool collider)
	{
		if (cube == null)
		{
			cube = new Mesh();
			cube.name = "Cube";
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
			cube.vertices = corners;
			cube.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		}
		GameObject go = Make(name, parent, position);
		go.transform.localScale = size;
		Add<MeshFilter>(go).mesh = cube;
		Material material = new Material("");
		material.name = name;
		material.color = colour;
		Add<MeshRenderer>(go).sharedMaterials = new Material[] { material };
		if (collider)
			Add<BoxCollider>(go);
		return go;
	}

	internal static Texture2D Tex(string name, int width, int height)
	{
		return new Texture2D(name, width, height);
	}

	// Placeholder art for the public fields still empty: a style (also for an unnamed one), a blank texture or
	// the level's skin, named by the field.
	internal static T Art<T>(T target)
	{
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = field.GetValue(target);
			if (field.FieldType == typeof(GUIStyle) && (value == null || ((GUIStyle)value).name == ""))
				field.SetValue(target, new GUIStyle { name = field.Name });
			else if (value != null)
				continue;
			else if (field.FieldType == typeof(GUISkin))
				field.SetValue(target, skin);
			else if (field.FieldType == typeof(Texture) || field.FieldType == typeof(Texture2D))
				field.SetValue(target, Tex(field.Name, 32, 32));
		}
		return target;
	}
}
