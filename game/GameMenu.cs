/*
 * Drives the mission menu and the start of a mission from one object that is kept across level
 * loads. Awake parses the mission XML into nested MissionInfo records and queues LoadMenu. When
 * the menu level arrives, HookupToMenu finds the named root objects, and one link per mission is
 * built with URLForMessage for OnSelectMission. Starting a mission finds the prefab named like its
 * id, then chains timed Invoke calls: LoadMission plays the description animation and the fade,
 * LoadMissionLevel loads the mission level, and ClickStart instantiates the prefab, initializes
 * the score keepers, pauses time and shows the click-to-begin text.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

public class GameMenu : MonoBehaviourExt
{
	/// <summary>
	/// Filled by ParseStream in XML order; read by the menu link builder and by OnSelectMission.
	/// </summary>
	ArrayList missions;
	
	public TextAsset missionSource;
	
	public TextAsset missionListTemplate;
	public TextAsset missionInfoTemplate;

	/// <summary>
	/// OnStartMission matches these by GameObject name against a mission id, so each prefab must be
	/// named exactly like its mission's id attribute.
	/// </summary>
	public GameObject[] missionPrefabs;
	GUITexture missionList;
	GUITexture missionInfo;
	GUITexture missionDescription;
	GUIText clickToBegin;
	/// <summary>
	/// Set by OnStartMission and consumed by CreateMission; HookupToMenu clears it every time the
	/// menu level loads.
	/// </summary>
	GameObject	missionPrefab = null;

	/// <summary>
	/// Each &lt;playMissionButton&gt; element overwrites this, wherever it appears, so the last one
	/// in the file applies to every mission.
	/// </summary>
	string	playMissionButtonText = "Undefined";

	public static GameMenu get = null;

	void Awake()
	{
		// Undoes the pause that ClickStart sets with a timeScale of 0.
		Time.timeScale = 1.0f;
		// Keeping this object alive lets the parsed missions and the Invoke chain started here
		// survive Application.LoadLevel.
		DontDestroyOnLoad(this);
		get = this; 
		
		if (missionSource != null) {
			ParseStream(XMLHelper.GetStream(missionSource));
		} else
			Debug.LogError("You have to attach a text file to the missionSource parameter", this);

		Invoke("LoadMenu", 0);
	}

	void OnLevelWasLoaded(int level)
	{
		// The initial level just forwards to the menu level; the menu level is the menu itself.
		if (level == (int)GameLevel.kInitialLevel) {
			// The initial level only forwards: loading it queues the menu level again.
			Invoke("LoadMenu", 0);
		}  else if (level == (int)GameLevel.kMenuLevel) {
			string	missionListHtml = "";

			HookupToMenu ();

			// Each mission adds one <h2> anchor whose text is its title and whose URL carries its
			// id for OnSelectMission.
			foreach (MissionInfo info in missions) {
				// Mission name is its short description
				missionListHtml += "<h2><a href='"+URLForMessage("OnSelectMission", info.id)+"'>"+info.title+"</a></h2> ";
			}
			
			if (this.missionListTemplate == null) {
				Debug.LogError("You need to attach the HTML template to the GameMenu list", this);
			}
			
			Hashtable values = new Hashtable();
			values["text"] = missionListHtml;
		
			// GUITexture positions are in viewport space, where 0 to 1 spans the screen, so
			// (100,100) parks the info panel off screen until ShowMissionInfo moves it to the
			// origin.
			missionInfo.transform.position = new Vector3 (100, 100);
		}
	}

	void HookupToMenu()
	{
		missionPrefab = null;

		// GameObject.Find with a leading slash matches root objects only; if an object is missing,
		// the GetComponent call throws.
		missionInfo = (GUITexture)GameObject.Find("/MissionInfo").GetComponent(typeof(GUITexture));
		missionList = (GUITexture)GameObject.Find("/MissionList").GetComponent(typeof(GUITexture));
		missionDescription = (GUITexture)GameObject.Find("/MissionDescription").GetComponent(typeof(GUITexture));
		DontDestroyOnLoad(missionDescription);
		clickToBegin = (GUIText)GameObject.Find("/ClickToBegin").GetComponent(typeof(GUIText));
		missionDescription.transform.position = new Vector3 (100, 100, 100);
		// The description and click-to-begin objects outlive the menu level, so LoadMission can
		// animate one and ClickStart can reactivate the other in the mission level.
		DontDestroyOnLoad(clickToBegin);
		clickToBegin.gameObject.active = false;
	}

	void ParseStream(Stream s)
	{
		XmlTextReader reader = new XmlTextReader(s);
		reader.XmlResolver = null;
		reader.WhitespaceHandling = WhitespaceHandling.All;
		
		missions = new ArrayList();
		
		// Save whatever tags we extracted
		MissionInfo currentMission = null;

		reader.Read();
		while(!reader.EOF) {
			switch(reader.NodeType) {
			case XmlNodeType.Element:
				if (reader.Name == "mission") {
					currentMission = new MissionInfo();
					missions.Add(currentMission);
					if (reader.HasAttributes) {
						while (reader.MoveToNextAttribute()) {
							if (reader.Name == "id") {
								currentMission.id = reader.Value;
								break;
							}
						}
					}
					if (string.IsNullOrEmpty(currentMission.id)) {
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
					if (currentMission == null) {
						Debug.LogError(string.Format("Title is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						currentMission.title = innerHTML;
					}
				}
				else if (reader.Name == "playMissionButton") {
					playMissionButtonText = XMLHelper.XmlNodeToInnerHTML(reader);
				}
				else if (reader.Name == "p") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (currentMission == null) {
						Debug.LogError(string.Format("Title is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						// description starts out null, and C# string concatenation treats null as
						// empty, so paragraphs A and B build <p>A</p><p>B</p>.
						currentMission.description += "<p>"+innerHTML+"</p>";
					}
				}
				else if (reader.Name == "missionlist") {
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
	/// Searches the list in order by id; when ids are duplicated, the first record in file order
	/// wins.
	/// </summary>
	void OnSelectMission(String missionID)
    {
		MissionInfo selectedMission = null;
		foreach (MissionInfo info in missions)
		{
			if (info.id == missionID)
			{
				selectedMission = info;
				break;
			}
		}
		
		Hashtable values = new Hashtable();

		
		values["text"] = selectedMission.description;
		// The begin link is built with URLForMessage for OnStartMission with the same id.
		values["beginMissionURL"] = URLForMessage("OnStartMission", selectedMission.id);
		values["beginMission"] = playMissionButtonText;

		ShowMissionInfo();
	}
	
	void DisplayMenu()
	{
	}

	public void LoadMenu()
	{
		Application.LoadLevel((int)GameLevel.kMenuLevel);
	}

	void OnStartMission(string missionID)
	{
		missionPrefab = null;
		// The first prefab whose name equals the id wins, and LoadMission is only queued when one
		// is found.
		foreach (GameObject prefab in missionPrefabs) {
			if (prefab.name == missionID) {
				missionPrefab = prefab;
				break;
			}
		}
		if (missionPrefab == null)
			Debug.LogError(String.Format("Unable to locate mission prefab '{0}'", missionID), this);
		else
			Invoke ("LoadMission", 0);
	}

	/// <summary>
	/// Ramps alpha from 0 to 0.5 over duration seconds; at 0.2 s of 0.4 s the alpha is 0.25.
	/// </summary>
	IEnumerator FadeOut(float duration)
	{
		float fadeStart = Time.time;
		GameObject fadePlane = GameObject.Find("/FadeoutPlane");
		DontDestroyOnLoad(fadePlane);
		fadePlane.transform.position = new Vector3(0.5f, 0.5f,999);
		fadePlane.active = true;
		GUITexture fadeTexture = (GUITexture)fadePlane.GetComponent(typeof(GUITexture));
		// Alpha is elapsed/duration*0.5, so it stays below 0.5, and the loop exits on the first
		// frame at or past duration without a final write.
		while ((Time.time - fadeStart) < duration) {
			fadeTexture.color = new Color (0,0,0, (Time.time-fadeStart)/duration * 0.5f);
			// Yielding waits one frame before the next alpha update.
			yield return 0;
		}
	}

	/// <summary>
	/// After a start click: at 0 s the description animation and a 0.4 s fade begin, at 1 s the
	/// mission level loads, and about 0.1 s later ClickStart builds the mission.
	/// </summary>
	void LoadMission()
	{
		missionDescription.animation.Play();
		StartCoroutine("FadeOut", 0.4f);
		Invoke ("LoadMissionLevel", 1);
	}
	
	void LoadMissionLevel()
	{
		missionDescription.animation.Stop();
		Application.LoadLevel((int)GameLevel.kMissionLevel);
		// Application.LoadLevel takes effect at the end of the frame, so the delay lets the
		// mission level replace the menu before the prefab is instantiated into it.
		Invoke ("ClickStart", 0.1f);
	}

	void ClickStart()
	{
		CreateMission();
		// Scaled time stays frozen until the mouse handler in ClickToStart sets it back to 1.
		Time.timeScale = 0.0f;
		clickToBegin.gameObject.active = true;
	}

	// Instantiates the selected mission prefab and initializes all score keepers.
	void CreateMission()
	{
		Instantiate(missionPrefab);

		// Runs after Instantiate, so score keepers inside the new mission prefab are found and
		// initialized as well.
		foreach (MissionScoreKeeper k in FindObjectsOfType(typeof(MissionScoreKeeper))) {
			k.Initialize();
		}
	}
	
	void ShowMissionInfo()
	{
		missionInfo.transform.position = new Vector3 (0,0);
	}

	/// <summary>
	/// Inside GameMenu this nested class hides the top-level MissionInfo type of the same name.
	/// </summary>
	class MissionInfo
	{
		public string	title;
		public string	id;
		public string	description;
	}
}
