using System;
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

/// <summary>
/// Persistent menu controller; survives level loads and is reachable through the static get.
/// </summary>
public class GameMenu : MonoBehaviourExt
{
	ArrayList missions;
	
	public TextAsset missionSource;
	
	public TextAsset missionListTemplate;
	public TextAsset missionInfoTemplate;

	public GameObject[] missionPrefabs;
	GUITexture missionList;
	GUITexture missionInfo;
	GUITexture missionDescription;
	GUIText clickToBegin;
	GameObject	missionPrefab = null;

	string	playMissionButtonText = "Undefined";

	public static GameMenu get = null;

	void Awake()
	{
		Time.timeScale = 1.0f;
		// Keeps this component across LoadLevel so the parsed missions and chosen prefab remain
		// available.
		DontDestroyOnLoad(this);
		get = this; 
		
		if (missionSource != null) {
			ParseStream(XMLHelper.GetStream(missionSource));
		} else
			Debug.LogError("You have to attach a text file to the missionSource parameter", this);

		// Deferred by a zero delay so the level change happens after Awake finishes.
		Invoke("LoadMenu", 0);
	}

	void OnLevelWasLoaded(int level)
	{
		// Level 0 just forwards to the menu level; level 1 is the menu itself.
		if (level == 0) {
			Invoke("LoadMenu", 0);
		}  else if (level == 1) {
			string	text = "";

			// Must run first: it finds the menu objects that the lines below position.
			HookupToMenu ();

			foreach (MissionInfo info in missions) {
				{ 
				// Mission name is its short description
				text += "<h2><a href='"+URLForMessage("OnSelectMission", info.id)+"'>"+info.title+"</a></h2> ";
				} 
			};
			
			if (this.missionListTemplate == null) {
				Debug.LogError("You need to attach the HTML template to the GameMenu list", this);
			}
			
			Hashtable values = new Hashtable();;
			values["text"] = text;
		
			missionInfo.transform.position = new Vector3 (100, 100);
		}
	}

	void HookupToMenu()
	{
		missionPrefab = null;

		missionInfo = (GUITexture)GameObject.Find("/MissionInfo").GetComponent(typeof(GUITexture));
		missionList = (GUITexture)GameObject.Find("/MissionList").GetComponent(typeof(GUITexture));
		missionDescription = (GUITexture)GameObject.Find("/MissionDescription").GetComponent(typeof(GUITexture));
		// Kept across the load into the mission level, where ClickToStart destroys it.
		DontDestroyOnLoad(missionDescription);
		clickToBegin = (GUIText)GameObject.Find("/ClickToBegin").GetComponent(typeof(GUIText));
		missionDescription.transform.position = new Vector3 (100, 100, 100);
		DontDestroyOnLoad(clickToBegin);
		// Hidden until ClickStart shows it after the mission is created.
		clickToBegin.gameObject.active = false;
	}

	void ParseStream(Stream s)
	{
		XmlTextReader reader = new XmlTextReader(s);
		reader.XmlResolver = null;
		reader.WhitespaceHandling = WhitespaceHandling.All;
		
		missions = new ArrayList();
		
		// Save whatever tags we extracted
		MissionInfo missionInfo = null;

		reader.Read();
		while(!reader.EOF) {
			XmlNodeType nodeType = reader.NodeType;
			switch(nodeType) {
			case XmlNodeType.Element:
				if (reader.Name == "mission") {
					missionInfo = new MissionInfo();
					// Added even when the id is missing, so it still appears in the list.
					missions.Add(missionInfo);
					if (reader.HasAttributes) {
						while (reader.MoveToNextAttribute()) {
							if (reader.Name == "id") {
								missionInfo.id = reader.Value;
								break;
							}
						}
					}
					if (string.IsNullOrEmpty(missionInfo.id)) {
						Debug.LogError(string.Format("Mission does not have an ID tag. {0}:({1},{2})",
						                             missionSource.name, 
						                             reader.LineNumber, reader.LinePosition),
						               missionSource);
					}
					reader.Read();
				}
				else if (reader.Name == "title") {
					// Consumes the element, leaving the reader on the node after it.
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("Title is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						missionInfo.title = innerHTML;
					}
				}
				else if (reader.Name == "playMissionButton") {
					// Global button text, not per mission; no Read follows, since the element is
					// already consumed.
					playMissionButtonText = XMLHelper.XmlNodeToInnerHTML(reader);
				}
				else if (reader.Name == "p") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("Title is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						// Each paragraph is wrapped back in <p> so the description keeps paragraph
						// breaks.
						missionInfo.description += "<p>"+innerHTML+"</p>";;
					}
				}
				else if (reader.Name == "missionlist") {
					// The root only needs stepping into; its children are handled by the loop.
					reader.Read ();
				} else {
					Debug.LogError(string.Format("Unexpected tag type {0}. {1}:({2},{3})",
                                                 reader.Name,
                                                 missionSource.name, 
                                                 reader.LineNumber, reader.LinePosition),
                                   		missionSource);
					reader.Read();
				}
				break;
			case XmlNodeType.Comment:
			case XmlNodeType.Whitespace:
			case XmlNodeType.EndElement:
			case XmlNodeType.XmlDeclaration:
				// Ignore comments, whitespace, closing tags and the declaration inside of <missionlist>
				reader.Read();
				break;
			case XmlNodeType.Text:
				// Bare text is only valid inside <p>
				Debug.LogError(string.Format("Bare text is only valid inside <p> tags. {0}:({1},{2})",
                                             missionSource.name, 
                                             reader.LineNumber, reader.LinePosition),
                               		missionSource);
				reader.Read ();
				break;
			default:
				Debug.LogError(string.Format("Unexpected tag type {0}. {1}:({2},{3})",
                                             reader.NodeType,
                                             missionSource.name, 
                                             reader.LineNumber, reader.LinePosition),
                               		missionSource);
				reader.Read ();
				break;
			}

		}
	}

	/// <summary>
	/// Throws a NullReferenceException if no mission has the given id.
	/// </summary>
	void OnSelectMission(String missionID)
    {
		MissionInfo m = null;
		foreach (MissionInfo info in missions)
		{
			if (info.id == missionID)
			{
				m = info;
				break;
			}
		}
		
		Hashtable values = new Hashtable();

		
		values["text"] = m.description;
		values["beginMissionURL"] = URLForMessage("OnStartMission", m.id);
		values["beginMission"] = playMissionButtonText;

		ShowMissionInfo();
	}
	
	void DisplayMenu()
	{
	}

	public void LoadMenu()
	{
		Application.LoadLevel(1);
	}

	void OnStartMission(string missionID)
	{
		missionPrefab = null;
		foreach (GameObject l in missionPrefabs) {
			if (l.name == missionID) {
				missionPrefab = l;
				break;
			}
		}
		// The prefab name must equal the mission id exactly for the mission to start.
		if (missionPrefab == null)
			Debug.LogError(String.Format("Unable to locate mission prefab '{0}'", missionID), this);
		else
			Invoke ("LoadMission", 0);
	}

	/// <summary>
	/// Ramps alpha from 0 to 0.5 over fadeOut seconds; at 0.2 s of 0.4 s the alpha is 0.25.
	/// </summary>
	IEnumerator FadeOut(float fadeOut)
	{
		float fadeStart = Time.time;
		GameObject fadeout = GameObject.Find("/FadeoutPlane");
		// Kept alive so the fade stays on screen across the level load.
		DontDestroyOnLoad(fadeout);
		fadeout.transform.position = new Vector3(0.5f, 0.5f,999);
		fadeout.active = true;
		GUITexture f = (GUITexture)fadeout.GetComponent(typeof(GUITexture));
		while ((Time.time - fadeStart) < fadeOut) {
			f.color = new Color (0,0,0, (Time.time-fadeStart)/fadeOut * 0.5f);
			yield return 0;
		}
	}

	void LoadMission()
	{
		missionDescription.animation.Play();
		StartCoroutine("FadeOut", 0.4f);
		// One second gives the 0.4 s fade and the description animation time before the scene
		// switch.
		Invoke ("LoadMission2", 1);
	}
	
	void LoadMission2()
	{
		missionDescription.animation.Stop();
		Application.LoadLevel(2);
		// Short delay so the new level's objects exist before the mission is created in it.
		Invoke ("ClickStart", 0.1f);
	}

	void ClickStart()
	{
		CreateMission();
		// Freezes the game until ClickToStart restores the time scale.
		Time.timeScale = 0.0f;
		clickToBegin.gameObject.active = true;
	}

	// Instantiates the selected mission prefab and initializes all score keepers.
	void CreateMission()
	{
		GameObject o = (GameObject) Instantiate(missionPrefab);

		// Score keepers are initialized only after the prefab instance exists, so its own keepers
		// are included.
		foreach (MissionScoreKeeper k in FindObjectsOfType(typeof(MissionScoreKeeper))) {
			k.Initialize();
		}
	}
	
	void ShowMissionInfo()
	{
		missionInfo.transform.position = new Vector3 (0,0);
	}

	class MissionInfo
	{
		public string	title;
		public string	id;
		public string	description;
	}
}
