/*
 * Draws a full-screen map with Unity's immediate-mode GUI, so DrawMap must run inside a GUI pass
 * such as OnGUI. It paints the background and then the map texture, whose rectangle comes from
 * projecting the bottomLeft and topRight markers through GetMapPosition, so icons and labels land
 * on the same scale. DrawIcons then places the NPC, custom and player icons, and DrawLabels stacks
 * names upward until none overlap an earlier label. Every rectangle goes through Flipper.Rect just
 * before drawing. The close button clears the player's Disabled flag and sets the game mode back
 * to PLAYING.
 */
using UnityEngine;
using System.Collections;

public class MiniMap : MonoBehaviourExt {

	private static MiniMap instance;
	/// <summary>
	/// Uses the instance that Awake stored; if there is none yet, it searches the scene once and
	/// logs an error when no MiniMap exists.
	/// </summary>
	public static MiniMap get {
		get {
			if( instance == null ) {
				instance = (MiniMap) FindObjectOfType(typeof(MiniMap));
				if( instance == null ) 
					Debug.LogError( "Could not locate a MiniMap object. You have to have exactly "
					+ "one minimap in the scene.");
			}
			return instance;
		}
	}

	// The map to use
	public Texture2D map;
	public Texture2D background;
	public Texture2D playerIcon;
	public Texture2D customIcon;
	public Texture2D npcIcon;
	float offset = 7.0f;
	// The two corners of the map
	public Transform bottomLeft;
	public Transform topRight;
	public GUIStyle npcLabel;
	public GUIStyle playerLabel;
	public GUIStyle shadow;
	[System.Serializable]
	public class CustomMapEntry {
		/// <summary>
		/// Mission ids in which this entry's icon and label are left out.
		/// </summary>
		public string[] hideIn;
		/// <summary>
		/// Key looked up in Local.STR for the label text.
		/// </summary>
		public string textID = "TextID";
		public Vector3 worldPosition = Vector3.zero;
	}
	public CustomMapEntry[] customMapEntries;
	void Awake() {
		instance = this;
	}

	public void DrawMap() {
		Rect backgroundPosition = new Rect( 0, 0, Screen.width, Screen.height );
		GUI.DrawTexture(backgroundPosition, background, ScaleMode.ScaleAndCrop );

		Vector2 bottomLeftPosition = GetMapPosition( bottomLeft.position );
		Vector2 topRightPosition = GetMapPosition( topRight.position );
		Rect position = new Rect( bottomLeftPosition.x, 
								  bottomLeftPosition.y,
								  topRightPosition.x - bottomLeftPosition.x,
								  topRightPosition.y - bottomLeftPosition.y );
		GUI.Box(Flipper.Rect(position), "", shadow);
		GUI.DrawTexture(Flipper.Rect(position), map );

		DrawIcons();
		DrawLabels();

		// The button is 128 by 25 pixels, right-aligned with the map's xMax edge and placed 35
		// pixels from its yMin edge.
		Rect closeButtonPosition = new Rect(position.xMax - 128, position.yMin - 35, 128, 25 );
		if( GUI.Button(Flipper.Rect(closeButtonPosition), Local.GUI[ "CLOSE" ] ) ) {
			PersPlayer.get.Disabled = false;
			MissionManager.gameMode = GameMode.PLAYING;
		}
	}

	void DrawIcons() {
		if( Application.isPlaying ) {
			foreach( ConversationAgent agent in NPCManager.get.GetConversationAgents() ) {
				if( agent.dialogueActive && agent.isAvailableForConversation ) {
					Vector2 mapPosition = GetMapPosition( agent.transform.position );
					Rect iconPosition = new Rect( mapPosition.x,
												  mapPosition.y, 
												  npcIcon.width,
												  npcIcon.height );
					GUI.DrawTexture(Flipper.Rect(iconPosition), npcIcon );
				}
			}
		}
		foreach( CustomMapEntry entry in customMapEntries ) {
			bool hide = false;
			// An entry is hidden only when a MissionLoader exists and its current mission id
			// matches one of hideIn; without a loader every entry is shown.
			foreach( string mission in entry.hideIn ) {
				if( MissionLoader.get != null 
				 && MissionLoader.get.currentMissionInfo.id == mission ) {
					hide = true;
				}
			}
			if( hide ) {
				continue;
			}
			Vector2 mapPosition = GetMapPosition( entry.worldPosition );
			Rect iconPosition = new Rect( mapPosition.x,
										   mapPosition.y, 
										   customIcon.width,
										   customIcon.height );
			GUI.DrawTexture(Flipper.Rect(iconPosition), customIcon );
		}
		Vector2 playerMapPosition = GetMapPosition( PersPlayer.get.transform.position );
		Rect playerIconPosition = new Rect( playerMapPosition.x,
											playerMapPosition.y,
											playerIcon.width,
											playerIcon.height );
		GUI.DrawTexture(Flipper.Rect(playerIconPosition), playerIcon );
	}

	void DrawLabels() {
		// Holds the rectangles of labels already drawn in this pass. The player's label goes
		// first, so it keeps its spot and later labels move away from it.
		ArrayList usedSpace = new ArrayList();
		Vector3 playerPosition = PersPlayer.get.transform.position;
		DrawLabel( playerPosition, Local.STR[ "MAPPlayer" ], ref usedSpace, playerLabel );
		foreach( CustomMapEntry entry in customMapEntries ) {
			bool hide = false;
			foreach( string mission in entry.hideIn ) {
				if( MissionLoader.get != null 
				 && MissionLoader.get.currentMissionInfo.id == mission ) {
					hide = true;
				}
			}
			if( hide ) {
				continue;
			}
			DrawLabel( entry.worldPosition, Local.STR[ entry.textID ], ref usedSpace, npcLabel );
		}
		if(Application.isPlaying) {
			foreach( ConversationAgent agent in NPCManager.get.GetConversationAgents() ) {
				if( agent.dialogueActive && agent.isAvailableForConversation ) {
					DrawLabel( agent.transform.position, Local.STR[ agent.npcName ], ref usedSpace, npcLabel );
				}
			}
		}
	}

	void DrawLabel( Vector3 worldPosition, string name, ref ArrayList usedSpace, GUIStyle style ) {
		Vector2 topLeftCorner = GetMapPosition( worldPosition );
		Vector2 size = style.CalcSize( new GUIContent( name ) );
		Rect position = new Rect( topLeftCorner.x, topLeftCorner.y, size.x, size.y );

		// Each step moves the top edge up 3 pixels and restores the height, which shifts the whole
		// label up without changing its size, until it clears every earlier label.
		while( Overlap( position, usedSpace ) ) {
			position.yMin -= 3;
			position.height = size.y;
		}

		GUI.Label(Flipper.Rect(position), name, style );
		usedSpace.Add( position );
	}

	/// <summary>
	/// Maps world x and z linearly between the two corner markers onto a map 1024 pixels wide,
	/// centred on screen, with height kept in proportion to width. For example, with corners (0,0)
	/// and (200,100), a point at (50,25) on a 1280x720 screen gives x = 0.25*1024 + 128 = 384,
	/// height = 100*5.12 = 512, and y = 512*0.25 + 104 = 232. The corners must differ in both x and
	/// z.
	/// </summary>
	Vector2 GetMapPosition( Vector3 worldPosition ) {
		float xWorld = topRight.position.x - bottomLeft.position.x;
		float zWorld = topRight.position.z - bottomLeft.position.z;

		float xPosition = worldPosition.x - bottomLeft.position.x;
		float zPosition = worldPosition.z - bottomLeft.position.z;

		float xFraction = xPosition / xWorld;
		float zFraction = zPosition / zWorld;

		float screenX = xFraction * 1024 + (Screen.width - 1024 ) / 2;
		float scaleRatio = 1024 / xWorld;
		float height = zWorld * scaleRatio;
		float screenY = height * zFraction + ( Screen.height - height ) / 2;

		return new Vector2( screenX, screenY );
	}

	bool Overlap( Rect label1, ArrayList usedSpace) {
		foreach( Rect label2 in usedSpace ) {
			// A corner test in only one direction misses the case where label2 lies inside label1,
			// so it is run both ways.
			if( AUXOverlap( label1, label2 ) || AUXOverlap( label2, label1 ) ) {
				return true;
			}
		}
		return false;
	} // have to check the other way too

	/// <summary>
	/// Returns true when any of rect1's four corners lies within rect2, edges included.
	/// </summary>
	bool AUXOverlap( Rect rect1, Rect rect2 ) {
		if( rect1.xMin >= rect2.xMin && rect1.xMin <= rect2.xMax && rect1.yMin >= rect2.yMin
		 && rect1.yMin <= rect2.yMax) {
			return true;
		}
		if( rect1.xMax >= rect2.xMin && rect1.xMax <= rect2.xMax && rect1.yMin >= rect2.yMin
		 && rect1.yMin <= rect2.yMax) {
			return true;
		}
		if( rect1.xMin >= rect2.xMin && rect1.xMin <= rect2.xMax && rect1.yMax >= rect2.yMin
		 && rect1.yMax <= rect2.yMax) {
			return true;
		}
		if( rect1.xMax >= rect2.xMin && rect1.xMax <= rect2.xMax && rect1.yMax >= rect2.yMin
		 && rect1.yMax <= rect2.yMax) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces any existing custom entries with a one-slot array.
	/// </summary>
	[ContextMenu ("Init customMapEntries")]
	void InitCustomMapEntries () {
		this.customMapEntries = new CustomMapEntry[1];
	}


}
