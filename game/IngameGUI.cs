/*
 * Runs the in-game screen for each game mode. Update reads keyboard shortcuts that change
 * MissionManager.gameMode and disable or re-enable the player. OnGUI draws that mode's interface,
 * then turns mouse presses outside it into player movement, NPC targeting or prop activation.
 * Nametags for NPCs ready to talk are rebuilt from their renderer bounds, and the one under the
 * mouse is tracked by index for both drawing and clicking. Mission events start the fade to the
 * article screen or switch to game over, and DoExtro plays the ending text before loading a menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameGUI : MonoBehaviourExt
{
    /// <summary>
    /// Target aspect ratio of about 16:9 that DrawLetterBox pads the screen to.
    /// </summary>
    private const float aspect = 1.777778f;

	public GUISkin skin = null;
  public Color mouseOverColor;
  public Texture background;
  public GUIStyle clickableLabels;
	
	/// <summary>
	/// Static, so it is shared by every instance and recreated in each Awake; DrawCustomGUI draws a
	/// help label for each active prop in it.
	/// </summary>
	public static ArrayList interactiveProps;
  /// <summary>
  /// Set in Awake; the get property below returns the most recently awakened instance.
  /// </summary>
  private static IngameGUI instance = null;

  /// <summary>
  /// Pairs a conversation agent with the world-space box around all of its child renderers, used
  /// both to pick the hovered NPC with a ray and to place its name label.
  /// </summary>
  private struct Nametag
    {
        public ConversationAgent agent;
        public Bounds bounds;

        public Nametag(ConversationAgent _agent, Bounds _bounds)
        {
            agent = _agent;
            bounds = _bounds;
        }
    }

    private ArrayList nametags = new ArrayList();
    /// <summary>
    /// Index into nametags of the NPC under the mouse, or -1 for none; it only stays valid until
    /// the next BuildNametags clears the list.
    /// </summary>
    private int activeNametag = -1;

    public static IngameGUI get
  {
    get
    {
      return instance;
    }
  }

  private int submitButtonWidth  = 200;
  private int submitButtonHeight = 30;
  
  /// <summary>
  /// Filled from keyboard input each PLAYING frame; DrawGUIElements shows the Submit Article button
  /// outside the editor only when it equals "article1984".
  /// </summary>
  private string articlesSubmissionButtonCheat = "";
    
    [HideInInspector]
    public bool mouseButtonDown = false;
    /// <summary>
    /// Realtime timestamp after which the next repeated click may fire.
    /// </summary>
    private float nextAutoClickTime;
    public int autoClicksPerSecond = 5;
    /// <summary>
    /// Prop that was under the mouse at the last repaint, kept so hover enter, exit and over calls
    /// can be sent on changes.
    /// </summary>
    private InteractiveProp oldProp = null;
    public GameObject ting1;

	private void Awake()
	{
    instance = this;
    // Recreated here, so anything put in the list before this Awake is discarded.
    interactiveProps = new ArrayList();

    //Start the text box
    TextBox.SetSkin(this.skin);
	}

	private void Start()
	{
        MissionManager.get.MissionEvent += this.OnMissionEvents;
    }
	
	
	/* UPDATE -----------------------------------------------------------------------*/
	private void Update()
	{
    // Only one case runs per frame, so a key that opens a mode (M for the map) is not also read as
    // the key that closes it in the same frame.
    switch (MissionManager.gameMode)
    {
      case GameMode.PLAYING:
      {
        //If there is a player and it is not disabled
				if(PersPlayer.get != null && !PersPlayer.get.Disabled)
				{
          //Quick camera ZOOM OUT
          if(Application.isEditor && Input.GetKeyDown(KeyCode.Backspace))
          {
            PersCamera.get.ZoomTo(PersCamera.get.maxZoom);
          }
          
          // Called on every playing frame while the player is enabled, so typed characters build
          // up the string checked for the article button.
          Utilities.GetKeyboardInput(ref articlesSubmissionButtonCheat, 11, true);

          //Open notebook
          if(Input.GetKeyDown(KeyCode.N))
          {
            OverlayGUI.flashNotebook = false;
            // Opening the notebook or map disables the player; the matching Escape handlers below
            // re-enable it when returning to PLAYING.
            PersPlayer.get.Disabled = true;
            MissionManager.gameMode = GameMode.NOTEBOOK;
          }

          if(Input.GetKeyDown(KeyCode.M) && MiniMap.get != null)
          {
            OverlayGUI.flashMap = false;
            PersPlayer.get.Disabled = true;
            MissionManager.gameMode = GameMode.MINIMAP;
          }
        }
          break;
        }
      case GameMode.TALKING:
       {
       // nothing to do 
          break;
        }
      case GameMode.CUTSCENE:
        {
       // nothing to do 
          break;
        }
      case GameMode.NOTEBOOK:
        {
          if (Input.GetKeyDown(KeyCode.Escape))
          {
            PersPlayer.get.Disabled = false;
            MissionManager.gameMode = GameMode.PLAYING;
          }
          break;
        }
      case GameMode.ARTICLE:
        {
          // Both conditions must hold, so outside the editor Escape does not leave the article
          // screen.
          if (Input.GetKeyDown(KeyCode.Escape))
          if (Application.isEditor)
          {
            PersPlayer.get.Disabled = false;
            MissionManager.gameMode = GameMode.PLAYING;
          }
          break;
        }
      case GameMode.MINIMAP:
        {
          //Press Escape or M to go back
          if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.M))
          {
            //Go back to playing
            PersPlayer.get.Disabled = false;
            MissionManager.gameMode = GameMode.PLAYING;
          }

          break;
        }
      case GameMode.BACKGROUND:
        {
       // nothing to do 
          break;
        }
      case GameMode.EXTRO:
        {
          if (Input.GetKeyDown(KeyCode.Escape))
          {
            TextScroller.get.Skip();
          }
    
          //Pause event screen
          if (Input.GetKeyDown(KeyCode.Space))
          {
            TextScroller.get.TogglePause();
          }
          break;
       }
      
      case GameMode.GAMEOVER:
        {
       // nothing to do 
          break;
        }
          
      case GameMode.MENU:
          if (Input.GetKeyDown(KeyCode.Escape))
          {
              PersPlayer.get.Disabled = false;
              MissionManager.gameMode = GameMode.PLAYING;
          }
          break;

      default:
        {
          Debug.LogWarning("Unknown game mode: " + MissionManager.gameMode);
          break;
        }
    }

    // Volume keys are read after the switch, so they work in every game mode.
    if (Input.GetKeyDown(KeyCode.PageUp))
    {
      SoundManager.get.IncreaseVolume(0.2f);
    }
    if (Input.GetKeyDown(KeyCode.PageDown))
    {
      SoundManager.get.DecreaseVolume(0.2f);
    }
	}
	
	/// <summary>
	/// Unity calls this several times per frame, once per GUI event. The mode's interface is drawn
	/// first on every event, so its buttons can take the click and report that the mouse was over
	/// them before the click is treated as a world click.
	/// </summary>
	public void OnGUI()
	{
        Event e = Event.current;
        GUI.skin = skin;

        bool mouseOverGUI = DrawGUIElements(e);
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        switch (e.type)
        {
            case EventType.Repaint:
                // Nametags, prop labels and hover tracking only need to run when painting, not for
                // every input event.
                DrawCustomGUI(e);
                break;
            case EventType.MouseDrag:
                if (!mouseOverGUI)
                {
                    mouseButtonDown = true;
                }
                break;
            case EventType.MouseUp:
                if (!mouseOverGUI)
                {
                    mouseButtonDown = false;
                }
                break;
            case EventType.MouseDown:
                if (!mouseOverGUI)
                {
                    mouseButtonDown = true;
                    HandleMouseInput(e);
                    // The first click is handled straight away and the first repeat is scheduled
                    // one interval later.
                    UpdateNextAutoClickTime(realtimeSinceStartup);
                }
                break;
        }
        // Runs for any event type while the button is held. With 5 clicks per second and a press
        // at 10.0 s, repeats fire on the first events after 10.2 s, 10.4 s and so on.
        if (!mouseOverGUI && mouseButtonDown && realtimeSinceStartup > nextAutoClickTime)
        {
            GenerateMouseClick(e);
            UpdateNextAutoClickTime(realtimeSinceStartup);
        }

    //Draw text boxes
    foreach (TextBox box in TextBox.textBoxes)
    {
      // Text boxes are drawn after the mode interface, so they appear on top of it.
      box.Draw(e);
    }

    if (Application.isEditor)
    {
      Rect rect = new Rect(Screen.width / 2, 30, 100f, 20f);
      GUI.Label(Flipper.Rect(rect), MissionManager.gameMode.ToString(), "ConversationDebug");
    }
	}

    /// <summary>
    /// Builds a MouseDown event that copies every field of the current event, so HandleMouseInput
    /// treats a held button as a new click at the current mouse position.
    /// </summary>
    private void GenerateMouseClick(Event e)
    {
        if (autoClicksPerSecond > 0)
        {
            Event click = new Event();
            click.type = EventType.MouseDown;
            click.mousePosition = e.mousePosition;
            click.delta = e.delta;
            click.mouseRay = e.mouseRay;
            click.lastMouseRay = e.lastMouseRay;
            click.button = e.button;
            click.pressure = e.pressure;
            click.clickCount = e.clickCount;
            click.camera = e.camera;
            click.dragState = e.dragState;
            click.character = e.character;
            click.keyCode = e.keyCode;

            this.HandleMouseInput(click);
        }
    }

    private void UpdateNextAutoClickTime(float timeElapsed)
    {
        // With autoClicksPerSecond at 0, 1f / 0 is positive infinity, so the timed repeat in OnGUI
        // never fires.
        nextAutoClickTime = timeElapsed + 1f / autoClicksPerSecond;
    }

    private void OnValidate()
    {
        // Editor-only clamp that keeps the clicks-per-second setting from going negative.
        if (autoClicksPerSecond < 0)
        {
            autoClicksPerSecond = 0;
        }
    }

	/* DRAW GUI ---------------------------------------------------------------------*/

	private bool DrawGUIElements(Event e)
	{
    Rect submitButtonRect;
    // Only the PLAYING case sets this, from OverlayGUI.DoPlaying; in every other mode clicks count
    // as outside the GUI.
    bool mouseOverGUI = false;

		switch(MissionManager.gameMode)
		{
			case GameMode.PLAYING:
			{
        if(!PersPlayer.get.Disabled)
        {
           mouseOverGUI = ((OverlayGUI)this.GetComponent(typeof(OverlayGUI))).DoPlaying();

            //Cheat button for article submission
            if ((Application.isEditor) || articlesSubmissionButtonCheat == "article1984")
            {
              submitButtonRect = new Rect(250, 50, submitButtonWidth, submitButtonHeight);
              if(GUI.Button(Flipper.Rect(submitButtonRect), "Submit Article"))
              {
                // OnMissionEvents receives this event and starts GoToArticle.
                MissionManager.get.FireMissionEvent("e_article");
              }
            }                     
        }
        break;
      }
      case GameMode.TALKING:
      {
        // Talking and cutscene modes share the letterbox; only talking adds the conversation
        // overlay on top.
        DrawLetterBox();

        ((OverlayGUI)this.GetComponent(typeof(OverlayGUI))).DoConversation();

        break;
      }
        
      case GameMode.MENU:
      {
        //Show menu
        ((OverlayGUI)this.GetComponent(typeof(OverlayGUI))).DoGameMenu();
        break;
      }
      case GameMode.CUTSCENE:
      {
        //If we are in a non conversation cutscene, draw the letter box, no text though
        DrawLetterBox();
        break;
      }
      case GameMode.NOTEBOOK:
      {
        QuoteManager.get.DoNotebook();
        break;
      }
      case GameMode.ARTICLE:
      {
        QuoteManager.get.DrawArticle();
        break;
      }
      case GameMode.MINIMAP:
      {
        //Display the map
        MiniMap.get.DrawMap();
        break;
      }
      case GameMode.BACKGROUND:
      {
        //Draw the background texture
        if (background)
        {
          Rect backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
          GUI.DrawTexture(backgroundRect, background);
        }
        break;
      }
      case GameMode.EXTRO:
         break;
      case GameMode.GAMEOVER:
      {
        FailedScreen.get.DrawFailedScreen();
        break;
      }
      default:
      {
        Debug.LogWarning("Unknown game mode: " + MissionManager.gameMode);
        break;
      }
    }
		return mouseOverGUI;
	}
	

	/* DRAW CUSTOM GUI ---------------------------------------------------------------------*/
	
	private void DrawCustomGUI(Event e)
	{
    InteractiveProp newProp = null;

		switch(MissionManager.gameMode)
		{
			case GameMode.PLAYING:
			{
        // The list is rebuilt on each repaint, so nametags follow moving NPCs and the ones that
        // became unavailable disappear.
        BuildNametags();
        PickNametag();

        DrawNametags();

        //Draw Interactive Props
       
        foreach (InteractiveProp prop in interactiveProps)
        {
            // The label is centred on labelPosition by moving it left by half its measured width.
            if (prop.gameObject.active){
            Vector2 rectSize = skin.GetStyle("Label").CalcSize(new GUIContent(Local.STR[prop.helpText]));
            float w = rectSize.x;
            float h = rectSize.y;

            Vector3 screenPos = prop.labelPosition;

            //Save color
            Color saveCol = GUI.skin.label.normal.textColor;

            //Draw black shadow
            GUI.skin.label.normal.textColor = new Color(0f, 0f, 0f, 0.7f);
            // The dark copy is drawn one pixel higher first, then the white copy over it, giving a
            // shadow edge; the label style colour is shared, so it is restored afterwards.
            Rect r = new Rect(screenPos.x - w / 2, screenPos.y - 1, w, h);
            GUI.Label(Flipper.Rect(r), Local.STR[prop.helpText]);

            //Draw white
            GUI.skin.label.normal.textColor = Color.white;
            r = new Rect(screenPos.x - w / 2, screenPos.y, w, h);
            GUI.Label(Flipper.Rect(r), Local.STR[prop.helpText]);

            //Restore color
            GUI.skin.label.normal.textColor = saveCol;
            }
        }

          RaycastHit hit;
          // Same layer mask 4608 as HitInteractiveProps, but cast from Camera.current; a hit
          // without an InteractiveProp component leaves newProp null.
          if(Physics.Raycast(Camera.current.ScreenPointToRay(Input.mousePosition), out hit,Mathf.Infinity, 4608))
          {
            InteractiveProp prop = hit.transform.GetComponent(typeof(InteractiveProp)) as InteractiveProp;
            if(prop != null)
            {
              newProp = prop;
            }
          }
          break;
      }
      case GameMode.TALKING:
      {
        if(Application.isEditor)
        {
          ConversationManager.get.PrintDebugToScreen();
        }
        break;
      }
      case GameMode.CUTSCENE:
      {
        break;
      }
      case GameMode.NOTEBOOK:
      {
        break;
      }
      case GameMode.ARTICLE:
      {
        break;
      }
      case GameMode.MINIMAP:
      {
        break;
      }
      case GameMode.BACKGROUND:
      {
        break;
      }
      case GameMode.EXTRO:
      {
        break;
      }
      case GameMode.GAMEOVER:
      {
        break;
      }
      case GameMode.MENU:
      {
        break;
      }
      default:
      {
        Debug.LogWarning("Unknown game mode: " + MissionManager.gameMode);
        break;
      }
    }
    // Outside PLAYING newProp stays null, so the first repaint after leaving that mode sends
    // mouse-exit to the last hovered prop. Moving from prop A to prop B sends enter to B, then
    // exit to A.
    if(newProp != oldProp)
    {
      if(newProp != null)
        newProp.SimulatedOnMouseEnter();

      if(oldProp != null)
        oldProp.SimulatedOnMouseExit();

      oldProp = newProp;
    }
    else if(newProp == oldProp && oldProp != null)
    {
      oldProp.SimulatedOnMouseOver();
    }
	}
	
	
	/* HANDLE MOUSE CLICK ---------------------------------------------------------------------*/
	
	private void HandleMouseInput(Event e)
	{
		switch(MissionManager.gameMode)
		{
			case GameMode.PLAYING:
			{
        if(!PersPlayer.get.Disabled)
        {
          //Check if shift is pressed, if so, walk
          if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
          {
            PersPlayer.get.SetState(PlayerState.WALK);
          }
          else
          {
            PersPlayer.get.SetState(PlayerState.RUN);
          }
			
		      // NPC nametags are checked first, so an NPC wins over a prop or the ground behind
		      // it.
		      if(HitNPC(e))
          {
          // disable mouseclick so it doesnt register twice.
          mouseButtonDown = false;

            ConversationAgent agent = ((Nametag)nametags[activeNametag]).agent;
        
            // Close targets within 5 world units are approached walking even if the click asked
            // for running.
            if((agent.transform.position - PersPlayer.get.transform.position).magnitude < 5)
              PersPlayer.get.SetState(PlayerState.WALK);

            PersPlayer.get.SetTarget(agent);
          }
          else if(HitInteractiveProps(e))
          {
            // Clicking a prop activates it and stops the player instead of moving there.
            PersPlayer.get.SetState(PlayerState.IDLE);
          }
          else
          {
            RaycastHit hit;
            // Only the ground layer takes clicks that move the player.
            if(Physics.Raycast(Camera.current.ScreenPointToRay(Input.mousePosition), out hit,Mathf.Infinity, 1 << (int)GOLayer.kGround))
            {
              PersPlayer.get.SetTarget(hit.point);
            }
            else
            {
              Debug.Log("Player clicked outside of ground");
            }
          }
        }
				break;
			}
      case GameMode.TALKING:
      {
				break;
			}
      case GameMode.CUTSCENE:
      {
        //Do nothing
				break;
			}
      case GameMode.NOTEBOOK:
      {
				break;
			}
      case GameMode.ARTICLE:
      {
				break;
			}
      case GameMode.MINIMAP:
      {
				break;
			}
      case GameMode.BACKGROUND:
      {
				break;
			}
      case GameMode.EXTRO:
      {
				break;
			}
      case GameMode.GAMEOVER:
      {
				break;
			}
      default:
      {
        Debug.LogWarning("Unknown game mode: " + MissionManager.gameMode);
        break;
      }

    }
	}

    private bool HitNPC(Event e)
    {
        // Rebuilds and picks again, so the result matches the NPCs at the moment of the click and
        // not the last repaint; the event argument is not read.
        BuildNametags();
        PickNametag();

        if (activeNametag != -1)
        {
            return true;
        }
        return false;
	}
	private bool HitInteractiveProps(Event e)
	{
		//When people click on a prop we need to handle it here
		RaycastHit hit;
		
    // Only left clicks activate props, and only the first collider hit on mask 4608 is considered,
    // from the main camera.
    if (e.button == 0 && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
        out hit, Mathf.Infinity, 4608))
    {
      InteractiveProp prop = hit.transform.GetComponent(typeof (InteractiveProp)) as InteractiveProp;
      if (prop != null)
      {
        prop.Activate();
        return true;
      }
    }

		return false;
	}




    //Nametags
    private void BuildNametags()
    {
        nametags.Clear();
        activeNametag = -1;

        ArrayList conversationAgents = NPCManager.get.GetConversationAgents();

        foreach (ConversationAgent agent in conversationAgents)
        {
            // Only agents both available and with active dialogue get a nametag; agents without
            // any child renderer are skipped, since there is no box to build.
            if (agent.isAvailableForConversation && agent.dialogueActive)
            {
                Component[] renderers = agent.GetComponentsInChildren(typeof(Renderer));

                if (renderers.Length == 0)
                    continue;

                Bounds b = ((Renderer)renderers[0]).bounds;

                // Starting from the first renderer's box and growing it to contain every renderer
                // gives one box around the whole character.
                foreach (Renderer rend in renderers)
                {
                    b.Encapsulate(rend.bounds);
                }

                nametags.Add(new Nametag(agent, b));
            }
        }
    }


    /// <summary>
    /// Editor scene view aid that draws the boxes from the last BuildNametags call.
    /// </summary>
    void OnDrawGizmos()
    {
        foreach (Nametag tag in nametags)
        {
            Bounds b = tag.bounds;

            Gizmos.DrawCube(b.center, b.size);
        }
    }

    public void PickNametag()
    {
        Camera myCamera = Camera.current;
        float closest = 10000;

        activeNametag = -1;

        int index = 0;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The ray is tested against each box grown by 0.2 units, and the hit whose centre has the
        // smallest screen depth, closest to the camera, wins; if nothing is hit, activeNametag
        // stays -1.
        for (int pass = 0; pass < 4; pass++)
        {
            foreach (Nametag tag in nametags)
            {
                Bounds b = tag.bounds;
                b.Expand(0.2f);

                if (b.IntersectRay(ray))
                {
                    float z = myCamera.WorldToScreenPoint(tag.bounds.center).z;

                    if (z < closest)
                    {
                        closest = z;
                        activeNametag = index;
                    }
                }
                index++;
            }
            if (activeNametag != -1)
            {
                break;
            }

        }
    }

    private void DrawNametags()
    {
        Color saveColor = clickableLabels.normal.textColor;

        Camera myCamera = Camera.current;

        int index = 0;

        foreach (Nametag tag in nametags)
        {
            // Non-hovered names are drawn first and the hovered one last, so it sits on top in
            // mouseOverColor.
            if (index != activeNametag)
            {
                // The label anchor is the top centre of the box, and the 400 by 50 rectangle is
                // centred on it horizontally.
                Vector3 screenPoint = myCamera.WorldToScreenPoint(tag.bounds.center + new Vector3(0, tag.bounds.extents.y, 0));

                //Draw black shadow
                clickableLabels.normal.textColor = new Color(0f, 0f, 0f, 0.7f);
                Rect r = new Rect(screenPoint.x - 200, screenPoint.y - 1, 400, 50);
                GUI.Label(Flipper.Rect(r), Local.STR[tag.agent.npcName], clickableLabels);

                //Draw white
                clickableLabels.normal.textColor = Color.white;
                r = new Rect(screenPoint.x - 200, screenPoint.y, 400, 50);
                GUI.Label(Flipper.Rect(r), Local.STR[tag.agent.npcName], clickableLabels);

            }
            index++;
        }

        if (activeNametag != -1)
        {
            Nametag tag = (Nametag)nametags[activeNametag];
            Vector3 screenPoint = myCamera.WorldToScreenPoint(tag.bounds.center + new Vector3(0, tag.bounds.extents.y, 0));


            //Draw black shadow
            clickableLabels.normal.textColor = new Color(0f, 0f, 0f, 0.7f);
            Rect r = new Rect(screenPoint.x - 200, screenPoint.y - 1, 400, 50);
            GUI.Label(Flipper.Rect(r), Local.STR[tag.agent.npcName], clickableLabels);

            // Draw in the mouse over color
            clickableLabels.normal.textColor = mouseOverColor;
            r = new Rect(screenPoint.x - 200, screenPoint.y, 400, 50);
            GUI.Label(Flipper.Rect(r), Local.STR[tag.agent.npcName], clickableLabels);
        }

        // clickableLabels is a shared inspector style, so its colour is put back after drawing.
        clickableLabels.normal.textColor = saveColor;
    }


    /* COROUTINES -------------------------------------------------------------------------*/
	public IEnumerator DoExtro()
	{
		SoundTrackManager.get.ChangeMode(SoundTrack.EXTRO, 2f);
    // Either of the two extro texts is chosen with equal chance.
    string extroText = (UnityEngine.Random.value < 0.5f) ? MissionLoader.get.currentMissionInfo.extro1 : MissionLoader.get.currentMissionInfo.extro2;

    // Waits until the scroller's PlayText coroutine finishes before playing the credits or loading
    // a menu.
    yield return TextScroller.get.StartCoroutine("PlayText", extroText);

    if (MissionLoader.get.IsLastMission())
    {
      SoundTrackManager.get.ChangeMode(SoundTrack.CREDITS, 2f);
      yield return TextScroller.get.StartCoroutine("PlayText", LocalizationManager.get.GetCredits());
    }
    // Cleared before loading a menu; a single mission returns to the main menu, otherwise to
    // mission selection.
    MissionLoader.get.currentMissionInfo = null;
    if (MissionLoader.get.singleMission)
    {
      MissionLoader.get.LoadMenu(MenuPlace.mainMenu);
    }
    else
    {
      MissionLoader.get.LoadMenu(MenuPlace.chooseMission);
    }
	}
	
  private void OnMissionEvents(object sender, string signalName)
  {
    // Signal names are compared without regard to case.
    if(signalName.ToLower() == "e_article")
    {
      // Started by name, so the string must match the coroutine method below.
      this.StartCoroutine("GoToArticle");
    }
    if(signalName.ToLower() == "e_gameover")
    {
      PersPlayer.get.Disabled = true;
			MissionManager.gameMode = GameMode.GAMEOVER; 
    }
    
  }
  
  private IEnumerator GoToArticle()
  {
    PersPlayer.get.Disabled = true;
     // Disabling this component stops Update and OnGUI during the fade, so there is no input or
     // GUI drawing, while this coroutine keeps running.
     this.enabled = false;
     
    PersCamera.get.FadeOut(2.0f,new Color(0f,0f,0f,0f));
    SoundManager.get.StartCoroutine("StopAllSounds", 2.0f);
    // Waits three seconds, one more than the two-second fade and sound stop, before changing the
    // scene state.
    yield return new WaitForSeconds(3.0f);

    foreach(NPC npc in NPCManager.get.GetNPCs())
    {
      Component[] components = npc.GetComponentsInChildren(typeof(MonoBehaviour));
      foreach (MonoBehaviour mB in components)
      {
        // Every script on each NPC and its children is disabled so nothing moves or talks behind
        // the article screen.
        mB.enabled = false;
      }
    }

    NPCManager.get.enabled = false;
    this.enabled = true;

    // The mode changes only after the component is enabled again, so the article is drawn from the
    // next OnGUI on.
    MissionManager.gameMode = GameMode.ARTICLE;
  }
  
  
  /* LETTERBOX --------------------------------------------------------------------------*/
  
	private void DrawLetterBox()
	{
		Color saveColor = GUI.color;
		
		GUI.color  = Color.red;
		
		float screenWidth  = Screen.width;
		float screenHeight = Screen.height;
		// Example: at 1024x768 the ratio 1.333 is below 1.778, so 1024 / 1.778 = 576, 0.5 - 0.375
		// = 0.125, giving two 96-pixel bars above and below a 576-pixel picture.
		float currentRatio = screenWidth / screenHeight;
		float percentage, percentageWidth;
       
		// If the screen ratio equals the target, neither branch runs and no bars are drawn.
		if(aspect > currentRatio)
		{
			// Draw on top and bottom of screen
			percentage = Screen.width / aspect;

			percentage = 0.5f - ((percentage / Screen.height) * 0.5f);
			
			Rect rect = new Rect(0, 0, screenWidth, percentage * Screen.height);
			GUI.Box(Flipper.Rect(rect), "", "Black");

			rect = new Rect(0, (1 - percentage) * Screen.height, screenWidth, percentage * Screen.height);
			GUI.Box(Flipper.Rect(rect), "", "Black");
		}
		else if(aspect < currentRatio)
		{
			// Draw on left and right
			percentageWidth = Screen.height * aspect;
			
			// Example: at 2560x1080, 1080 * 1.778 = 1920, 1920 / 2560 = 0.75, 0.5 - 0.375 = 0.125,
			// giving two 320-pixel bars on the left and right.
			percentageWidth = 0.5f - ((percentageWidth / Screen.width) * 0.5f);
			
			Rect rect = new Rect(0, 0, (percentageWidth * Screen.width), screenHeight);
			GUI.Box(Flipper.Rect(rect), "", "Black");

			rect = new Rect((1 - percentageWidth) * Screen.width, 0, percentageWidth * Screen.width, screenHeight);
			GUI.Box(Flipper.Rect(rect), "", "Black");
		}
		GUI.color = saveColor;
  }
  
  private IEnumerator GameOver()
  {
    // Fades out for four seconds and waits the same time, then loads mission selection.
    PersCamera.get.FadeOut(4f);
    yield return new WaitForSeconds(4f);
    //Back to mission selection
    MissionLoader.get.LoadMenu(MenuPlace.chooseMission);
  }
}
