/*
 * Draws the in-game heads-up display with Unity's immediate-mode GUI, so its public draw methods
 * belong inside an OnGUI pass. DoPlaying draws the rotation and zoom panel, the bottom menu bar,
 * the alignment panel and the score. DoConversation draws the trust panel and the score, then
 * hands off to ConversationGUI, and DoGameMenu draws the settings window. Mission signals set
 * static flash flags, which the menu bar clears when the matching button is clicked, and Update
 * animates the colour of the flashing captions. Conversation events reset lastTrust to -1, so a
 * newly opened trust bar does not flash, and a later change in trust plays the Flash coroutine.
 */
using UnityEngine;
using System.Collections;

public class OverlayGUI : MonoBehaviourExt {
	
	const float kRotateSpeed = 0.2f;
	/// <summary>
	/// Alignment values are divided by this to give a bar fraction, so 3 fills 0.3 of the bar.
	/// </summary>
	const float kMaxAlign = 10;
	/// <summary>
	/// Upper bound of the displayed trust; DoTrust clamps trust to the range 0 to 10.
	/// </summary>
	const float kMaxTrust = 10;
	
	public int score;
	public int maxScore;
	public float zoom;
	public float rotation;
	public float trust;
	
	
	
	public Texture rotateLeft;
	public Texture rotateRight;
	public GUISkin skin;
	
	Rect quoteR;
	Rect alignmentR;
	Rect scoreR;
	Rect zoomR;
	Rect trustR;
	Rect menuR;
	public GUIStyle menuCaption;
	public GUIStyle flashMenu;
	public GUIStyle alignment1Bar;
	public GUIStyle alignment2Bar;
	public GUIStyle settingsBackground;
	public GUIStyle settingsLabel;
	public GUIStyle settingsToggle;
	public GUIStyle settingsSlider;
	public GUIStyle settingsThumb;
	
	
	/// <summary>
	/// Overwritten from PlayerPrefs every time the settings window is drawn, so this starting value
	/// is never shown.
	/// </summary>
	static float audioVolume = 0.5f;
	
	// relative positions should snap to the edge
	private static Rect SnapRect(Rect rect) {
		// A negative x or y counts from the right or bottom edge. On a 1024-wide screen, xMin -200
		// and xMax -20 become 824 and 1004, so the width of 180 is kept.
		if (rect.xMin < 0.0f) {
			rect.xMin += Screen.width;
			rect.xMax += Screen.width;
		}
		if (rect.yMin < 0.0f) {
			rect.yMin += Screen.height;
			rect.yMax += Screen.height;
		}
		return rect;
	}
	
	
	public bool DoPlaying () {
		DoZoom();
		
		DoMenu();
		
		DoAlignment();
		
		DoScore();
		
		return false;
	}
	
	public void DoGameMenu () {
		if (Event.current.type == EventType.Layout) {
			DrawSettingsMenu();
		}
		else {
			DrawSettingsMenu();
		}
	}
	
	// Display this whenever the settings menu is visible
	void DrawSettingsMenu () {
		int i=0;
		
		// A 500x400 window centred on the screen.
		Rect newMenuR = new Rect(Screen.width/2 - 250, Screen.height/2 - 160, 500, 400);
		GUILayout.BeginArea(Flipper.BeginContainer(newMenuR), Local.GUI["GameSettings"], settingsBackground);
		
			GUILayout.Space(50);
		
			GUILayout.BeginHorizontal();
			GUILayout.Label(Local.GUI["AudioVolume"], settingsLabel);
			GUILayout.Space(20);
			// The saved value is read every pass, defaulting to 1, and the slider result is
			// applied and saved back, so the volume carries over between sessions.
			audioVolume = PlayerPrefs.GetFloat("AudioVolume", 1);
			audioVolume = GUILayout.HorizontalSlider(audioVolume, 0, 1, settingsSlider, settingsThumb, GUILayout.Width(140));
			AudioListener.volume = audioVolume;
			
			PlayerPrefs.SetFloat("AudioVolume", audioVolume);
			GUILayout.EndHorizontal();
			
			GUILayout.Space(30);
			
			GUILayout.BeginHorizontal();
			GUILayout.Label(Local.GUI["GraphicsQuality"], settingsLabel);
			GUILayout.Space(70);
			GUILayout.BeginVertical(GUIStyle.none, GUILayout.Width(140));
			
			for (i=0; i < 5; ++i) {
				bool isCurrentLevel = (int)(QualitySettings.currentLevel) == i;
				// The toggle for the current level returns true on each pass, so that level is set
				// again every time. Level i allows 5 + 5i random walkers, which gives 5 at level 0
				// and 25 at level 4.
				if (GUILayout.Toggle(isCurrentLevel, Local.GUI["GraphicQuality" + i], settingsToggle)) {
						QualitySettings.currentLevel = (QualityLevel) i;
						
						if (NPCManager.get) {
									NPCManager.get.maxRandomWalkers = 5 + i * 5;
						}
				}
			}
			GUILayout.EndVertical();	
			GUILayout.EndHorizontal();
			GUILayout.Space(60);
			
			GUILayout.BeginHorizontal(GUIStyle.none);
				if (GUILayout.Button(Local.GUI["ReturnToGame"])) {
					
					// Undoes what the MENU button did: the player is enabled again and the game
					// returns to the playing mode.
					PersPlayer.get.Disabled = false;
					
					MissionManager.gameMode = GameMode.PLAYING;
				}
				
				GUILayout.Space(30);
				
				if (GUILayout.Button(Local.GUI["AbortToMenu"])) {
					// The menu level is loaded here; this depends on the build scene order.
					Application.LoadLevel((int)GameLevel.kMenuLevel);
				}
			GUILayout.EndHorizontal();
			GUILayout.Space(30);
			
		GUILayout.EndArea();
		
		Flipper.EndContainer();
	}
	
	// Draws the small overlay on top of the NPC, containing quote and trustbar
	public void DoConversation () {
	
		DoTrust ();
		DoScore();
		
		((ConversationGUI) GetComponent(typeof(ConversationGUI))).DrawGUI();	
	}

	// bottom-left
	// convenient buttons to access what little there is
	void DoMenu () {
		float totalWidth = 0;
		
		// Sizes the bar to fit its captions: captions 60, 90, 50 and 55 wide plus the 50 margin
		// give 305 pixels, placed 25 pixels from the left and 20 above the bottom.
		foreach (GUIContent c in new GUIContent[] { Local.GUI["MENU"], Local.GUI["NOTEBOOK"], Local.GUI["MAP"], Local.GUI["HELP"]}) {
			totalWidth += menuCaption.CalcSize(c).x;
		}
		totalWidth += 50; // margins
		
		Rect newMenuR = new Rect(25, Screen.height-20-34, totalWidth, 34);
		GUI.Box(Flipper.Rect(newMenuR), "");
		
		newMenuR = new Rect(25, Screen.height-20-34, totalWidth, 34);
		GUILayout.BeginArea(Flipper.BeginContainer(newMenuR), "", GUIStyle.none);
		
			GUILayout.BeginHorizontal();

				if (GUILayout.Button(Local.GUI["MENU"], menuCaption)) {
					PersPlayer.get.Disabled = true;
					MissionManager.gameMode = GameMode.MENU;
				}
				// Clicking a flashing button clears its flag. Notebook needs a player, and the map
				// needs both a player and a minimap.
				if (GUILayout.Button(Local.GUI["NOTEBOOK"], flashNotebook ? flashMenu : menuCaption) && PersPlayer.get != null) {
					flashNotebook = false;
					PersPlayer.get.Disabled = true;
					MissionManager.gameMode = GameMode.NOTEBOOK;
				}
				if (GUILayout.Button(Local.GUI["MAP"], flashMap ? flashMenu : menuCaption) && PersPlayer.get != null && MiniMap.get != null) {
					flashMap = false;
					PersPlayer.get.Disabled = true;
					MissionManager.gameMode = GameMode.MINIMAP;
				}
				if (GUILayout.Button(Local.GUI["HELP"], menuCaption)) {
					PersPlayer.get.Disabled = true;
					// Time scale is reset to 1 before the help box opens, and CloseHelp runs when
					// it is dismissed.
					Time.timeScale = 1;
					MissionManager.gameMode = GameMode.BACKGROUND;
					Vector2 dim = new Vector2(710, 574);
					TextBox.Create(dim, "", LocalizationManager.get.helpText.text, Local.STR["CONTINUE"], CloseHelp);
				}
			GUILayout.EndHorizontal();
			
		GUILayout.EndArea();
		
		Flipper.EndContainer();
	}
	
	void CloseHelp () {
		PersPlayer.get.Disabled = false;
		MissionManager.gameMode = GameMode.PLAYING;
	}
	
	// top-right
	void DoTrust () {
		if (Application.isPlaying) {
			// The conversation's trust variable is shifted by 5 and clamped, so -2 shows as 3, 8
			// is capped at 10 and a missing variable shows 5. The cast needs a boxed float.
			object trustValue = ConversationManager.get.parser.variables[Utilities.FormatVarName("trust")];
			if (trustValue != null) {
				trust = ((float) trustValue) + 5 ;
			}
			else {
				trust = 5 ;
			}
			
			trust = Mathf.Max(0, trust);
			trust = Mathf.Min(kMaxTrust, trust);	
		}
		
		GUI.Box(Flipper.Rect(SnapRect(trustR)), "");
		GUI.BeginGroup(Flipper.BeginContainer(SnapRect(trustR)));
			Rect nameR = new Rect(19, 27, 200, 20);
			GUI.Label(Flipper.Rect(nameR), Application.isPlaying ? Local.STR[ConversationManager.get.npc.npcName] : "NPC name here" );
				
			Rect trustBarR = new Rect(15, 12, 192, 12);
			GUIStyle trustBar = "TrustBar";
			GUI.Box(Flipper.Rect(trustBarR), GUIContent.none, trustBar);
			
			GUIStyle knobStyle = "TrustKnob";
			// The knob sits at the fill's end: trust 5 gives (192 - 4) * 0.5 = 94, so a 4-pixel
			// knob at x 109, and trust 10 keeps it inside the 192-pixel bar.
			trustBarR.width = Mathf.Round((trustBarR.width - 4) * trust/kMaxTrust);
			
			// Flashes only when a previous reading exists and the value changed; -1 marks that no
			// reading exists yet.
			if (Application.isPlaying && lastTrust != -1 && lastTrust != trust) {
				BeginFlash();
			}
			lastTrust = trust;
			
			// Only the knob is tinted, and the colour goes back to white for the rest of the GUI.
			GUI.color = flashColor;
			
			Rect knobR = new Rect(trustBarR.x + trustBarR.width, trustBarR.y, 4, 12);
			GUI.Box(Flipper.Rect(knobR), "", knobStyle);
			
			GUI.color = Color.white;
		
		GUI.EndGroup();
		Flipper.EndContainer();
	}
	
	float lastTrust;
	
	Color flashColor;
	public Color flash1Color;
	public Color flash2Color;
	
	/// <summary>
	/// Stopping by name first restarts an animation that is already running instead of stacking a
	/// second copy.
	/// </summary>
	void BeginFlash () {
		StopCoroutine("Flash");
		StartCoroutine("Flash");
	}
	
	/// <summary>
	/// Two flash2-to-flash1-to-flash2 cycles, each leg about 0.25 seconds because of the factor 4,
	/// then a fade to white, for about 1.25 seconds in all.
	/// </summary>
	IEnumerator Flash() {
		for (int i=0; i<2; ++i) {
			for (float v=0; v<1; v+=Time.deltaTime*4) {
				flashColor = Color.Lerp(flash2Color, flash1Color, v);
				yield return 0;
			}
			flashColor = flash1Color;
			
			for (float v=0; v<1; v+=Time.deltaTime*4) {
				flashColor = Color.Lerp(flash1Color, flash2Color, v);
				yield return 0;
			}
			flashColor = flash2Color;
			
		}
		for (float v=0; v<1; v+=Time.deltaTime*4) {
			flashColor = Color.Lerp(flash2Color, Color.white, v);
			yield return 0;
		}
		flashColor = Color.white;
	}
	
	
	// draw a slider, but with filled knob at the end.
	void DoSlider(Rect r, float amount, string style) {
		
		GUIStyle stl = (GUIStyle) style;
		
		GUI.Box(Flipper.Rect(r), GUIContent.none, stl);
		
		// The knob box covers from the filled point to the end, so width 100 with amount 0.3
		// starts it 30 pixels in.
		r.xMin += r.width * amount;
		
		GUI.Box(Flipper.Rect(r), GUIContent.none, (GUIStyle) "AlignKnob");
	}
	
	// top-left
	// alignment
	void DoAlignment () {
		// Preview values used outside play mode; in play mode they come from the global
		// conversation variables.
		float palestinianAlign = 2;
		float israeliAlign = 3;
		float playerLevel = 2;
		
		if (Application.isPlaying) {
			// The casts throw if a variable is missing or is not a boxed float.
			israeliAlign = (float)ConversationManager.get.globalVariables["g_israeli_alignment"];
			palestinianAlign = (float)ConversationManager.get.globalVariables["g_palestinian_alignment"];
			playerLevel = (float) ConversationManager.get.globalVariables["g_player_level"];
		}
		
		GUI.Box(Flipper.Rect(SnapRect(alignmentR)), "");
		GUI.BeginGroup(Flipper.BeginContainer(SnapRect(alignmentR)));
		
			string level = Local.STR["LEVEL"] ;
			// The level name uses the floored level, so a value of 2.7 looks up the key LEVEL2.
			level += "\n" + Local.STR["LEVEL" + (int)Mathf.Floor(playerLevel)];
			
			Rect levelR = new Rect(15, alignmentR.height-32, alignmentR.width, 30);
			GUI.Label(Flipper.Rect(levelR), new GUIContent(level));
			
			Rect alignmentTsR = new Rect(15, 56, alignmentR.width, 20);
			GUI.Label(Flipper.Rect(alignmentTsR), Local.GUI["ALIGNMENT"]);
			
			Rect alignment1R = new Rect(15, 31, 113, 20);
			SeriousGUI.ProgressBar(alignment1R, israeliAlign/kMaxAlign, alignment1Bar, SeriousGUI.get.alignmentThumb);
			
			
			
			Rect flag1R = new Rect(15 + 115, 31, 10, 20);
			GUI.Box(Flipper.Rect(flag1R), GUIContent.none, (GUIStyle) "AlignIsrFlag");
			
			Rect alignment2R = new Rect(15, 9, 113, 20);
			SeriousGUI.ProgressBar(alignment2R, palestinianAlign/kMaxAlign, alignment2Bar, SeriousGUI.get.alignmentThumb);
			
			Rect flag2R = new Rect(15 + 115, 9, 10, 20);
			GUI.Box(Flipper.Rect(flag2R), GUIContent.none, (GUIStyle) "AlignPalFlag");			
			
		GUI.EndGroup();
		Flipper.EndContainer();
		
		
		CheckWindowEvent(alignmentR);
	}
	
	void CheckWindowEvent(Rect r) {
		
	}
	
	
	void DoScore () {
		GUI.Box(Flipper.Rect(SnapRect(scoreR)), "");
		GUI.BeginGroup(Flipper.BeginContainer(SnapRect(scoreR)));
		
		// Without a score keeper, the last shown or inspector values stay on screen.
		if (MissionScoreKeeper.get != null) {
			score = MissionScoreKeeper.get.currentScore;
			maxScore = MissionScoreKeeper.get.totalScore;
		}
		
			Rect newScoreR = new Rect(15, 5, scoreR.width, scoreR.height);
			// Two-digit padding shows 7 of 20 as 07/20.
			GUI.Label(Flipper.Rect(newScoreR), Local.STR["SCORE"] + string.Format(" {0:00}/{1:00}", score, maxScore));
		GUI.EndGroup();
		Flipper.EndContainer();
		
		CheckWindowEvent(scoreR);
	}
	
	// bottom-right
	void DoZoom () {
		GUI.Box(Flipper.Rect(SnapRect(zoomR)), "");
		GUI.BeginGroup(Flipper.BeginContainer(SnapRect(zoomR)));
		
			Rect captionR = new Rect(15, 28, 80, 20);
			GUI.Label(Flipper.Rect(captionR), Local.GUI["ROTATION"]);
			
			if (PersCamera.get != null) {
				Rect rLeftR = new Rect(9, 7, 32, 16);
				// A held button turns the camera by deltaTime radians, about one radian per
				// second, and the angle is then wrapped into 0 to 2π.
				if (GUI.RepeatButton(Flipper.Rect(rLeftR), new GUIContent(rotateLeft), GUIStyle.none)) {
					PersCamera.get.angle -= Time.deltaTime;
				}
				
				Rect rRightR = new Rect(41, 7, 32, 16);
				if (GUI.RepeatButton(Flipper.Rect(rRightR), new GUIContent(rotateRight), GUIStyle.none)) {
					PersCamera.get.angle += Time.deltaTime;
				}
				
				PersCamera.get.angle = Mathf.Repeat(PersCamera.get.angle, Mathf.PI * 2);
				
				// The slider starts from the camera's target zoom and pushes its result back
				// through ZoomTo on every pass.
				zoom = PersCamera.get.targetZoom;
				Rect zoomSliderR = new Rect(95, 7, 80, 19);
				zoom = GUI.HorizontalSlider(Flipper.Rect(zoomSliderR), zoom, PersCamera.get.minZoom, PersCamera.get.maxZoom, (GUIStyle) "Zoom", (GUIStyle) "zoomknob");
				PersCamera.get.ZoomTo(zoom);
			}
			else {
				// editor view
				float zoom = 0.5f;
				
				Rect zoomSliderR = new Rect(95, 7, 80, 19);
				zoom = GUI.HorizontalSlider(Flipper.Rect(zoomSliderR), zoom, 0, 1, (GUIStyle) "Zoom", (GUIStyle) "zoomknob");
			}
			Rect zoomTCaptionR = new Rect(99, 28, 80, 20);
			GUI.Label(Flipper.Rect(zoomTCaptionR), Local.GUI["ZOOM"]);
		GUI.EndGroup();
		Flipper.EndContainer();
		
		CheckWindowEvent(zoomR);	
	}
	
	
	/// <summary>
	/// Static, so any instance sees them; Signal sets them and DoMenu clears the notebook and map
	/// flags when clicked.
	/// </summary>
	public static bool flashQuote;
	public static bool flashNotebook;
	public static bool flashMap;
	
	float flashBlend = 0;
	float flashBlendSpeed = 0.7f;
	
	public static Color flashingColor = new Color();
	
	/// <summary>
	/// flashBlend ping-pongs between 0 and 1 at 0.7 per second. Reversing flashBlendSpeed and
	/// clamping at either end keeps it in range, and the resulting colour drives the flashing menu
	/// captions.
	/// </summary>
	void Update () {
		float amt = flashBlendSpeed * Time.deltaTime;
		flashBlend += amt;
		
		// Overshooting an end turns the blend around: 1.004 clamps to 1, and the speed becomes
		// -0.7.
		if (flashBlend > 1 || flashBlend < 0) {
			flashBlendSpeed = -flashBlendSpeed;
			flashBlend = Mathf.Clamp(flashBlend, 0, 1);
		}
		
		flashingColor = Color.Lerp(flash1Color, flash2Color, flashBlend);
		
		flashMenu.normal.textColor = flashingColor;
	}
	
	
	void Signal(object sender, string signalName) {
		// Names are matched case-insensitively, and any other signal is ignored.
		switch (signalName.ToLower()) {
			case "flashquote":
				flashQuote = true; // re-used from on-npc quote-blink
				break;
			case "flashnotebook":
				flashNotebook = true;
				break;
			case "flashmap":
				flashMap = true;
				break;
		}
	}
	
	NPC lastNpc;
	public void OnConversationEvent (object sender, ConversationEventArgs arg) {
		ConversationManager cm = sender as ConversationManager;
		
		switch (arg.type) {
			// Starting any of these resets the trust history, so the first reading for the new
			// conversation does not flash.
			case ConversationEventArgs.Type.talking:
			case ConversationEventArgs.Type.playing:
			case ConversationEventArgs.Type.cutscene:
				lastNpc = cm.npc;
				lastTrust = -1; // force to reset all bars again
				break;
				
			case ConversationEventArgs.Type.advanceTalk:
				// Within a conversation, the history is reset only when the speaking NPC changes.
				if (cm.npc != lastNpc) {
					lastTrust = -1; // force to reset again
				}
				
				lastNpc = cm.npc;
				break;
		}
	}
	
	void Start () {
		// Subscribes to the manager singletons, which must already exist; OnDestroy removes the
		// same handlers.
		MissionManager.get.MissionEvent += Signal;
		ConversationManager.get.ConversationEvent += this.OnConversationEvent;
	}
	
	void OnDestroy () {
		MissionManager.get.MissionEvent -= Signal;
		ConversationManager.get.ConversationEvent -= this.OnConversationEvent;
	}

}
