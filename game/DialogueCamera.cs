/*
 * Frames a conversation between the current npc and the player. Each shot is an offset and look-at
 * point in a frame centred between them and turned to face from npc to player. Shots are chosen by
 * walking fixed sequences indexed by the current angle. The npc's cameraAngleFlags bitmask vetoes
 * shots through FindValidShot, and its xScale mirrors or stretches them sideways. Conversation
 * events drive the cuts, and later cuts are scheduled with Invoke; an editor-only panel edits the
 * per-npc values during play, and SaveInfo writes them back after play stops.
 */
using UnityEngine;
using System.Collections;
using System;

public class DialogueCamera : MonoBehaviourExt {
	const float kTimeFromClickToReactionShot = 0;
	const float defaultReadingSpeed = 0.5f;
	const float kMinReadingTime = 3;
	const float kMaxReadingTime = 10;
	/// <summary>
	/// Each value indexes positions and the three sequences and is also the bit tested in
	/// cameraAngleFlags; none only marks that no test shot is chosen.
	/// </summary>
	public enum CameraPositions : int {
		none = -1,
		preEstablish = 0,
		establish = 1,
		ots = 2,
		revOts = 3,
		ots2 = 4,
		revOts2 = 5,
		medium = 6,
		revMedium = 7,
		close = 8,
		revClose = 9,
	};
	/// <summary>
	/// position and lookAt are offsets in the frame ShowAngle builds, and playerShot sets the
	/// shot's height at the player instead of the npc chest.
	/// </summary>
	[System.Serializable] public class PositionAndTarget {
		public Vector3 position;
		public Vector3 lookAt;
		public float fov = 40;
		public bool playerShot;

		public PositionAndTarget(Vector3 _pos, Vector3 _lookAt) {
			lookAt = _lookAt;
			position = _pos;
		}

		/// <summary>
		/// ShowAngle scales a copy made here, so the serialized shot keeps its inspector values
		/// between calls.
		/// </summary>
		public PositionAndTarget(PositionAndTarget src) {
			lookAt = src.lookAt;
			position = src.position;
			fov = src.fov;
			playerShot = src.playerShot;
		}
	};

	public PositionAndTarget establish;
	public PositionAndTarget ots;
	public PositionAndTarget revOts;
	public PositionAndTarget ots2;
	public PositionAndTarget revOts2;
	public PositionAndTarget medium;
	public PositionAndTarget revMedium;
	public PositionAndTarget close;
	public PositionAndTarget revClose;
	private PositionAndTarget[] positions;

	public DialogueCamera.CameraPositions testPosition = CameraPositions.none;

	private CameraPositions currentAngle;
	private CameraPositions nextShot;

	private float lastClickTime = -1;
	private float readingSpeed = 1.0f;

	private NPC lastNpc;

	private static bool mirror;
	
	/// <summary>
	/// Next shot while the same npc keeps talking, indexed by the current angle; ots (2) leads to
	/// revOts (3).
	/// </summary>
	private CameraPositions[] advanceSequence = new CameraPositions[] {
		CameraPositions.establish,
		CameraPositions.ots,
		CameraPositions.revOts,
		CameraPositions.ots2,
		CameraPositions.revOts2,
		CameraPositions.medium,
		CameraPositions.revMedium,
		CameraPositions.close,
		CameraPositions.revClose,
		CameraPositions.close
	};
	
	/// <summary>
	/// Shot for a new speaker, and also the shot whose playerShot flag the same-speaker logic
	/// tests; revOts (3) maps back to ots (2).
	/// </summary>
	private CameraPositions[] switchSequence = new CameraPositions[] {
		CameraPositions.establish,
		CameraPositions.ots,
		CameraPositions.ots,
		CameraPositions.ots2,
		CameraPositions.ots2,
		CameraPositions.medium,
		CameraPositions.medium,
		CameraPositions.close,
		CameraPositions.close,
		CameraPositions.close,
		CameraPositions.close
	};
	
	/// <summary>
	/// Fallback chain used when a shot is disabled for this npc. Entry 9 leads back to 3, and some
	/// starts never return, so FindValidShot gives up after one step per entry.
	/// </summary>
	private CameraPositions[] validateSequence = new CameraPositions[] {
		CameraPositions.establish,
		CameraPositions.ots,
		CameraPositions.ots2,
		CameraPositions.revOts2,
		CameraPositions.medium,
		CameraPositions.revMedium,
		CameraPositions.close,
		CameraPositions.revClose,
		CameraPositions.ots,
		CameraPositions.revOts
		};
	
	float speakLength;

	void Start() 
	{
		ConversationManager.get.ConversationEvent += new ConversationEventHandler(OnConversationEvent);	
		// Entries 0 and 1 are both establish, so a shot's enum value is its index here; ShowAngle
		// needs Start to have built this table.
		positions = new PositionAndTarget[] {
			establish,
			establish,
			ots,
			revOts,
			ots2,
			revOts2,
			medium,
			revMedium,
			close,
			revClose
			};
	}

	public void ShowAngle(ConversationAgent npc, Transform pc, CameraPositions position) {
		PositionAndTarget shot = new PositionAndTarget(positions[(int)position]);

		// A negative xScale mirrors the shot sideways: at -1 an x offset of 2 becomes -2, while
		// height and depth are unchanged.
		shot.position = Vector3.Scale(shot.position,new Vector3(npc.xScale,1,1));
		shot.lookAt = Vector3.Scale(shot.lookAt,new Vector3(npc.xScale,1,1));
		currentAngle = position;
		Vector3 spot = (npc.chest.position + pc.position) * 0.5f;
		Debug.DrawLine(pc.position,pc.position);
		Debug.DrawLine(pc.position,pc.position+Vector3.up,Color.blue);
		Debug.DrawLine(pc.position,pc.position+Vector3.up,Color.green);
		if (shot.playerShot)
			spot.y = pc.position.y;
		else
			spot.y = npc.chest.position.y;
		// The horizontal npc-to-player direction becomes the shot's forward axis. With the npc
		// chest at (0,1.5,0), the player at (2,1,0) and a non-player shot, spot is (1,1.5,0). q
		// turns +z onto +x, so an offset of (0,0,-3) puts the camera at (-2,1.5,0).
		Vector3 normal = pc.position - npc.chest.position;
		normal.y = 0;
		Quaternion q = Quaternion.LookRotation(normal, Vector3.up);
		transform.position = spot + (q) * shot.position;
		transform.LookAt(spot + (q) * shot.lookAt);
		camera.fieldOfView = shot.fov;
	}

	public void Update() {
		// A test shot picked in the editor panel is redrawn every frame, which needs a
		// conversation npc to be set.
		if (Application.isEditor && testPosition != CameraPositions.none) {
				ShowAngle(ConversationManager.get.npc, PersPlayer.get.chest, testPosition);
		}
	}

	public void OnDrawGizmos() {
		// Outside play mode, this pushes the values SaveInfo stored during play onto the scene's
		// ConversationAgents. Without it, edits made to scene objects in play mode would be lost
		// when play ends.
		if (!Application.isPlaying)
			SaveInfo.Apply();
	}
	/// <summary>
	/// Holds per-agent xScale and cameraAngleFlags keyed by hierarchy path, and a later save for
	/// the same path replaces the earlier one. Apply clears the table, so each saved set is applied
	/// once.
	/// </summary>
	struct SaveInfo {
		static System.Collections.Hashtable s_SavedInfo = new System.Collections.Hashtable();
		float xScale;
		int flags;
		string path;

		public static void Apply() {
			foreach(SaveInfo nfo in s_SavedInfo.Values)
			{
				Debug.Log("Applying to "+nfo.path);
				GameObject go = GameObject.Find(nfo.path);
				if (!go) {
					Debug.Log("Unable to find "+ nfo.path);
					continue;
				}
				ConversationAgent ca = (ConversationAgent)go.GetComponent(typeof(ConversationAgent));
				if (!ca) {
					Debug.Log(nfo.path+" Doesn't have a conversationAgent");
					continue;
				}
				ca.xScale = nfo.xScale;
				ca.cameraAngleFlags = nfo.flags;
			}
			s_SavedInfo.Clear();
		}
		public static void Save(ConversationAgent ca) {
			string path = "";
			Transform t = ca.transform;
			while (t != null) {
				path = t.name+"/"+path;
				t = t.parent;
			}
			// An agent at Root/Child leaves Root/Child/ after the loop, so the trailing slash is
			// cut and a leading one added, giving /Root/Child for GameObject.Find.
			path = "/"+path.Substring(0,path.Length-1);
			SaveInfo nfo = new SaveInfo();
			nfo.path = path;
			nfo.flags = ca.cameraAngleFlags;
			nfo.xScale = ca.xScale;
			s_SavedInfo[path] = nfo;
		}
	};

	static string[] cameraNames = new string[] {
		"establish",
		"OverShoulder",
		"Rev OverShoulder",
		"OverShoulderNear",
		"Rev OverShoulderNear",
		"Medium",
		"Rev Medium",
		"Close",
		"Rev Close"
		};

	static bool isAvailable = false;
	
	public void OnGUI() {
		// The panel draws only in the editor during play, while this component is enabled and a
		// conversation is running, so npc is set below.
		if (!Application.isEditor || !enabled || !Application.isPlaying || !ConversationManager.get || !ConversationManager.get.isRunning)
			return;
		ConversationAgent npc = ConversationManager.get.npc;
		bool saveIt = false;
		// Buttons are 1..9 and map to enum values via i+1; toggle i edits bit i+1, the bit
		// FindValidShot reads for that enum value.
		Rect buttonRect = new Rect(0,0,Screen.width-200,9*40+50);
		GUILayout.BeginArea(buttonRect,"Camera setups"); {
			for (int i = 0; i < 9; i++) {
                GUILayout.BeginHorizontal();                
				isAvailable = (npc.cameraAngleFlags & (1 << (i+1))) != 0;
				if (GUILayout.Toggle(isAvailable,GUIContent.none) != isAvailable) {
					// A click flips the box, and bit i+1 follows it.
					npc.cameraAngleFlags = (npc.cameraAngleFlags & ~(1 << (i+1))) | (!isAvailable ? (1 << (i+1)) : 0);
					saveIt = true;
				}
				if (GUILayout.Button(cameraNames[i],GUILayout.Width(150))) {
					// The chosen shot stays on screen until a playing or cutscene event clears
					// testPosition.
					testPosition = (CameraPositions)(i+1);
				}
                GUILayout.EndHorizontal();
            }
            GUILayout.BeginHorizontal();
			// mirror shows whether the npc's shots are mirrored; a click flips them.
			mirror = npc.xScale < 0;
			if (GUILayout.Toggle(mirror, "mirror") != mirror)  {
				npc.xScale *= -1;
				saveIt = true;
			}
			// Each slider keeps the sign of xScale, 0.5 to 2 or -0.5 to -2. Both branches set
			// saveIt, so the agent is saved on every GUI pass while the panel shows.
			if (npc.xScale > 0) {
				npc.xScale = GUILayout.HorizontalSlider(npc.xScale, 0.5f,2);
				saveIt = true;
			}
			else {
				npc.xScale = GUILayout.HorizontalSlider(npc.xScale, -0.5f,-2);
				saveIt = true;
			}
            GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
		if (saveIt)
			SaveInfo.Save(npc);
	}
	

	//a playerShot camera will at least show the player. Prefer not to show player for reaction edits.

	CameraPositions FindValidShot(CameraPositions pos) {
		CameraPositions startShot = pos;
		ConversationAgent npc = ConversationManager.get.npc;
		int steps = 0;
		// Walks the fallback chain until an allowed shot is found, it returns to the start or every
		// entry has been tried; then the start shot is kept.
		do {
			// Bit (int)pos gates each shot. Starting at close (8) with bit 8 clear, the walk moves
			// to validateSequence[8], ots (2), and returns it if bit 2 is set.
			if ((npc.cameraAngleFlags & (1 << (int)pos)) != 0)
				return pos;
			pos = validateSequence[(int)pos];
		} while (startShot != pos && ++steps < validateSequence.Length);
		return startShot;
	}

    void SwitchSameNpc() {
		// Both branches queue the vetted advanceSequence shot. If the current angle's switch
		// counterpart is a player shot, the cut comes at once through DoSwitchNpc and its
		// reading-time follow-up; otherwise the shot appears after 1.5 seconds. CancelInvoke first
		// drops any pending cut.
		if (positions[(int)switchSequence[(int)currentAngle]].playerShot) {
			nextShot = FindValidShot(advanceSequence[(int)currentAngle]);	
			CancelInvoke ();
			Invoke ("DoSwitchNpc", 0);
		}
		else {
			nextShot = FindValidShot(advanceSequence[(int)currentAngle]);	
			CancelInvoke ();
			Invoke ("DoSwitchPlayer", 1.5f);
		}
    }

	void SwitchNewNpc() {
		CancelInvoke ();
		// A new speaker cancels pending cuts and jumps straight to the vetted switchSequence shot
		// for the current angle.
		ShowAngle (ConversationManager.get.npc, PersPlayer.get.chest, FindValidShot(switchSequence[(int)currentAngle]));
	}

	void SwitchToPlayer(float inHowLong) {
		// Schedules the advanceSequence shot only when the current angle's switch counterpart is
		// not a player shot; this shot skips FindValidShot.
		if (!positions[(int)switchSequence[(int)currentAngle]].playerShot) {
			nextShot = advanceSequence[(int)currentAngle];
			CancelInvoke ();
			Invoke ("DoSwitchPlayer", inHowLong);
		}
	}

    void DoSwitchNpc() {
		ShowAngle (ConversationManager.get.npc, PersPlayer.get.chest, nextShot);
        // calculate reading time
        speakLength = Mathf.Clamp(speakLength / readingSpeed / 2f, kMinReadingTime, kMaxReadingTime);
        
        // The reading time above is half the speech length over readingSpeed, clamped to 3 to 10
        // seconds: 8 at speed 1 gives 4, and 30 gives 10. speakLength keeps this value for the
        // next advanceTalk.
        SwitchToPlayer(speakLength);
    }

	void DoSwitchPlayer() {
			ShowAngle (ConversationManager.get.npc, PersPlayer.get.chest, nextShot);
	}

	public void OnConversationEvent(object sender, ConversationEventArgs arg) {
		ConversationManager manager = sender as ConversationManager;

		// Events whose sender is not a ConversationManager, or that have no npc or a grinding npc,
		// change nothing.
		if(manager == null || manager.npc ==null || manager.npc.isGrinding)
			return;
	
		switch(arg.type)
		{

			case ConversationEventArgs.Type.talking:
				enabled = true;
				lastClickTime = -1;
				// A conversation start resets click timing, opens on the first allowed shot from
				// preEstablish, and removes layers 1 and 3 from what this camera renders.
				ShowAngle(manager.npc, PersPlayer.get.chest, FindValidShot(CameraPositions.preEstablish));
				camera.cullingMask &= ~(1 << 1 | 1 << 3);
				break;
			case ConversationEventArgs.Type.playing:
			case ConversationEventArgs.Type.cutscene:
				// Restores those layers, cancels pending cuts and the test shot, and disables the
				// component, which stops Update and OnGUI.
				camera.cullingMask |=  (1 << 1 | 1 << 3);
				CancelInvoke();
				testPosition = DialogueCamera.CameraPositions.none;
				enabled = false;
				break;
			case ConversationEventArgs.Type.advanceTalk:
				// readingSpeed is speakLength over the real gap between clicks: a 4 second
				// estimate read in 2 seconds gives 2. The first click after talking skips this
				// step because lastClickTime is -1.
				if (lastClickTime != -1)
					readingSpeed = speakLength / (Time.time - lastClickTime);
				lastClickTime = Time.time;
				speakLength = ConversationManager.get.npc.AnimationController.GetSpeakLength();
				// lastNpc picks between a same-speaker advance and a cut to the new speaker, and
				// it is updated only after the choice.
				if (manager.npc == lastNpc) {
					SwitchSameNpc();
				}
				else {
					SwitchNewNpc();
				}
				lastNpc = manager.npc;

                break;
			}
	}
}
