using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the characters of the mission level. The two lists do not overlap: a ConversationAgent
/// moves from the NPC list to the agent list in CACreated, so BlobShadows gives it one shadow.
/// </summary>
[AddComponentMenu("Character/NPC Manager")]
public class NPCManager : MonoBehaviour
{
	static NPCManager instance;

	public static NPCManager get
	{
		get { return instance; }
	}

	/// <summary>
	/// Written by the settings menu: 5 + 5 per graphics quality level.
	/// </summary>
	public int maxRandomWalkers = 15;

	private ArrayList npcs = new ArrayList();
	private ArrayList conversationAgents = new ArrayList();

	void Awake()
	{
		instance = this;
	}

	public ArrayList GetNPCs()
	{
		return npcs;
	}

	public ArrayList GetConversationAgents()
	{
		return conversationAgents;
	}

	public void NPCCreated(NPC npc)
	{
		npcs.Add(npc);
	}

	public void NPCDestroyed(NPC npc)
	{
		npcs.Remove(npc);
	}

	public void CACreated(ConversationAgent agent)
	{
		npcs.Remove(agent);
		conversationAgents.Add(agent);
	}

	public void CADestroyed(ConversationAgent agent)
	{
		conversationAgents.Remove(agent);
	}
}
