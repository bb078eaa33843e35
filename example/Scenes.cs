// The example start, doing the engine's part: the scenes and resources the scripts load, built in code with placeholder art.
using UnityEngine;
// Tex and Art, the placeholder-art helpers, are MissionLevel's.
using static MissionLevel;

public static class Scenes
{
	// Scenes in build order; the last one is the end screen the menu's Quit loads.
	public static void RegisterAll()
	{
		Host.RegisterResource("Settings/SeriousGUI", SeriousGUIPrefab());
		Host.RegisterResource("Managers/SoundTrackManager", SoundTrackPrefab());
		MissionLevel.RegisterAssets();
		Scene(0, "intro", Intro);
		Scene(1, "menu", Menu);
		Scene(2, "mission", MissionLevel.Build);
		Scene(3, " loader", Loader);
		Scene(4, "end", End);
	}

	// The log tells when a scene loads.
	static void Scene(int index, string name, System.Action build)
	{
		Host.RegisterScene(index, name, () =>
		{
			Debug.Log("Scene " + index + " \"" + name + "\" loaded");
			build();
		});
	}

	static GameObject MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.AddComponent(typeof(Camera));
		return go;
	}

	static TextAsset Text(string path)
	{
		return (TextAsset)Resources.Load(path, typeof(TextAsset));
	}

	static GameObject SeriousGUIPrefab()
	{
		GameObject go = Prefab("SeriousGUI");
		SeriousGUI sg = (SeriousGUI)go.AddComponent(typeof(SeriousGUI));
		sg.alignment1Icon = Tex("alignment1Icon", 24, 16);
		sg.alignment2Icon = Tex("alignment2Icon", 24, 16);
		Art(sg);
		return go;
	}

	static GameObject SoundTrackPrefab()
	{
		GameObject go = Prefab("SoundTrackManager");
		SoundTrackManager stm = (SoundTrackManager)go.AddComponent(typeof(SoundTrackManager));
		stm.introSound = new AudioClip("IntroTrack", 40);
		stm.mainmenuSound = new AudioClip("MainMenuTrack", 60);
		stm.debriefSound = new AudioClip("DebriefTrack", 60);
		stm.extroSound = new AudioClip("ExtroTrack", 60);
		stm.creditsSound = new AudioClip("CreditsTrack", 60);
		return go;
	}

	// 0: logo, music, movie and title, then " loader".
	static void Intro()
	{
		MainCamera();
		PlayIntro intro = (PlayIntro)new GameObject("Intro").AddComponent(typeof(PlayIntro));
		intro.syteVik = Tex("Logo", 512, 256);
		intro.globalConflicts = Tex("Title", 1024, 512);
		intro.introMovie = new MovieTexture("IntroMovie", 640, 480);
	}

	// 1: the main menu and the objects GameMenu hooks up.
	static void Menu()
	{
		MainCamera();
		MainMenu menu = (MainMenu)new GameObject("MainMenu").AddComponent(typeof(MainMenu));
		menu.background = Tex("MenuBackground", 1024, 768);
		menu.skin = new GUISkin();
		menu.malePhoto = Tex("MalePhoto", 100, 130);
		menu.femalePhoto = Tex("FemalePhoto", 100, 130);
		// [0] selected and hover, [1] pressed, [2] not selected.
		menu.danishFlag = Flag("Danish");
		menu.englishFlag = Flag("English");
		menu.germanFlag = Flag("German");
		menu.swedishFlag = Flag("Swedish");
		Art(menu);
		menu.languageButton.normal.background = menu.englishFlag[2];

		// The loading screen draws with the TextScroller's styles.
		Art((TextScroller)new GameObject("TextScroller").AddComponent(typeof(TextScroller)));

		// The objects GameMenu hooks up (it hides ClickToBegin at once) and fades with.
		new GameObject("MissionInfo").AddComponent(typeof(GUITexture));
		new GameObject("MissionList").AddComponent(typeof(GUITexture));
		GameObject description = new GameObject("MissionDescription");
		description.AddComponent(typeof(GUITexture));
		Animation slide = (Animation)description.AddComponent(typeof(Animation));
		slide.clip = new AnimationClip("DescriptionSlide", 1);
		GameObject click = new GameObject("ClickToBegin");
		((GUIText)click.AddComponent(typeof(GUIText))).text = "Click to begin";
		click.AddComponent(typeof(ClickToStart));
		GameObject fadeout = new GameObject("FadeoutPlane");
		((GUITexture)fadeout.AddComponent(typeof(GUITexture))).color = new Color(0, 0, 0, 0);
	}

	static Texture2D[] Flag(string language)
	{
		string name = "Flag" + language;
		return new Texture2D[] { Tex(name + "Selected", 48, 32), Tex(name + "Pressed", 48, 32), Tex(name, 48, 32) };
	}

	// 3: what lives across levels; GameMenu loads the menu.
	static void Loader()
	{
		LocalizationManager lm = (LocalizationManager)new GameObject("LocalizationManager").AddComponent(typeof(LocalizationManager));
		lm.defaultMissionList = Text("English/Missions");
		lm.defaultHeadlineList = Text("English/Headlines");
		lm.defaultStringTable = Text("English/Strings");
		lm.defaultHelpText = Text("English/Help");
		lm.defaultCredits = Text("English/Credits");
		// The file table a player reads from the scene, made by the manager's own menu item.
		Host.CallContextMenu(lm, "BuildFileTable");

		MissionLoader loader = (MissionLoader)new GameObject("MissionLoader").AddComponent(typeof(MissionLoader));
		loader.missionPrefabs = MissionLevel.MissionPrefabs();

		GameMenu gameMenu = (GameMenu)new GameObject("GameMenu").AddComponent(typeof(GameMenu));
		gameMenu.missionSource = Text("English/MissionMenu");
		gameMenu.missionListTemplate = Host.NewTextAsset("MissionListTemplate", "<html><body>$text</body></html>");
		gameMenu.missionPrefabs = loader.missionPrefabs;
	}

	// 4: the end screen.
	static void End()
	{
		MainCamera();
		ShowEndDemoScene end = (ShowEndDemoScene)new GameObject("EndScreen").AddComponent(typeof(ShowEndDemoScene));
		end.screenTexture = Tex("EndScreen", 1024, 768);
	}
}
