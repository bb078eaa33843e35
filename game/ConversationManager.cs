/*
 * Holds the game-wide conversation variables in globalVariables and runs one conversation at a
 * time. Awake seeds defaults, overlays saved state or per-mission presets, and publishes the
 * instance through get. EnterConversation copies the globals into a Dialogue.Conversation parser
 * and starts RunConversation. RunConversation shows each card, waits until ReplyClicked or
 * ExitConversation sets chosenReply, and afterwards copies the g_ variables back.
 * ConversationEvent lets subscribers such as ConversationAgent react to broadcasts, and SaveState
 * and LoadState keep the globals in PlayerPrefs.
 */
using System;
using System.Collections;
using Dialogue;
using UnityEngine;

[AddComponentMenu("Code Stuff/Conversation Manager")]
public class ConversationManager : MonoBehaviourExt
{
	private const bool kEnter = true;

	private const bool kExit = false;

	private static ConversationManager instance;

	public TextAsset missionLogTemplate;

	public TextAsset template;

	private ArrayList log;

	private Hashtable dialogueSeen;

	[NonSerialized]
	public bool isRunning;

	[NonSerialized]
	public ConversationAgent npc;

	[NonSerialized]
	public Hashtable globalVariables;

	public Dialogue.Conversation parser;

	private TemplateParser templateParser;

	private Card currentCard;

	private TextAsset dialogue;

	private string originalNPC;

	private int chosenReply = -1;

	public event ConversationEventHandler ConversationEvent;

	/// <summary>
	/// Logs an error but still returns null while no instance exists during play. The instance is
	/// assigned only at the end of Awake, so earlier callers see null.
	/// </summary>
	public static ConversationManager get
	{
		get
		{
			if (ConversationManager.instance == null && Application.isPlaying)
			{
				Debug.LogError("Could not locate a ConversationManager object. You have to have exactly one ConversationManager in the scene.");
			}
			return ConversationManager.instance;
		}
	}

	public Card GetCard
	{
		get
		{
			return this.currentCard;
		}
	}

	private void Awake()
	{
		this.isRunning = false;
		this.chosenReply = -1;
		this.parser = null;
		this.templateParser = null;
		this.globalVariables = new Hashtable();
		// Defaults come first so that loaded or preset values override them; keys missing from
		// those sources keep 0.
		this.globalVariables["g_player_level"] = 0f;
		this.globalVariables["g_israeli_alignment"] = 0f;
		this.globalVariables["g_palestinian_alignment"] = 0f;
		if (MissionLoader.get != null)
		{
			if (!MissionLoader.get.singleMission)
			{
				this.LoadState();
			}
			else
			{
				this.SetSingleMissionVariables();
			}
		}
		// Set after loading, so this value is 0 at every scene start even if a save held another
		// value.
		this.globalVariables["g_quote_max_newsvalue"] = 0f;
		this.log = new ArrayList();
		this.dialogueSeen = new Hashtable();
		ConversationManager.instance = this;
	}

	/// <summary>
	/// Resolves the agent's script once; without one it logs the globals through ToString and
	/// returns before starting. The parser gets its own copy of the globals, so changes made during
	/// the talk reach globalVariables only when RunConversation ends.
	/// </summary>
	public void EnterConversation(ConversationAgent iNpc)
	{
		if (iNpc == null)
		{
			Debug.LogError(string.Format("{0}: npc==null", this), this);
			return;
		}
		this.npc = iNpc;
		this.originalNPC = iNpc.Name;
		this.dialogue = this.npc.dialogue;
		if (this.dialogue == null)
		{
			Debug.LogError("LOGICAL ERROR:\nNPC: " + this.npc.gameObject.name + " didn't have any valid conversations. Global variables are:\n" + this);
			return;
		}
		this.isRunning = true;
		this.templateParser = new TemplateParser(this.template);
		this.parser = new Dialogue.Conversation(this.npc.dialogue.ToString(), this.npc);
		this.parser.variables = new Hashtable();
		foreach (DictionaryEntry dictionaryEntry in this.globalVariables)
		{
			this.parser.variables[dictionaryEntry.Key] = dictionaryEntry.Value;
		}
		MissionManager.gameMode = GameMode.TALKING;
		base.StartCoroutine("RunConversation");
	}

	private IEnumerator RunConversation()
	{
		IEnumerator cardEnumerator = this.parser.Run();
		// MoveNext is evaluated before isRunning, so after ExitConversation the parser advances
		// one more step before the loop stops.
		while (cardEnumerator.MoveNext() && this.isRunning)
		{
			Card card = cardEnumerator.Current as Card;
			this.currentCard = card;
			card.SetupCard(this, this.npc);
			yield return this.StartCoroutine("WaitForReply");
			// After ExitConversation, chosenReply is 0 but isRunning is false, so no reply is
			// applied.
			if (this.chosenReply > -1 && this.isRunning)
			{
				card.SelectReply(this.chosenReply);
			}
		}
		this.isRunning = false;
		this.currentCard = null;
		// Only g_ keys persist. With parser variables {g_met: 1, asked: 1}, g_met is written back
		// and asked is dropped.
		foreach (DictionaryEntry dictionaryEntry in this.parser.variables)
		{
			if (((string)dictionaryEntry.Key).StartsWith("g_"))
			{
				this.globalVariables[dictionaryEntry.Key] = dictionaryEntry.Value;
			}
		}
		PersPlayer.get.StopCoroutine("PlayTakeQuote");
		PersPlayer.get.SetState(PlayerState.IDLE);
		// The mode goes back to PLAYING only if it is still TALKING, so a mode set elsewhere
		// during the conversation is kept.
		if (MissionManager.gameMode == GameMode.TALKING)
		{
			MissionManager.gameMode = GameMode.PLAYING;
		}
	}

	/// <summary>
	/// Setting chosenReply to 0 ends the wait in WaitForReply, and the cleared isRunning then stops
	/// RunConversation.
	/// </summary>
	public void ExitConversation()
	{
		this.isRunning = false;
		this.chosenReply = 0;
	}

	public void _SendEvent(ConversationEventArgs.Type type)
	{
		// Raising is skipped when no handler is subscribed.
		if (this.ConversationEvent != null)
		{
			this.ConversationEvent(this, new ConversationEventArgs(type));
		}
	}

	public void AdvanceTalk()
	{
		this._SendEvent(ConversationEventArgs.Type.advanceTalk);
	}

	/// <summary>
	/// Resets to -1 before polling once per frame, so a reply left over from the previous card
	/// cannot end the wait.
	/// </summary>
	private IEnumerator WaitForReply()
	{
		this.chosenReply = -1;
		while (this.chosenReply < 0)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// number must parse as an int or int.Parse throws; any value of 0 or more ends the wait.
	/// </summary>
	private void ReplyClicked(string number)
	{
		this.chosenReply = int.Parse(number);
	}

	public override string ToString()
	{
		string result = "Global variable:\n";
		foreach (DictionaryEntry dictionaryEntry in this.globalVariables)
		{
			result = result + dictionaryEntry.Key + ": " + dictionaryEntry.Value + "\n";
		}
		return result;
	}

	/// <summary>
	/// Reads the running conversation's variables, so EnterConversation must already have set npc
	/// and parser. Unlike ConversationAgent.GetTrust, the value is not truncated. A missing key
	/// gives 0.
	/// </summary>
	public float GetCurrentTrust()
	{
		string key = "g_" + this.npc.Name + "_trust";
		object trust = this.parser.variables[Utilities.FormatVarName(key)];
		if (trust != null)
		{
			return (float)trust;
		}
		return 0f;
	}

	/// <summary>
	/// The getter skips any key containing "%once", so such keys never reach a save. The setter
	/// merges into globalVariables rather than replacing it, so defaults that are absent from the
	/// save remain.
	/// </summary>
	private Hashtable saveData
	{
		get
		{
			Hashtable saved = new Hashtable();
			foreach (DictionaryEntry dictionaryEntry in this.globalVariables)
			{
				if (dictionaryEntry.Key.ToString().IndexOf("%once") == -1)
				{
					saved[dictionaryEntry.Key] = dictionaryEntry.Value;
				}
			}
			return saved;
		}
		set
		{
			foreach (DictionaryEntry dictionaryEntry in value)
			{
				this.globalVariables[dictionaryEntry.Key] = dictionaryEntry.Value;
			}
		}
	}

	/// <summary>
	/// A round trip needs savePath to equal the path that LoadState builds from the profile
	/// directory, profile name and current save.
	/// </summary>
	public void SaveState(string savePath)
	{
		string key = savePath + "/ConversationManager.sav";
		PlayerPrefs.SetString(key, Store.Freeze(this.saveData));
	}

	private void LoadState()
	{
		string key = Utilities.profileDirectory + "/" + MissionLoader.get.currentProfile.profileName + "/" + MissionLoader.get.currentSave + "/ConversationManager.sav";
		// PlayerPrefs.GetString returns an empty string for a missing key, and that case is
		// treated as no save.
		if (PlayerPrefs.GetString(key) != string.Empty)
		{
			this.saveData = (Hashtable)Store.Thaw(PlayerPrefs.GetString(key));
		}
	}

	/// <summary>
	/// GUI.Label works only during OnGUI, and npc, currentCard and dialogue must all be set, so
	/// this needs a running conversation.
	/// </summary>
	public void PrintDebugToScreen()
	{
		string debugText = string.Empty;
		debugText += "TALKING TO:" + this.npc.Name + '\n';
		debugText = debugText + "CURRENT CARD IS: " + this.currentCard.name + '\n';
		debugText = debugText + "DIALOGUE FILE IS: " + this.dialogue.name + ", FOUND ON: " + this.originalNPC + '\n';
		foreach (string line in this.parser.GetSortedVariables())
		{
			debugText = debugText + line + '\n';
		}
		Rect position = new Rect(10f, 10f, (float)(Screen.width - 20), (float)(Screen.height - 20));
		GUI.Label(position, debugText, "ConversationDebug");
	}

	/// <summary>
	/// Overwrites selected globals according to the current mission id. "Embedded" keeps the Awake
	/// defaults, and an unknown id only logs a warning.
	/// </summary>
	private void SetSingleMissionVariables()
	{
		if (MissionLoader.get)
		{
			switch (MissionLoader.get.currentMissionInfo.id)
			{
			case "Embedded":
				return;
			case "Checkpoint":
				this.globalVariables["g_israeli_alignment"] = 1f;
				this.globalVariables["g_palestinian_alignment"] = 1f;
				this.globalVariables["g_player_level"] = 0.5f;
				this.globalVariables["g_m1_newspaper_neutral"] = 1f;
				return;
			case "Muhammed":
				this.globalVariables["g_israeli_alignment"] = 2f;
				this.globalVariables["g_palestinian_alignment"] = 2f;
				this.globalVariables["g_player_level"] = 1f;
				this.globalVariables["g_m1_newspaper_neutral"] = 1f;
				this.globalVariables["g_m2_newspaper_neutral"] = 1f;
				this.globalVariables["g_omri_attitude"] = 1f;
				this.globalVariables["g_roi_attitude"] = 1f;
				this.globalVariables["g_leah_attitude"] = 1f;
				this.globalVariables["g_m1_nabil_metbefore"] = 1f;
				this.globalVariables["g_baz_attitude"] = 1f;
				return;
			case "Martyr":
				this.globalVariables["g_israeli_alignment"] = 2.5f;
				this.globalVariables["g_palestinian_alignment"] = 2.5f;
				this.globalVariables["g_player_level"] = 1.5f;
				this.globalVariables["g_m1_newspaper_neutral"] = 1f;
				this.globalVariables["g_m2_newspaper_neutral"] = 1f;
				this.globalVariables["g_m3_newspaper_neutral"] = 1f;
				this.globalVariables["g_omri_attitude"] = 1f;
				this.globalVariables["g_nabil_attitude"] = 0f;
				this.globalVariables["g_leah_attitude"] = 1f;
				this.globalVariables["g_m1_nabil_metbefore"] = 1f;
				this.globalVariables["g_baz_attitude"] = 1f;
				return;
			case "KidnapMission":
				this.globalVariables["g_israeli_alignment"] = 3f;
				this.globalVariables["g_palestinian_alignment"] = 3f;
				this.globalVariables["g_player_level"] = 2f;
				this.globalVariables["g_m1_newspaper_neutral"] = 1f;
				this.globalVariables["g_m2_newspaper_neutral"] = 1f;
				this.globalVariables["g_m3_newspaper_neutral"] = 1f;
				this.globalVariables["g_m4_newspaper_neutral"] = 1f;
				this.globalVariables["g_baz_attitude"] = 1f;
				this.globalVariables["g_roi_attitude"] = 1f;
				this.globalVariables["g_baz_attitude"] = 1f;
				return;
			case "EndGame":
				this.globalVariables["g_israeli_alignment"] = 5.5f;
				this.globalVariables["g_palestinian_alignment"] = 5f;
				this.globalVariables["g_player_level"] = 2.5f;
				this.globalVariables["g_m1_newspaper_neutral"] = 1f;
				this.globalVariables["g_m2_newspaper_neutral"] = 1f;
				this.globalVariables["g_m3_newspaper_neutral"] = 1f;
				this.globalVariables["g_m4_newspaper_neutral"] = 1f;
				this.globalVariables["g_m5_newspaper_neutral"] = 1f;
				this.globalVariables["g_nabil_attitude"] = 0f;
				this.globalVariables["g_roi_attitude"] = 1f;
				this.globalVariables["g_m4_mohammad_exposedlie"] = 1f;
				return;
			}
			Debug.LogWarning("No default variables for for mission " + MissionLoader.get.currentMissionInfo.id);
		}
	}

	public struct LogEntry
	{
		public LogEntry(string n, string q, string r)
		{
			this.name = n;
			this.question = q;
			this.reply = r;
		}

		public string name;

		public string question;

		public string reply;
	}
}
