/// <summary>
/// A job queued on an NPC with NPC.AddToQueue. The NPC runs the first action of its queue once
/// every frame until the action says it is done.
/// </summary>
public abstract class NPCAction
{
	/// <summary>
	/// Runs one frame of the action; true when it is done and leaves the queue.
	/// </summary>
	public abstract bool Run(NPC npc);
}
