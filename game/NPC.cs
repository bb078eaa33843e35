using System.Collections;
using UnityEngine;

/// <summary>
/// A character of the level other than the player. It spawns its model from its sprite name,
/// stands on the ground, is kept by the NPCManager and runs its queued actions one after another.
/// </summary>
public class NPC : MonoBehaviour
{
	public SpriteName spriteName = SpriteName.averageMan;

	/// <summary>
	/// Off while a mission holds the character back (MissionManager frees Muhammed on s_I_Leah).
	/// </summary>
	public bool isAvailableForConversation = true;

	private GameObject model;
	private Component[] renderers;
	private AnimationController animationController;

	/// <summary>
	/// Actions waiting to run, the running one first.
	/// </summary>
	private ArrayList actions;

	public string Name
	{
		get { return gameObject.name; }
	}

	public AnimationController AnimationController
	{
		get { return animationController; }
	}

	/// <summary>
	/// Where the model stands; the NPC's own position while it has none.
	/// </summary>
	public Vector3 actualPosition
	{
		get
		{
			if (model)
				return model.transform.position;
			return transform.position;
		}
	}

	public virtual void Awake()
	{
		actions = new ArrayList();
	}

	public virtual void Start()
	{
		// Snapping first lets ConversationAgent correct its sprite name before the model is spawned.
		SnapToGround();

		SpriteManagerMesh sprite = SpriteManager.get.GetSprite(spriteName);
		if (sprite == null)
		{
			Debug.LogError(string.Format("Could not find a character sprite named {0}", spriteName), this);
		}
		else
		{
			model = sprite.Spawn(transform);
			renderers = model.GetComponentsInChildren(typeof(Renderer));
			animationController = (AnimationController)model.transform.GetComponentInChildren(typeof(AnimationController));
			animationController.Play("Idle2", true);
		}

		NPCManager.get.NPCCreated(this);
	}

	private void Update()
	{
		if (actions.Count > 0)
		{
			NPCAction action = (NPCAction)actions[0];
			// Removed by reference, as the action may have queued another one in front of itself.
			if (action.Run(this))
				actions.Remove(action);
		}
	}

	private void OnDestroy()
	{
		Emancipate();
	}

	/// <summary>
	/// Queues an action; inFront makes it the next to run.
	/// </summary>
	public void AddToQueue(NPCAction action, bool inFront)
	{
		if (inFront)
			actions.Insert(0, action);
		else
			actions.Add(action);
	}

	/// <summary>
	/// True while any renderer of the model is on.
	/// </summary>
	public bool IsVisible()
	{
		if (renderers == null)
			return false;
		foreach (Renderer renderer in renderers)
		{
			if (renderer.enabled)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Puts the NPC on the ground of layer 8 below or above it; with no ground the height stays.
	/// </summary>
	public virtual void SnapToGround()
	{
		Vector3 pos = transform.position;
		RaycastHit hit;
		int mask = 1 << (int)GOLayer.kGround;
		if (Physics.Raycast(pos + Vector3.up * 1000f, Vector3.down, out hit, Mathf.Infinity, mask))
		{
			pos.y = hit.point.y;
		}
		transform.position = pos;
	}

	/// <summary>
	/// Leaves the NPCManager.
	/// </summary>
	public virtual void Emancipate()
	{
		NPCManager.get.NPCDestroyed(this);
	}
}
