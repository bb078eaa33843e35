/*
 * Makes an NPC conversable: Awake gathers the filled inspector slots into the conversations list,
 * and the dialogue getter picks the script that the current ConversationManager globals allow.
 * Start subscribes to ConversationEvent, so every broadcast runs CheckActive, which tags the
 * object "Conversation" when a script applies and "Untagged" otherwise. Emancipate drops that
 * subscription. The class reads globalVariables but never writes them. Helpers also find the chest
 * bone and a ground point in front of it, and replace a sprite name that no mesh in the scene
 * uses.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Character/NPC (ConversationAgent)")]
public class ConversationAgent : NPC
{
	/// <summary>
	/// A part with an empty condition is taken only while nothing is chosen yet. A part whose
	/// lowercased condition names a global equal to 1f replaces the choice, so the last matching
	/// conditional part wins. Example: with part A (unconditional) and part B (g_met), g_met at 1f
	/// gives B and any other value gives A. A matching global must hold a boxed float.
	/// </summary>
	public TextAsset dialogue
	{
		get
		{
			if (this.conversations.Count == 0)
			{
				return null;
			}
			TextAsset result = null;
			foreach (ConversationPart conversationPart in this.conversations)
			{
				if (conversationPart.onlyActiveWhen == "" && result == null)
				{
					result = conversationPart.conversationScript;
				}
				else
				{
					foreach (DictionaryEntry dictionaryEntry in ConversationManager.get.globalVariables)
					{
						if ((string)dictionaryEntry.Key == conversationPart.onlyActiveWhen.ToLower() && (float)dictionaryEntry.Value == 1f)
						{
							result = conversationPart.conversationScript;
						}
					}
				}
			}
			return result;
		}
		set
		{
			this.m_dialogue = value;
		}
	}

	public bool dialogueActive
	{
		get
		{
			return this.m_DialogueActive;
		}
	}

	[ContextMenu("Debug")]
	private void PrintDebug()
	{
		string dump = string.Empty;
		foreach (DictionaryEntry dictionaryEntry in ConversationManager.get.globalVariables)
		{
			// No separator is added, so key and value print run together, for example
			// "g_player_level0".
			dump = dump + dictionaryEntry.Key + dictionaryEntry.Value + '\n';
		}
		Debug.Log(dump);
		Debug.Log(this.dialogueActive);
		Debug.Log(this.dialogue == null);
		Debug.Log(this.isAvailableForConversation);
	}

	public override void Awake()
	{
		base.Awake();
		// Built here so that Start's CheckActive already sees the parts.
		this.BuildConversationArray();
	}

	public override void Start()
	{
		base.Start();
		NPCManager.get.CACreated(this);
		this.eventHandler = this.OnConversationEvent;
		ConversationManager.get.ConversationEvent += this.eventHandler;
		this.CheckActive(ConversationManager.get.globalVariables);
		this.SnapToGround();
	}

	private void BuildConversationArray()
	{
		this.conversations.Clear();
		if (this.conversationPartI.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartI.ToConversationPart());
		}
		if (this.conversationPartII.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartII.ToConversationPart());
		}
		if (this.conversationPartIII.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartIII.ToConversationPart());
		}
		if (this.conversationPartIV.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartIV.ToConversationPart());
		}
		if (this.conversationPartV.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartV.ToConversationPart());
		}
		if (this.conversationPartVI.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartVI.ToConversationPart());
		}
		if (this.conversationPartVII.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartVII.ToConversationPart());
		}
		if (this.conversationPartVIII.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartVIII.ToConversationPart());
		}
		if (this.conversationPartIX.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartIX.ToConversationPart());
		}
		if (this.conversationPartX.conversationScript != null)
		{
			this.conversations.Add(this.conversationPartX.ToConversationPart());
		}
		// Conditions get the g_ prefix that globals use: "met" becomes "g_met", "g_met" is left
		// unchanged, and empty conditions stay unconditional.
		foreach (ConversationPart conversationPart in this.conversations)
		{
			if (conversationPart.onlyActiveWhen != null && conversationPart.onlyActiveWhen != string.Empty && !conversationPart.onlyActiveWhen.StartsWith("g_"))
			{
				conversationPart.onlyActiveWhen = "g_" + conversationPart.onlyActiveWhen;
			}
		}
	}

	/// <summary>
	/// Re-tags the object at once. No g_ prefix is added here, so cp.onlyActiveWhen must already
	/// carry it to match a global.
	/// </summary>
	public void AddConversation(ConversationPart cp)
	{
		this.conversations.Add(cp);
		this.CheckActive(ConversationManager.get.globalVariables);
	}

	/// <summary>
	/// Starts 1.2 units along the chest's forward axis and flattens the height to 0. It then casts
	/// down from 10000 units up, against the kGround layer only. A hit supplies the ground height;
	/// a miss leaves y at 0.
	/// </summary>
	public Vector3 chatSpot
	{
		get
		{
			Vector3 spot = this.chest.position;
			spot += this.chest.TransformDirection(Vector3.Scale(Vector3.forward, new Vector3(0f, 0f, 1.2f)));
			spot.y = 0f;
			RaycastHit raycastHit;
			if (Physics.Raycast(spot + Vector3.up * 10000f, Vector3.down, out raycastHit, Mathf.Infinity, 1 << (int)GOLayer.kGround))
			{
				spot.y = raycastHit.point.y;
			}
			return spot;
		}
	}

	/// <summary>
	/// Searched on every access: first the AnimationController child, then a fixed bone path under
	/// it. A missing bone logs an error and the property returns null.
	/// </summary>
	public Transform chest
	{
		get
		{
			Transform rigRoot = base.GetComponentInChildren(typeof(AnimationController)).transform;
			if (rigRoot == null)
			{
				Debug.LogError("Could not find a master mover in: " + this.spriteName, this);
			}
			Transform chestBone = rigRoot.Find("Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3");
			if (chestBone == null)
			{
				Debug.LogError("Could not find the 'Spine_3' bone in: " + this.spriteName, this);
			}
			return chestBone;
		}
	}

	public Vector3 position
	{
		get
		{
			return base.transform.position;
		}
	}

	public void OnConversationEvent(object sender, ConversationEventArgs arg)
	{
		// Senders other than a ConversationManager are ignored.
		ConversationManager conversationManager = sender as ConversationManager;
		if (conversationManager == null)
		{
			return;
		}
		this.CheckActive(conversationManager.globalVariables);
	}

	private void CheckActive(Hashtable vars)
	{
		if (this.dialogue != null)
		{
			this.m_DialogueActive = true;
		}
		else
		{
			this.m_DialogueActive = false;
		}
		this.UpdateActiveStatus();
	}

	private void UpdateActiveStatus()
	{
		if (this.m_DialogueActive)
		{
			base.gameObject.tag = "Conversation";
		}
		else
		{
			base.gameObject.tag = "Untagged";
		}
	}

	/// <summary>
	/// The scene-wide sprite check runs only when spriteName has changed since the last check. The
	/// last checked name starts as averageMan, so repeated snaps skip the scan.
	/// </summary>
	public override void SnapToGround()
	{
		base.SnapToGround();
		if (this.m_editorLastSpriteName != this.spriteName)
		{
			this.VerifySpriteName();
			this.m_editorLastSpriteName = this.spriteName;
		}
	}

	/// <summary>
	/// Keeps the name if any SpriteManagerMesh uses it; otherwise it walks down to the nearest
	/// lower name that some mesh uses. Example: name 7 with used names {2, 5} tries 6, then 5, and
	/// 5 becomes the name. With nothing lower in use, the walk stops at 0.
	/// </summary>
	private void VerifySpriteName()
	{
		Hashtable usedSpriteNames = new Hashtable();
		UnityEngine.Object[] meshes = UnityEngine.Object.FindObjectsOfType(typeof(SpriteManagerMesh));
		for (int i = 0; i < meshes.Length; i++)
		{
			SpriteManagerMesh spriteManagerMesh = (SpriteManagerMesh)meshes[i];
			if (spriteManagerMesh.spriteName == this.spriteName)
			{
				return;
			}
			if ((int)spriteManagerMesh.spriteName >= 0)
			{
				usedSpriteNames[spriteManagerMesh.spriteName] = spriteManagerMesh.spriteName;
			}
		}
		int fallback = (int)this.spriteName - 1;
		while (!usedSpriteNames.Contains((SpriteName)fallback))
		{
			if (fallback <= 0)
			{
				break;
			}
			fallback--;
		}
		Debug.LogError(string.Format("There is no sprite named {0}. Using {1} instead. Please check the sprite manager to see which are available.", this.spriteName, (SpriteName)fallback), this);
		this.spriteName = (SpriteName)fallback;
	}

	[ContextMenu("Fix Layers")]
	private void FixLayers()
	{
		UnityEngine.Object[] agents = UnityEngine.Object.FindObjectsOfType(typeof(ConversationAgent));
		foreach (ConversationAgent conversationAgent in agents)
		{
			conversationAgent.UpdateActiveStatus();
		}
	}

	public void InitiateConversation()
	{
		base.AddToQueue(new TalkToPlayerAction(), true);
	}

	/// <summary>
	/// Reads "g_&lt;GameObject name&gt;_trust" after Utilities.FormatVarName and truncates toward
	/// zero, so 2.7 gives 2. A missing key gives 0. It reads the globals, not the running
	/// conversation's copy.
	/// </summary>
	public int GetTrust()
	{
		string trustVariable = "g_" + base.name + "_trust";
		object trust = ConversationManager.get.globalVariables[Utilities.FormatVarName(trustVariable)];
		if (trust != null)
		{
			return (int)((float)trust);
		}
		return 0;
	}

	/// <summary>
	/// A delegate for the same method and instance equals the one added in Start, so this removes
	/// that subscription.
	/// </summary>
	public override void Emancipate()
	{
		base.Emancipate();
		NPCManager.get.CADestroyed(this);
		ConversationManager.get.ConversationEvent -= this.OnConversationEvent;
	}

	private TextAsset m_dialogue;

	public Alignment alignment;

	public bool isGrinding;

	private static Color kLowLightNametagColor;

	private static Color kHighLightNametagColor;

	public AUXConversationPart conversationPartI;

	public AUXConversationPart conversationPartII;

	public AUXConversationPart conversationPartIII;

	public AUXConversationPart conversationPartIV;

	public AUXConversationPart conversationPartV;

	public AUXConversationPart conversationPartVI;

	public AUXConversationPart conversationPartVII;

	public AUXConversationPart conversationPartVIII;

	public AUXConversationPart conversationPartIX;

	public AUXConversationPart conversationPartX;

	private ConversationEventHandler eventHandler;

	public ArrayList conversations = new ArrayList();

	public int cameraAngleFlags = 65535;

	public float xScale = 1f;

	public string npcName = "<Unnamed>";

	private bool m_DialogueActive = true;

	private SpriteName m_editorLastSpriteName = SpriteName.averageMan;
}
