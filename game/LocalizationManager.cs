/*
 * Swaps the game's text assets (missions, headlines, string table, help text, credits) and each
 * conversation script for the copies of a chosen language under Resources. An editor-only scan of
 * the English folder builds a table pairing each English asset with its path relative to that
 * folder, plus the list of language folder names. LoadLanguage puts a language name in front of
 * each default asset's path, loads that asset, and falls back to the default when it is absent.
 * LoadDialogScripts does the same for the scripts held by conversation agents in the scene, and
 * the language property runs both steps in that order.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class LocalizationManager : MonoBehaviour {
	public TextAsset defaultMissionList;
	public TextAsset defaultHeadlineList;
	public TextAsset defaultStringTable;
	public TextAsset defaultHelpText;
	public TextAsset defaultCredits;

	[HideInInspector]
	public TextAsset missionList;
	[HideInInspector]
	public TextAsset headlineList;
	[HideInInspector]
	public TextAsset stringTable;
	[HideInInspector]
	public TextAsset helpText;
	[HideInInspector]
	public TextAsset credits;

	/// <summary>
	/// Static, so it outlives any one manager instance; it is the language Awake loads.
	/// </summary>
	static string currentLanguage = "English";
	public static string language {
		get { return currentLanguage; }
		// Setting goes through the singleton, so an awakened instance must exist; the stored name
		// itself changes inside LoadLanguage, which may substitute English.
		set {
			get.LoadLanguage(value);
			get.LoadDialogScripts();
		}
	}

	/// <summary>
	/// Parallel arrays: scripts[i] is an English asset and scriptPaths[i] is its path with the
	/// English folder name removed. As public fields they are serialized with the component, so
	/// outside the editor, where Awake does not rebuild them, they keep the values last built
	/// there.
	/// </summary>
	[HideInInspector]
	public UnityEngine.Object[] scripts;
	[HideInInspector]
	public string[] scriptPaths;
	[HideInInspector]
	public string[] validLanguages;

	private static LocalizationManager instance;
	public static LocalizationManager get {
		get { return instance; }
	}
	
	void Awake() {
		// A second manager destroys its own object and leaves the first one in place.
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}

		if(Application.isEditor) BuildFileTable();
		instance = this;
		// Keeps this object across scene loads, which is why managers arriving with later scenes
		// are destroyed above.
		Application.DontDestroyOnLoad(this);
		LoadLanguage(currentLanguage);
	}
	
	/// <summary>
	/// An unknown name falls back to English before anything is loaded, and the chosen name is
	/// saved in PlayerPrefs. Each asset is looked up as the language plus its table path: a path of
	/// /Missions/list (with the platform's separator) and Danish give Danish/Missions/list. A
	/// missing copy leaves the default English asset in use and logs a warning.
	/// </summary>
	public void LoadLanguage(string language) {
		if(!LanguageIsValid(language)) {
			Debug.LogWarning("The language: " + language + " isn't valid - using \"English\"");
			language = "English";
		}
		PlayerPrefs.SetString("GCP:Language", language);
		currentLanguage = language;

		TextAsset translated = Resources.Load(language + FindPath(defaultMissionList), typeof(TextAsset)) as TextAsset;
		if(translated) {
			missionList = translated;
			MissionInfo.SetSourceScript(translated);
		} else {
			missionList = defaultMissionList;
			MissionInfo.SetSourceScript(defaultMissionList);
			Debug.LogWarning("Couldn't find missionList (" + language + FindPath(defaultMissionList) + "), using default");
		}
		
		translated = Resources.Load(language + FindPath(defaultHeadlineList), typeof(TextAsset)) as TextAsset;
		if(translated) {
			headlineList = translated;
			ArticleHeadline.SetSourceScript(translated);
		} else {
			headlineList = defaultHeadlineList;
			ArticleHeadline.SetSourceScript(defaultHeadlineList);
			Debug.LogWarning("Couldn't find headlineList (" + language + FindPath(defaultHeadlineList) + "), using default");
		}
		
		translated = Resources.Load(language + FindPath(defaultStringTable), typeof(TextAsset)) as TextAsset;
		if(translated) {
			stringTable = translated;
			Local.LoadLanguage( translated );
		} else {
			Local.LoadLanguage( defaultStringTable );
			Debug.LogWarning("Couldn't find stringTable (" +language+ FindPath(defaultStringTable) + "), using default");
		}
		
		translated = Resources.Load(language + FindPath(defaultHelpText), typeof(TextAsset)) as TextAsset;
		if(translated) {
			helpText = translated;
		} else {
			helpText = defaultHelpText;
			Debug.LogWarning("Couldn't find helpText (" + language + FindPath(defaultHelpText) + "), using default");
		}
		
		translated = Resources.Load(language + FindPath(defaultCredits), typeof(TextAsset)) as TextAsset;
		if(translated) {
			credits = translated;
		} else {
			credits = defaultCredits;
			Debug.LogWarning("Couldn't find credits (" + language + FindPath(defaultCredits) + "), using default");
		}
		
		// Runs last, after the headline list and string table have been replaced.
		WriteArticle.Init();
	}
	
	/// <summary>
	/// Each part's current script is the lookup key, so after an earlier switch it is a translated
	/// asset that FindPath matches by name. When no copy exists for the current language, the part
	/// keeps the script it already has, which may belong to the previous language.
	/// </summary>
	public void LoadDialogScripts() {
		foreach(ConversationAgent agent in FindObjectsOfType(typeof(ConversationAgent))) {
			for(int i = 0; i < agent.conversations.Count; i++) {
				ConversationPart part = agent.conversations[i] as ConversationPart;
				TextAsset script = Resources.Load(currentLanguage + FindPath(part.conversationScript), typeof(TextAsset)) as TextAsset;
				if(script != null) {
					part.conversationScript = script;
				} else {
					Debug.LogWarning(part.conversationScript.name + " in " + currentLanguage + " not found for " + agent.name + ", using default instead");
				}
			}
		}
	}
	
	[ContextMenu("BuildFileTable")]
	private void BuildFileTable() {
		ArrayList langTemp = new ArrayList();
		ArrayList objTemp = new ArrayList();
		ArrayList scriptPathTmp = new ArrayList();
		
		// Every subfolder of Resources counts as a language, and these folder names are what
		// LanguageIsValid accepts.
		foreach(string s in Directory.GetDirectories(Application.dataPath + "/Resources/")) {
			langTemp.Add(s.Replace(Application.dataPath + "/Resources/", ""));
		}
		FindScripts(Application.dataPath + "/Resources/English", ref objTemp, ref scriptPathTmp);
		
		validLanguages = langTemp.ToArray(typeof(string)) as string[];
		scripts = objTemp.ToArray(typeof(Object)) as Object[];
		scriptPaths = scriptPathTmp.ToArray(typeof(string)) as string[];
	}
	
	/// <summary>
	/// Walks dir recursively. Each file path is made relative to Resources, stripped of its
	/// extension and has English removed, so English/Missions/list.txt becomes /Missions/list.
	/// Files with no dot or with .zip in the path are skipped, and so is any path that shrinks to a
	/// lone separator.
	/// </summary>
	private void FindScripts(string dir, ref ArrayList scriptsArray, ref ArrayList scriptPathsArray) {
		foreach(string s in Directory.GetFiles(dir)) {
			string scriptPath = s.Replace(Application.dataPath + "/Resources/", "");
			if(scriptPath.IndexOf(".zip") == -1 && scriptPath.IndexOf(".") != -1) {
				scriptPath = scriptPath.Substring(0,scriptPath.LastIndexOf("."));
				// Loaded before English is cut out, because Resources.Load needs the full path
				// under Resources.
				TextAsset script = Resources.Load(scriptPath, typeof(TextAsset)) as TextAsset;
				scriptPath = scriptPath.Replace("English","");
				if(scriptPath != "" + Path.DirectorySeparatorChar) {
					if(script) {
						scriptsArray.Add(script);
						scriptPathsArray.Add(scriptPath);
					} else {
						Debug.LogWarning(s + " not found or isn't of type Script");
					}
				}
			}
		}
		
		foreach(string s in Directory.GetDirectories(dir)) {
			FindScripts(s, ref scriptsArray, ref scriptPathsArray);
		}
	}
	
	/// <summary>
	/// Matches by reference first. If neither pass finds the asset it returns an empty string, so
	/// the load that follows asks for the bare language name.
	/// </summary>
	private string FindPath(TextAsset script) {
		for(int i = 0; i < scripts.Length; i++) {
			if(scripts[i] == script) return scriptPaths[i];
		}
		// A translation loaded earlier is not in the table: it is found by its name.
		for(int i = 0; i < scripts.Length; i++) {
			if(scripts[i].name == script.name) return scriptPaths[i];
		}
		Debug.LogWarning(script.name + " not found.");
		return "";
	}
	
	/// <summary>
	/// Exact, case-sensitive match against the folder names from BuildFileTable. An empty list
	/// rejects every name, which sends LoadLanguage to English.
	/// </summary>
	private bool LanguageIsValid(string language) {
		foreach(string s in validLanguages) {
			if(s == language) return true;
		}
		return false;
	}

	public string GetCredits() {
		return credits.text;
	}
	
	[ContextMenu("Switch to English")]
	private void SwitchToEnglish() {
		get.LoadLanguage("English");
		get.LoadDialogScripts();
	}
	
	[ContextMenu("Switch to Danish")]
	private void SwitchToDanish() {
		get.LoadLanguage("Danish");
		get.LoadDialogScripts();
	}
}
