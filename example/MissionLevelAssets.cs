// The example start, doing the engine's part: the mission level's resources (the article settings, the photos, the character models).
using UnityEngine;

public static partial class MissionLevel
{
	static string[] bodyClips = { "Idle2", "Walk", "Run_Fast", "TakeNotesIdle", "TakeNotes" };
	/// <summary>
	/// Seconds per body clip, paired by index with bodyClips; the two arrays must stay the same
	/// length, since the loop below reads bodyLengths[i] for each body clip.
	/// </summary>
	static float[] bodyLengths = { 2, 1, 0.6f, 2, 1.5f };
	static string[] faceClips = { "BlankFace", "BlankEmotion", "BlankEyes", "BlankMouth", "Blink", "A", "E_I", "O", "F", "M_P", "Anger", "Sadness", "Joy", "Worry", "Disgust", "Surprise" };

	// "Settings/Writearticle", "Settings/PhotoList" and the models "Characters/<sprite name>".
	public static void RegisterAssets()
	{
		GameObject settings = Prefab("Writearticle");
		WriteArticle article = Add<WriteArticle>(settings);
		article.paper1 = Paper("PalestinianPaper");
		article.paper2 = Paper("NeutralPaper");
		article.paper3 = Paper("IsraeliPaper");
		// Art runs after the papers are set, so it only fills fields still empty; the PaperLayout
		// fields are already set and are left alone.
		Art(article);
		Host.RegisterResource("Settings/Writearticle", settings);

		GameObject photos = Prefab("PhotoList");
		PhotoList list = Add<PhotoList>(photos);
		list.mis1Photos = Photos("Mission1");
		list.mis2Photos = Photos("Mission2");
		Art(list);
		Host.RegisterResource("Settings/PhotoList", photos);

		// Body clips fill the front and face clips follow: with 5 body and 16 face clips the array
		// holds 21, and the face clips start at index 5. Every model gets this same array.
		AnimationClip[] clips = new AnimationClip[bodyClips.Length + faceClips.Length];
		for (int i = 0; i < bodyClips.Length; i++)
			clips[i] = new AnimationClip(bodyClips[i], bodyLengths[i]);
		for (int i = 0; i < faceClips.Length; i++)
			clips[bodyClips.Length + i] = new AnimationClip(faceClips[i], 0.2f);
		for (int i = 0; i < sprites.Length; i++)
		{
			// Colour steps with the sprite's index: i = 0 gives (0.3, 0.8, 0.4) and i = 5 gives
			// (0.9, 0.3, 0.8), so all six stay within 0..1.
			Color colour = new Color(0.3f + 0.12f * i, 0.8f - 0.1f * i, 0.4f + 0.08f * i, 1);
			// i < 2 picks the first two sprites, malePlayer and femalePlayer, as player models.
			Host.RegisterResource("Characters/" + sprites[i], Model(sprites[i].ToString(), colour, clips, i < 2));
		}
	}

	static WriteArticle.PaperLayout Paper(string name)
	{
		WriteArticle.PaperLayout paper = new WriteArticle.PaperLayout();
		paper.topImage = Tex(name + "Top", 410, 60);
		paper.bottomImage = Tex(name + "Bottom", 410, 40);
		// Art fills whatever fields of the layout are still empty.
		return Art(paper);
	}

	static Texture[] Photos(string mission)
	{
		return new Texture[] { Tex(mission + "Photo1", 312, 237), Tex(mission + "Photo2", 312, 237), Tex(mission + "Photo3", 312, 237) };
	}

	// A body box on a rig: Rig holds the Animation with every clip, the AnimationController and HeadToBody;
	// under it the bones Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3/Neck/Head and the face Face_Neck/Face_Head
	// with its groups. The player's models also have the note block and pen.
	static GameObject Model(string name, Color colour, AnimationClip[] clips, bool player)
	{
		GameObject model = Prefab(name);
		Box("Body", model.transform, new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.4f), colour, false);
		if (player)
		{
			Box("NoteBlock", model.transform, new Vector3(0.25f, 1.1f, 0.3f), new Vector3(0.15f, 0.2f, 0.03f), Color.white, false);
			Box("Pen", model.transform, new Vector3(0.1f, 1.1f, 0.3f), new Vector3(0.02f, 0.15f, 0.02f), Color.blue, false);
		}

		GameObject rig = Make("Rig", model.transform, Vector3.zero);
		Animation animation = Add<Animation>(rig);
		foreach (AnimationClip clip in clips)
			animation.AddClip(clip, clip.name);
		// clips[0], Idle2, is the default clip.
		animation.clip = clips[0];
		Add<AnimationController>(rig);

		Transform bone = rig.transform;
		string[] bones = { "Root", "Root_ncl1_1", "Spine_1", "Spine_2", "Spine_3", "Neck", "Head" };
		float[] heights = { 0.9f, 0, 0.15f, 0.15f, 0.2f, 0.15f, 0.15f };
		// Each bone is parented to the one before, so the heights add up: Head sits 1.7 above the
		// rig.
		for (int i = 0; i < bones.Length; i++)
			bone = Make(bones[i], bone, new Vector3(0, heights[i], 0)).transform;

		// Face_Head lands at 1.55 + 0.15 = 1.7, the same height as the Head bone, and the face
		// groups sit 0.15 forward of it.
		Transform head = Make("Face_Head", Make("Face_Neck", rig.transform, new Vector3(0, 1.55f, 0)).transform, new Vector3(0, 0.15f, 0)).transform;
		Box("HeadBox", head, new Vector3(0, 0.1f, 0), new Vector3(0.3f, 0.3f, 0.3f), colour * 0.8f, false);
		Make("Face_MouthGroup", head, new Vector3(0, 0, 0.15f));
		Make("Face_FaceGroup", head, new Vector3(0, 0.1f, 0.15f));
		Make("Face_L_EyeGroup", head, new Vector3(-0.07f, 0.15f, 0.15f));
		Make("Face_R_EyeGroup", head, new Vector3(0.07f, 0.15f, 0.15f));
		Add<HeadToBody>(rig);
		return model;
	}
}
