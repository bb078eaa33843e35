/*
 * Tracks the running mission: its id and index, the current game mode with the side effects of
 * switching to it, and named mission events sent to subscribers. An event can fire at once, after
 * a delay in seconds driven by Invoke, or wait in a queue until the next conversation event that
 * is not a cutscene. Every fired name is recorded so EventFired can be asked later.
 */
using UnityEngine;
using System.Collections;


public class MissionManager : MonoBehaviour
{
	static private MissionManager instance;
	protected Queue		delayedEvents;
	protected Hashtable	firedEvents;
	protected ArrayList	timedEvents;
	private static GameMode m_GameMode;
	private static string missionName = "";

	public static MissionManager get
	{
		get { return instance; }
	}
	
	public static string missionId
	{
		get
		{
			// A mission loader's current mission comes first. Otherwise the first object tagged
			// MissionPrefab gives the name, which is cached in the static field until Awake clears
			// it. With no such object an empty string is returned, and the search repeats on the
			// next call.
			if(MissionLoader.get != null) return MissionLoader.get.currentMissionInfo.id;
			
			if(missionName == "") {
				GameObject[] missionPrefabs = GameObject.FindGameObjectsWithTag("MissionPrefab");
				if(missionPrefabs.Length > 0) {
					GameObject missionPrefab = GameObject.FindGameObjectsWithTag("MissionPrefab")[0];
					if(missionPrefab) return missionName = missionPrefab.name;
				}
				Debug.Log("Unable to get mission ID - is there a mission prefab in the scene AND does it have the MissionPrefab tag set?");
			}
			return missionName;
		}
	}
	
	/// <summary>
	/// Position of the mission id's prefab in the loader's list, so the third prefab gives 2. It is
	/// 0 both with no loader and with no match.
	/// </summary>
	public static int missionIdx {
		get {
			string missionID = missionId;
			int i = 0;
			
			if(MissionLoader.get != null) {
				foreach(GameObject g in MissionLoader.get.missionPrefabs) {
					if(g.name == missionID) return i;
					i++;
				}
			}
			return 0; //should never happen.
		}
	}

	public static GameMode gameMode {
		get { return m_GameMode; }
		set {
			m_GameMode = value;
			// CUTSCENE and BACKGROUND leave Time.timeScale as it is; every other listed mode sets
			// it to 1.
			switch(value) {
			case GameMode.TALKING:
				Time.timeScale = 1;
				ConversationManager.get._SendEvent(ConversationEventArgs.Type.talking);
				break;
			case GameMode.PLAYING:
				Time.timeScale = 1;
				PersCamera.get.CutTo(PersPlayer.get.transform.position);
				ConversationManager.get._SendEvent(ConversationEventArgs.Type.playing);
				IngameGUI.get.mouseButtonDown = false;
				break;
			case GameMode.CUTSCENE:
				ConversationManager.get._SendEvent(ConversationEventArgs.Type.cutscene);
				break;
			case GameMode.NOTEBOOK:
				Time.timeScale = 1;
				break;
			case GameMode.ARTICLE:
				Time.timeScale = 1;
				break;
			case GameMode.MINIMAP:
				Time.timeScale = 1;
				PersCamera.get.angle = 0;
				break;
			case GameMode.BACKGROUND:
				break;
			case GameMode.EXTRO:
				Time.timeScale = 1;
				IngameGUI.get.StartCoroutine("DoExtro");
				break;
			case GameMode.GAMEOVER:
				Time.timeScale = 1;
				break;
			}
			
		}
	}


	public void	Awake()
	{
		// Cleared because the static cache outlives the previous scene's manager.
		missionName = "";
		instance = this;
		delayedEvents = new Queue();
		firedEvents = new Hashtable();
		timedEvents = new ArrayList();
		
		if(MissionLoader.get != null) MissionLoader.get.InstantiateMission();
	}

	void Start() {
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		gameMode = GameMode.PLAYING;

		ConversationManager.get.ConversationEvent += OnConversationEvent;
	}


	/// <summary>
	/// Stores an absolute due time, so a delay of 5 at Time.time 10 gives 15. Every pending Invoke
	/// on this component is cancelled and rescheduled from the full list, and a delay of 0 or less
	/// fires at once.
	/// </summary>
	public void FireTimedMissionEvent(string name, float time)
	{
		timedEvents.Add(new TimedEvent(Time.time + time, name));
		CancelInvoke();
		DoFireTimedEvents();
	}


	private struct TimedEvent
	{
		public float	time;
		public string	name;

		public TimedEvent(float t, string n)
		{
			time = t;
			name = n;
		}
	};


	private void DoFireTimedEvents()
	{
		// Fires every due event and keeps the rest, then waits for the earliest one left: with due
		// times 12 and 20 at Time.time 12, the first fires and the wait is 8 seconds.
		float	minTime = 100000;
		ArrayList newTimedEvents = new ArrayList();

		foreach(var ev in timedEvents) {
			var timedEvent = (TimedEvent) ev;
			if(timedEvent.time <= Time.time) {
				FireMissionEvent(timedEvent.name);
			} else {
				minTime = Mathf.Min(minTime, timedEvent.time);
				newTimedEvents.Add(ev);
			}
		}

		timedEvents = newTimedEvents;
		if(timedEvents.Count > 0)
			Invoke("DoFireTimedEvents", minTime - Time.time);

	}

	
	public void FireMissionEvent(string name) {
		// Subscribers are called only when there are some, but the name is recorded either way,
		// and firing it again overwrites the stored time. One event name also makes matching scene
		// agents available for conversation.
		if(MissionEvent != null)
		{
			MissionEvent(this, name);
			if(name == "s_I_Leah") {
				foreach(ConversationAgent c in FindObjectsOfType(typeof(ConversationAgent))) {
					if(c.name == "Muhammed") c.isAvailableForConversation = true;
				}
			}
		}
		firedEvents[name] = Time.time;
	}
	
	
	public void FireMissionEventDelayed(string name) {
		delayedEvents.Enqueue(name);
	}
	
	
	public bool EventFired(string name) {
		return firedEvents.Contains(name);
	}	


	public void OnConversationEvent(object sender, ConversationEventArgs arg) {
		ConversationManager cm = sender as ConversationManager;
		if(cm == null)
			return;

		// Queued names are fired in the order they were queued.
		if(arg.type != ConversationEventArgs.Type.cutscene) {
			while(delayedEvents.Count > 0)
				FireMissionEvent( (string) delayedEvents.Dequeue() );
		}
	}



	public event MissionEventHandler MissionEvent;
}
