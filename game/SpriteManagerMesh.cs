using UnityEngine;

/// <summary>
/// One character model of the level under its sprite name. The model is a prefab whose rig root
/// holds an Animation with all the character's clips and an AnimationController.
/// </summary>
[AddComponentMenu("Character/Sprite Manager Mesh")]
public class SpriteManagerMesh : MonoBehaviour
{
	public SpriteName spriteName = SpriteName.none;

	/// <summary>
	/// How much a character of this model dislikes each kind of ground when it walks.
	/// </summary>
	public WalkCostFactors costFactors;

	public GameObject model;

	// The face clips that AnimationController's facial code plays, each group on a layer of its
	// own above the body clips (layer 0): a clip crossfades only with those of its own group.
	private static string[] emotionClips = { "BlankEmotion", "Anger", "Sadness", "Joy", "Worry", "Disgust", "Surprise" };
	private static string[] mouthClips = { "BlankFace", "BlankMouth", "A", "E_I", "O", "F", "M_P" };
	private static string[] eyeClips = { "BlankEyes", "Blink" };

	/// <summary>
	/// Puts a copy of the model on the player.
	/// </summary>
	public void SpawnPC(PersPlayer player)
	{
		Spawn(player.transform);
	}

	/// <summary>
	/// Puts a copy of the model under parent, where parent stands, and readies its
	/// AnimationController: every clip of its Animation is registered (the face clips as facial
	/// ones), then the controller is initialised.
	/// </summary>
	public GameObject Spawn(Transform parent)
	{
		GameObject copy = (GameObject)Instantiate(model, parent.position, parent.rotation);
		copy.transform.parent = parent;

		AnimationController controller = (AnimationController)copy.transform.GetComponentInChildren(typeof(AnimationController));
		foreach (AnimationState state in controller.animation)
		{
			int layer = GetLayer(state.clip.name);
			// Set on the state too: the controller only copies its table onto clips it inserts itself.
			state.layer = layer;
			AUXAnimationState clipState = new AUXAnimationState(state.weight, state.wrapMode, state.speed, state.normalizedTime, layer, state.clip, state.blendMode);
			if (layer == 0)
			{
				controller.AddClip(clipState);
			}
			else
			{
				controller.AddFacialClip(clipState);
				controller.hasFacialAnimations = true;
			}
		}
		controller.Init();

		return copy;
	}

	/// <summary>
	/// 1 for emotions, 2 for the mouth, 3 for the eyes, 0 for the body.
	/// </summary>
	private static int GetLayer(string clipName)
	{
		if (System.Array.IndexOf(emotionClips, clipName) >= 0)
			return 1;
		if (System.Array.IndexOf(mouthClips, clipName) >= 0)
			return 2;
		if (System.Array.IndexOf(eyeClips, clipName) >= 0)
			return 3;
		return 0;
	}
}
