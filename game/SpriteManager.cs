using UnityEngine;

/// <summary>
/// Gives the character models of the mission level (the SpriteManagerMesh objects) by sprite name.
/// </summary>
[AddComponentMenu("Character/Sprite Manager")]
public class SpriteManager : MonoBehaviour
{
	static SpriteManager instance;

	public static SpriteManager get
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The SpriteManagerMesh in the scene with that sprite name, or null.
	/// </summary>
	public SpriteManagerMesh GetSprite(SpriteName spriteName)
	{
		foreach (SpriteManagerMesh sprite in FindObjectsOfType(typeof(SpriteManagerMesh)))
		{
			if (sprite.spriteName == spriteName)
				return sprite;
		}
		return null;
	}
}
