/*
 * A persistent singleton carries menu choices into the mission scene and back: the current
 * profile, save name, mission info and the prefab to spawn. LoadMissionQuick picks the prefab and
 * loads the mission level, InstantiateMission spawns it there, and LoadMenu records which menu
 * screen to open on return.
 */
using UnityEngine;
using System;

public class MissionLoader : MonoBehaviour
{
	static MissionLoader instance;
	public static MissionLoader get {
		get {
			return instance;
		}
	}

	[NonSerialized]
	public MissionInfo currentMissionInfo;
	[NonSerialized]
	public MenuPlace menuStartPlace;
	public GameObject[] missionPrefabs;
	[NonSerialized]
	public GameObject missionPrefab;
	[NonSerialized]	
	public GameProfile currentProfile;
	[NonSerialized]
	public bool singleMission = false;
	[NonSerialized]
	public string currentSave="";

	void Awake()
	{
		// The first instance is kept and survives scene loads; later copies destroy their own
		// GameObject.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(instance);
		
		menuStartPlace = MenuPlace.mainMenu;
	}

	void Start()
	{
	}
	
	public void LoadMissionQuick(int idx)
	{
		currentMissionInfo = (MissionInfo)MissionInfo.missions[idx];
		LoadMissionQuick(currentMissionInfo.id);
	}
	private void LoadMissionQuick(string missionId)
	{
		missionPrefab = null;
		// Prefabs are matched by GameObject name against the mission id; without a match, nothing
		// loads.
		foreach (var go in missionPrefabs) {
			if (go.name == missionId) {
				missionPrefab = go;
				break;
			}
		}
		if (missionPrefab == null) {
			Debug.LogError(string.Format("Unable to locate mission prefab '{0}'", missionId), this);
			return;
		}
	
		Time.timeScale = 1;
		Application.LoadLevel((int)GameLevel.kMissionLevel);
		
	}
	public void InstantiateMission() {
		if (missionPrefab != null)
			GameObject.Instantiate(missionPrefab);
		else
			Debug.Log("NULL MISSION PREFAB");
	}
	
	public void LoadMenu(MenuPlace place) {
		menuStartPlace = place;
		Application.LoadLevel((int)GameLevel.kMenuLevel);
	}
	
	public bool IsLastMission() {
		int i = Array.IndexOf(missionPrefabs, missionPrefab);
		return i == missionPrefabs.Length - 1;
	}
}
