#region Using directives

using System;
using System.Collections;

using UnityEngine;

#endregion

/// <summary>
/// Numeric values are explicit and not in declaration order, so IDLE is 3 and reordering the
/// members changes nothing stored as a number.
/// </summary>
public enum PlayerState
{
WALK = 0,
IDLE = 3,
RUN = 1,
TALK = 2
}

/// <summary>
/// Player character class. Moves along navigation paths to a target position or NPC.
/// </summary>
[AddComponentMenu("Character/Player")]
public class PersPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so that the get accessor does not need a scene search once the player exists.
    /// </summary>
    static PersPlayer instance;

    private PlayerState state = PlayerState.IDLE;

    public SpriteName maleSpriteName;
    public SpriteName femaleSpriteName = SpriteName.femalePlayer;

    // The current movement speed
    private float currentSpeed;
    public float kWalkSpeed = 2f;
    public float kRunSpeed = 3f;
    private WalkCostFactors walkCostFactors;
    private WalkCostFactors runCostFactors = Vector4.zero;
    // animations
    private AnimationController animationController;

    #region animations
    [HideInInspector]
    public string walkAnimation = "Walk";
    [HideInInspector]
    public string runAnimation = "Run_Fast";
    [HideInInspector]
    public string idleAnimation = "Idle2";
    [HideInInspector]
    public string talkAnimation = "TakeNotesIdle";
    [HideInInspector]
    public string takeQuoteAnimation = "TakeNotes";
    #endregion

    #region target position
    private Vector3 targetPosition;
    private ConversationAgent targetNpc;
    private NavigationPath path;
    #endregion

    #region sound
    private AudioSource walkSound;
    private AudioSource runSound;
    #endregion

    [NonSerialized]
    public bool abortConversation = true;

    #region properties

    public string firstname = "";
    public string lastname = "";
    public bool male = true;

    /// <summary>
    /// Falls back to a scene search when accessed before Awake has run and logs an error if none is
    /// found, returning null in that case.
    /// </summary>
    public static PersPlayer get
    {
        get {
            if(PersPlayer.instance == null) {
                instance = (PersPlayer)FindObjectOfType(typeof(PersPlayer));
                if(instance == null) {
                    Debug.LogError("Could not locate a PersPlayer object. You have to have exactly one player in the scene.");
                }
            }
            return instance;
        }
    }

    public float speed
    {
        get { return this.currentSpeed; }
    }

    public AnimationController AnimationController
    {
        get { return animationController; }
    }
    #endregion properties

    #region note taking
    private Renderer noteBlock;
    private Renderer notePen;
    #endregion

    #region hiding / showing model
    private Renderer largestRenderer;
    private bool disabled;

    public bool IsVisible()
    {
        return largestRenderer && largestRenderer.enabled;
    }

    /// <summary>
    /// Unlike IsVisible, this dereferences largestRenderer without a check, so it throws if no
    /// renderer was found.
    /// </summary>
    public bool isVisible {
        get { return largestRenderer.enabled; }
        set { largestRenderer.enabled = value; }
    }

    /// <summary>
    /// Disabling also forces IDLE, which stops sounds, clears the path and hides the note props.
    /// </summary>
    public bool Disabled
    {
        get
        {
            return disabled;
        }
        set
        {
            disabled = value;

            if (value) SetState(PlayerState.IDLE);
        }
    }
    #endregion

    #region cached transform
    Transform _cachedTransform;
    /// <summary>
    /// Falls back to base.transform until Awake has cached it.
    /// </summary>
    public Transform cachedTransform {
        get {
            if (_cachedTransform)
                return _cachedTransform;
            return base.transform;
        }
    }
    #endregion cached transform

    private void Awake() {
        instance = this;
        _cachedTransform = base.transform;

        // Add a box collider for our 3D collision detection.
        BoxCollider boxCollider = (BoxCollider)this.gameObject.AddComponent("BoxCollider");
        // Centre at height 1 with height 2 makes the box span from the feet to 2 units up.
        boxCollider.center = new Vector3(0, 1, 0);
        boxCollider.size = new Vector3(0.8f, 2.0f, 0.8f);
    }

    public float level;
    public float israeliAlignment;
    public float palestinianAlignment;
    bool isFirstUpdate = true;
	/// <summary>
	/// Start must run after the sprite is spawned in SpawnSprite, because the renderer and
	/// animation controller searches below rely on the spawned model's children.
	/// </summary>
	private void Start() {

        // set from mission loader
        if(MissionLoader.get != null) {
            // With a mission loader the gender comes from the profile, and the inspector level and
            // alignment values are not pushed into the conversation variables.
            this.male = MissionLoader.get.currentProfile.male;
        }
        else {
            ConversationManager.get.globalVariables["g_player_level"] = level;
            ConversationManager.get.globalVariables["g_israeli_alignment"] = israeliAlignment;
            ConversationManager.get.globalVariables["g_palestinian_alignment"] = palestinianAlignment;
        }

        SpawnSprite();

        // look for an animationController in the children
        this.animationController = this.GetComponentInChildren(typeof(AnimationController)) as AnimationController;
        // The node is looked up once here, and the gizmo drawing below reads it.
        this.currentNode = PathFinder.get.GetNodeFromPosition(cachedTransform.position);
        
        //find props for notetaking
        foreach (Renderer renderer in GetComponentsInChildren(typeof(Renderer)))
        {
            if (renderer.name == "NoteBlock")
                noteBlock = renderer;
            if (renderer.name == "Pen")
                notePen = renderer;
            
        }


        //find largest renderer
        foreach (Renderer renderer in GetComponentsInChildren(typeof(Renderer)))
        {
            if (largestRenderer) {
                if (renderer.bounds.size.sqrMagnitude <= largestRenderer.bounds.size.sqrMagnitude) {
                    continue;
                }
            }
            largestRenderer = renderer;
        }
        // The search is repeated one frame later, since renderer bounds may not be final on the
        // first frame.
        StartCoroutine("FindLargestRenderer");

        // set conversation variables to player gender
        if (male) {
            firstname = "Diwan";
            lastname = "Massoud";
            ConversationManager.get.globalVariables[Utilities.FormatVarName("g_maleAvatar")] = 1f;
            ConversationManager.get.globalVariables[Utilities.FormatVarName("g_femaleAvatar")] = 0f;
        }
        else {
            firstname = "Hannah";
            lastname = "Weissman";
            ConversationManager.get.globalVariables[Utilities.FormatVarName("g_maleAvatar")] = 0f;
            ConversationManager.get.globalVariables[Utilities.FormatVarName("g_femaleAvatar")] = 1f;
        }

        // let the camera follow the player
        ((PersCamera)Camera.main.GetComponent(typeof(PersCamera))).FollowObject(gameObject);

        // walking and running sounds
        walkSound = SoundManager.get.GetSound("PlayerWalk", gameObject);
        runSound = SoundManager.get.GetSound("PlayerRun", gameObject);

        // This call needs animationController, walkSound and runSound to be set, so it has to stay
        // last.
        SetState(PlayerState.IDLE);
	}

    private IEnumerator FindLargestRenderer()
    {
        // Yielding 0 waits a single frame.
        yield return 0;
        foreach(Renderer renderer in GetComponentsInChildren(typeof(Renderer))) {
            if (largestRenderer) {
                if (renderer.bounds.size.sqrMagnitude <= largestRenderer.bounds.size.sqrMagnitude) {
                    continue;
                }
            }
            largestRenderer = renderer;
        }
    }
    /// <summary>
    /// This is the default update loop where all the magic happens.
    /// </summary>
    private void Update() {
        // The work is done on the first Update rather than in Start so that other objects' Start
        // methods have run before mission events fire.
        if(isFirstUpdate) {
            isFirstUpdate = false;
            // start idle animation
            animationController.Play("Idle2");
            LocalizationManager.get.LoadDialogScripts();
            MissionManager.get.FireMissionEvent("s_MissionStart");
        }

        // Follow path if exists
        if (path != null)
        {
            // Update position and set player idle if at end of path
            if (path.UpdatePosition(cachedTransform, currentSpeed))
            {
                // Arriving with an NPC target starts the conversation, and otherwise the player
                // goes idle.
                SetState( targetNpc != null ? PlayerState.TALK : PlayerState.IDLE);
                path = null;
            }
        }
    }


    /// <summary>
    /// Changes the current player state to the specified one.
    /// </summary>
    /// <param name="state">The new state of the script.</param>
    public void SetState(PlayerState state)
    {

        // play loop state animations unless they are already playing
        switch (state) {
            
            // The animation and sounds restart only when the animation is not already playing, so
            // repeated calls do not restart the loop.
            case PlayerState.WALK:
                if(!animationController.IsPlaying(walkAnimation)) {
                    animationController.Blend(walkAnimation, 0.2f, true);
                    walkSound.Play();
                    runSound.Stop();
                }
                currentSpeed = kWalkSpeed;
                break;
            case PlayerState.RUN:
                if(!animationController.IsPlaying(runAnimation)) {
                    animationController.Blend(runAnimation, 0.2f, true);
                    walkSound.Stop();
                    runSound.Play();
                }
                currentSpeed = kRunSpeed;

                break;
            case PlayerState.IDLE:
                if(!animationController.IsPlaying(idleAnimation)) {
                    animationController.Blend(idleAnimation, 0.2f, true);
                }
                walkSound.Stop();
                runSound.Stop();
                // Clearing the path stops the movement in Update.
                path = null;
                HideQuoteProps();
                break;

            case PlayerState.TALK:
                if(!animationController.IsPlaying(talkAnimation)) {
                    animationController.Play(talkAnimation, true);
                }
                path = null;
                walkSound.Stop();
                runSound.Stop();
                ShowQuoteProps();

                // look at npc, but only in the xz plane
                cachedTransform.position = targetNpc.chatSpot;
                Vector3 targetxz = targetNpc.position;
                targetxz.y = cachedTransform.position.y;
                cachedTransform.LookAt(targetxz);
                ConversationManager.get.EnterConversation(targetNpc);
                break;
        }
        // The field is assigned after the switch, so during the switch the previous state is still
        // visible.
        this.state = state;
    }

    void SpawnSprite() {
        SpriteManagerMesh sprite = SpriteManager.get.GetSprite(male ? maleSpriteName : femaleSpriteName);

        // check whether sprite exists
        if (sprite == null) {
            Debug.LogError(string.Format("Could not find a character sprite named {0}", male ? maleSpriteName : femaleSpriteName), this);
            return;
        }

        // create the sprite on the player
        sprite.SpawnPC(this);

        // set the respective cost factors
        walkCostFactors = sprite.costFactors;
        // Walking and running share the same cost factors, so the run or walk choice in SetTarget
        // currently has no effect on path cost.
        runCostFactors = sprite.costFactors;
    }


    public Transform chest
    {
        get
        {
            // If no AnimationController child exists, GetComponentInChildren returns null and
            // .transform throws before the null check is reached.
            Transform mastermover = GetComponentInChildren(typeof(AnimationController)).transform;
            if(mastermover == null) {
                Debug.LogError("Could not find a master mover in: " + (male ? maleSpriteName : femaleSpriteName), this);
            }
            Transform chest = mastermover.Find("Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3");
            if( chest== null) {
                Debug.LogError("Could not find the 'Spine_3' bone in: " + (male ? maleSpriteName : femaleSpriteName), this);
            }
            return chest;
        }
    }

    /// <summary>
    /// Used to give the player a new target location.
    /// </summary>
    /// <param name="target"></param>
    public void SetTarget(Vector3 target)
    {
        // Store the target position
        targetPosition = target;

        // Reset the target NPC
        targetNpc = null;

        // The player is close to the target
        if ((targetPosition - cachedTransform.position).sqrMagnitude < .5f * .5f)
        {
            // Set the player to idle
            SetState(PlayerState.IDLE);
        }
        // The destination is valid
        else if (PathFinder.get.GetNodeFromPosition(target, true) != null)
        {
            // Find a path to the destination
            path = PathFinder.get.FindPath(cachedTransform.position, targetPosition, currentSpeed == kRunSpeed ? runCostFactors : walkCostFactors);
            
            // Do some sloppy post processing
            path.PostProcess(this);
        }
        // Path does not exist
        else if (path == null)
        {
            SetState(PlayerState.IDLE);
        }
    }

    /// <summary>
    /// Another overload for the SetTarget() method. This one is in charge
    /// when the point we are walking to is not just a random point in 
    /// space but an NPC.
    /// </summary>
    /// <param name="npc">The NPC to walk over to.</param>
    public bool SetTarget(ConversationAgent npc)
    {
        // Get the npc's chatspot
        targetPosition = npc.chatSpot;

        // Store the NPC for update later on
        targetNpc = npc;
        // we may not need to actually walk 
        if(Vector3.Distance(targetPosition, cachedTransform.position) < 0.1f) {
            SetState(PlayerState.TALK);
            return true;
        }
        // Find a path to it and do some hacky post processing
        path = PathFinder.get.FindPath(cachedTransform.position, targetPosition, Vector4.zero);
        path.PostProcess(this);
        // Returns false when walking is needed; TALK is then entered on arrival in Update.
        return false;
    }

    public IEnumerator PlayTakeQuote()
    {
        // A quote is only played while the talk loop is running, then after one clip length the
        // loop is resumed.
        if (animationController.IsPlaying(talkAnimation)) {
            animationController.Blend(takeQuoteAnimation, 0.4f);
            yield return new WaitForSeconds(animationController.currentLength);
            animationController.Play(talkAnimation, true);
        }
        yield break;
    }

    public void ShowQuoteProps()
    {
        if (noteBlock) noteBlock.enabled = true;
        if (notePen) notePen.enabled = true;
    }

    public void HideQuoteProps()
    {
        if (noteBlock) noteBlock.enabled = false;
        if (notePen) notePen.enabled = false;
    }

    /// <summary>
    /// When the components are called, simply draw a grahic.
    /// </summary>
    private void OnDrawGizmos()
    {
        // Draws a sprite where the player is.
        Gizmos.DrawIcon(transform.position, "Player.png");
    }

    /// <summary>
    /// If selected, draw the path.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // If the path exists, draw it
        if (path != null)
            path.Draw();

        // iF the game is being played, we can draw where the current node is
        if (Application.isPlaying && currentNode != null) {
            currentNode.Draw(0.9f, Color.black);
            foreach (NavigationNode node in currentNode.GetInnerSpawnNodes()) {
                node.Draw(0.9f, Color.red);
            }
            foreach (NavigationNode node in currentNode.GetOuterSpawnNodes()) {
                node.Draw(0.9f, Color.green);
            }
        }
    }

    public bool TryToStartConversation(ConversationAgent npc)
    {
        // While already talking the request is refused.
        if (state != PlayerState.TALK) {
            // When a path was started the player walks it, and TALK is entered on arrival.
            if (!SetTarget(npc)) {
                SetState(PlayerState.WALK);
            }
            return true;
        }
        return false;
    }

    public bool IsTalking()
    {
        if(state == PlayerState.TALK) {
            return true;
        }
        return false;
       
    }


    public NavigationNode currentNode;

    public void SnapToGround() {
        Vector3 pos = transform.position;
        RaycastHit hit;
        // Only the ground layer is hit by the raycast.
        int mask = 1 << (int)GOLayer.kGround;
        // The ray is cast from 1000 units above, so ground below the current height is also found;
        // with no hit, the height stays unchanged.
        if (Physics.Raycast(pos + Vector3.up * 1000f, Vector3.down, out hit, Mathf.Infinity, mask)) {
            pos.y = hit.point.y;
        }
        transform.position = pos;
    }
   
}
