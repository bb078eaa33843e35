/// <summary>
/// This class simply stores a list of the in-game layers used by the framework.
/// </summary>

public enum GOLayer
{
	/// <summary>
	/// This layer is used as a game world for things such as ground, creatures, and interactable items.
	/// These game objects should be moved together, with their position's Z = 0.
	/// </summary>
	
	kGround = 8,

	/// <summary>
	/// Game objects in this layer should be moved with their position's Z maxed out.
	/// </summary>

	kBorderLines	= 9,
	
    /// <summary>
    /// Game objects in this layer should also be moved with their position's Z maxed out.
    /// </summary>

    kGui			= 10
}
