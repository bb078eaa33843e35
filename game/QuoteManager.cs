/*
 * Collects the quotes the player gathers during a mission, lets the player place them in article
 * positions, and turns that choice into changes to the shared conversation variables. Quotes enter
 * through AddQuote and leave through RemoveQuote or the notebook's delete button, and each change
 * refreshes a news-value total that dialogue can read. SelectQuote puts a quote in an article
 * position, and UpdateArticle copies the selection into the Article record. SubmitArticle then
 * reads the player's level and alignments from ConversationManager's global variables, scores the
 * selected quotes against the chosen paper, and writes the results back. It also sets quote flags,
 * turns trust values into attitudes, saves progress and shows a debrief. Other code reaches the
 * instance that Awake registers through the static get accessor.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Manager for news articles. requires ConversationManager to be placed in the scene
/// </summary>
public class QuoteManager : MonoBehaviourExt {
	
	/// <summary>
	/// Optional; when left null, DoNotebook keeps whatever GUI skin is already active.
	/// </summary>
	public GUISkin skin = null;
	/// <summary>
	/// Notebook styles: background frames the whole area, quoteHeading styles the numbered header
	/// of each entry, and quoteText styles the quote body and the empty-notebook help text.
	/// </summary>
	public GUIStyle background;
	public GUIStyle quoteHeading;
	public GUIStyle quoteText;
	
	/// <summary>
	/// Set by Awake and read by get; it stays null until an instance has woken.
	/// </summary>
	private static QuoteManager instance = null;
	/// <summary>
	/// Play-mode store behind the quotes property; Awake replaces it with an empty list.
	/// </summary>
	private ArrayList m_Quotes = new ArrayList();
	private int xSpace = 20;
	
	/// <summary>
	/// Holds the current article selection, rebuilt by UpdateArticle and saved with the mission in
	/// SubmitArticle.
	/// </summary>
	public Article article = new Article();

	/// <summary>
	/// In play mode this returns the live list. Outside play mode each read builds a fresh list of
	/// fifteen sample quotes, so the layouts have content in the editor. Anything done to that
	/// list, such as adds or selections, is lost on the next read.
	/// </summary>
	public ArrayList quotes {
		get {
			if (Application.isPlaying) {
				return m_Quotes;
			} else {
					ArrayList fake = new ArrayList();
					fake.Add(new Quote("Quote text... and some more and more and more etc etc.", 0, 1, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
												2, 1, 3, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
												1, 2, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
												3, 1, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
												"Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
												2, 3, 2, "Author here"));
					// 2nd set
					fake.Add(new Quote("Quote text... and some more and more and more etc etc.", 0, 1, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              2, 1, 3, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              1, 2, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              3, 1, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              2, 3, 2, "Author here"));
					// 3nd set
					fake.Add(new Quote("Quote text... and some more and more and more etc etc.", 0, 1, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak. Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              2, 1, 3, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              1, 2, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              3, 1, 2, "Author here"));
					fake.Add(new Quote("Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak." +
					                              "Blah blah blah blah... Yet he drones on forever and ever... He never stops - not even to take a leak.",
					                              2, 3, 2, "Author here"));
					
				return fake;
			}
		}
		
		// Replaces the live list without refreshing the news-value variable or the article.
		set {
			m_Quotes = value;
		}
	}
	
	/// <summary>
	/// Counts quotes that hold an article position; a selectedPos of -1 marks an unselected quote.
	/// </summary>
	int nrOfSelected {
		get {
			int noOfSelected = 0;
			foreach(Quote q in quotes) {
				if(q.selectedPos != -1) {
					++noOfSelected;
				}
			}
			return noOfSelected;
		}
	}
	

	/// <summary>
	/// Static, so the notebook's scroll offset persists between GUI frames and is shared by all
	/// instances.
	/// </summary>
	static private Vector2 s_NotebookScrollPos = Vector2.zero;
	
	/// <summary>
	/// If no instance has registered yet, this logs an error and falls back to a scene search for
	/// an object named QuoteManager. The found component is not stored, so each such call repeats
	/// the search and the log. If no object has that name, GameObject.Find returns null and
	/// GetComponent throws NullReferenceException.
	/// </summary>
	public static QuoteManager get {
		get {
			if(instance == null) {
				Debug.LogError("Could not locate a QuoteManager object. You have to have exactly one QuoteManager in the scene.");
				return (QuoteManager)GameObject.Find ("QuoteManager").GetComponent(typeof(QuoteManager));
			}
			return instance;
		}
	}
	
    /// <summary>
    /// Registers this instance for get and starts with an empty quote list, discarding any list set
    /// earlier.
    /// </summary>
    void Awake() {
        instance = this;
		quotes = new ArrayList();
    }
	
	/// <summary>
	/// Adds a quote to the quote collection.
	/// The quote will only be added if the quote collection contains less
	/// than 15 quotes. 
	/// </summary>
	/// <param name="q">A valid quote instance that contains a quote and alignment values.</param>
	/// <returns>True if the quote was successfully added, false if there werent enough space in the collection</returns>
	public bool AddQuote(Quote q) {
		// Fifteen is the notebook's capacity, the same total DoNotebook prints in each heading; a
		// successful add refreshes the news-value variable.
		if(quotes.Count < 15) {
			quotes.Add(q);	
			UpdateQuoteVariables();
			return true;
		}
		return false;
	}
	
	public void RemoveQuote(Quote q) {
		// ArrayList.Remove drops the first element equal to q. Quote does not override Equals, so
		// only the same instance matches, and a quote that is not in the list is ignored.
		quotes.Remove (q);
		UpdateQuoteVariables();
	}
	
	/// <summary>
	/// Matches on quote text alone, so a different Quote object with the same wording counts as
	/// present even if its values differ.
	/// </summary>
	public bool HasQuote(Quote quote) {
		foreach(Quote q in quotes) {
			if(q.quote == quote.quote) {
				return true;
			}
		}
		return false;
	}
	
	public int currentQuoteNumber {
		get {
			return quotes.Count;
		}
	}
	
	/// <summary>
	/// Updates the quote variables. (only the three most newsworthy quotes)
	/// </summary>
	public void UpdateQuoteVariables() {
		// Keeps the three largest news values in descending order by insertion: a value larger
		// than slot i takes that slot after the lower slots shift down one. Slots start at zero,
		// so zero and negative values never enter. Every quote counts, selected or not. Example:
		// values 2, 3, 1, 3 give [2,0,0], [3,2,0], [3,2,1], then [3,3,2].
		int[] newsValues = new int[3];
		foreach(Quote q in quotes) {
			for(int i = 0; i < 3; i++) {
				if(q.newsValue > newsValues[i]) {
					for(int j = 2; j > i; j--) {
						newsValues[j] = newsValues[j-1];
					}	
					newsValues[i] = q.newsValue;	
					break;
				}
			}
		}
		// Sum of the top three, e.g. 8 for the example above.
		float total = 0;
		foreach(int n in newsValues) {
			total += n;
		}
		// Stored as a float in both the global variables and the parser's variables.
		ConversationManager.get.globalVariables["g_quote_max_newsvalue"] = total;
		ConversationManager.get.parser.variables["g_quote_max_newsvalue"] = total;
	}
	
	/// <summary>
	/// Formats the quote.
	/// </summary>
	/// <returns>The quote.</returns>
	/// <param name="quote">Quote.</param>
	public string FormatQuote(string quote) {
		// Greedy word wrap at 80 characters. Each word costs its length plus one for the space
		// before it. A word that would pass the limit starts a new line and resets the count to
		// its own length. Example: words of 39 characters count 40, then 80, which still fits,
		// then break with the count back at 39.
		string[] words = quote.Split(' ');
		string wrapped = "";
		int length = 0;
		const int MAX_LENGTH = 80;
		foreach(string s in words) {
			if(length + s.Length + 1 <= MAX_LENGTH) {
				wrapped += " " + s;
				length += s.Length + 1;
			} else {
				wrapped += "\n" + s;
				length = s.Length;
			}
		}
		// Drops the leading space or newline added before the first word; an empty input becomes
		// an empty string. The first line's count includes that dropped space, so it holds at most
		// 79 visible characters.
		return wrapped.Remove(0,1);
	}
	
	/// <summary>
	/// Does the notebook.
	/// </summary>
	public void DoNotebook() {
		// Uses GUILayout, so it has to be called during an OnGUI pass, and every Begin call below
		// must stay paired with its End call.
		if(skin != null) {
			GUI.skin = skin;	
		}
		
		// A fixed 710 by 574 box centred with integer division; a 1280 by 720 screen gives x 285
		// and y 73.
		Rect rect = new Rect((Screen.width-710)/2,(Screen.height-574)/2,710,574);
		GUILayout.BeginArea(rect,Local.GUI["Quotes"],background);
		if(quotes.Count != 0) {
			s_NotebookScrollPos = GUILayout.BeginScrollView(s_NotebookScrollPos,GUILayout.Height(400));
			int i = 1;
			// Deletion waits until the loop ends, because removing from the ArrayList while
			// foreach walks it would throw InvalidOperationException.
			Quote deleteQ = null;
			foreach(Quote q in quotes) {
				GUILayout.BeginHorizontal();
				// The heading shows the entry's 1-based number and the fixed capacity of 15.
				GUILayout.Label(string.Format(Local.STR["QuoteFormatter"],i,15),quoteHeading);
				GUILayout.FlexibleSpace();
				if(GUILayout.Button(Local.GUI["DeleteQuote"],GUILayout.MinHeight(30))) {
					deleteQ = q;	
				}
				GUILayout.Space(20);
				GUILayout.EndHorizontal();
				GUILayout.Label(q.quote,quoteText);
				i++;
			}
			if(deleteQ != null ) {
				// RemoveQuote also refreshes the news-value variable.
				RemoveQuote(deleteQ);
			}
			GUILayout.EndScrollView();
		} else {
			GUILayout.Label(Local.GUI["NotebookHelpText"],quoteText,GUILayout.Height(400));
		}
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();	
		GUILayout.FlexibleSpace();
		if(GUILayout.Button(Local.GUI["CLOSE"])) {
			PersPlayer.get.Disabled = false;
			MissionManager.gameMode = GameMode.PLAYING;
		}
		GUILayout.EndHorizontal();
        GUILayout.EndArea();
	}
	
	public void DrawArticle() {
		// Refreshes the article from the current selection before WriteArticle draws it.
		UpdateArticle();
		((WriteArticle)GetComponent(typeof(WriteArticle))).DoArticle();
		// The close button here is offered only in the editor.
		if(Application.isEditor) {
			Rect rect = new Rect(Screen.width-105,10,90,20);
			if(GUI.Button(Flipper.Rect(rect),Local.GUI["CLOSE"])) {
				PersPlayer.get.Disabled = false;
				MissionManager.gameMode = GameMode.PLAYING;
			}
		}
	}
	
	/// <summary>
	/// News value (0 to 9) becomes a fraction of one level, weighted by how well the quotes'
	/// alignment suits the paper, so one article adds at most 1.25; level is clamped to 0 to 6.
	/// Each alignment gains its bonus (0 to 6) divided by 6 and is clamped to 0 to 10. Example:
	/// Palestinian paper, Palestinian bonus 4, Israeli bonus 1, news value 6 give modifier 1.25,
	/// level +0.83, Israeli +0.17, Palestinian +0.67.
	/// </summary>
	public void ApplyArticleScores(ref float level, ref float israeliAlignment, ref float palestinianAlignment) {
		float newsValue = GetNewsValueFromQuotes();
		float levelModifier = GetLevelModifier(GetSelectedPaper(), GetAlignmentBonusFromQuotes(Alignment.ISRAELI), GetAlignmentBonusFromQuotes(Alignment.PALESTINIAN));
		level += (newsValue/9) * levelModifier;
		level = Mathf.Clamp(level,0f,6f);
		israeliAlignment += GetAlignmentBonusFromQuotes(Alignment.ISRAELI)/6f;
		israeliAlignment = Mathf.Clamp(israeliAlignment,0f,10f);
		palestinianAlignment += GetAlignmentBonusFromQuotes(Alignment.PALESTINIAN)/6f;
		palestinianAlignment = Mathf.Clamp(palestinianAlignment,0f,10f);
	}
	
	public void SubmitArticle() {
		// These globals are unboxed straight to float, so they must exist and hold floats, or the
		// casts throw.
		float level = (float) ConversationManager.get.globalVariables["g_player_level"];
		// Kept to measure the level gain that picks the debrief.
		float startLevel = level;
		float israeliAlignment = (float) ConversationManager.get.globalVariables["g_israeli_alignment"];
		float palestinianAlignment = (float) ConversationManager.get.globalVariables["g_palestinian_alignment"];
		ApplyArticleScores(ref level,ref israeliAlignment,ref palestinianAlignment);
		ConversationManager.get.globalVariables["g_player_level"] = level;
		ConversationManager.get.globalVariables["g_israeli_alignment"] = israeliAlignment;
		ConversationManager.get.globalVariables["g_palestinian_alignment"] = palestinianAlignment;
		// After scoring, selected quotes set their flags, trust turns into attitude, and the
		// article is refreshed so the saved copy matches the submitted selection.
		SetFlagsFromQuotes();
		ResetTrust();
		UpdateArticle();
		// Marking the mission done and saving happen only in a mission sequence; a single mission
		// or a run without a loader skips them.
		if(MissionLoader.get != null && !MissionLoader.get.singleMission) {
			MissionLoader.get.currentProfile.SetMissionDone(MissionLoader.get.missionPrefab.name);
			MissionLoader.get.currentProfile.SetMissionArticle(MissionLoader.get.missionPrefab.name,article);
			Utilities.SaveGame();
		}
		MissionManager.gameMode = GameMode.BACKGROUND;
		
		int debrief = 0;
		// The gain maps to four debrief tiers: under 0.35 gives 0, under 0.65 gives 1, under 0.95
		// gives 2, and anything larger gives 3. The 0.83 gain above gives 2. A drop, from clamping
		// a level above 6, gives 0.
		float delta = level - startLevel;
		if(delta < 0.35) {
			debrief = 0;
		} else if(delta < 0.65f) {
			debrief = 1;
		} else if(delta < 0.95f) {
			debrief = 2;
		} else {
			debrief = 3;
		}
		string debriefText = "";
		// Paper 0 is Palestinian, 1 is neutral and 2 is Israeli, the same mapping GetSelectedPaper
		// returns. With no mission loader there is no mission info, and the debrief is empty.
		if(MissionLoader.get != null) switch(GetSelectedPaper()) {
		case 0:
			debriefText = MissionLoader.get.currentMissionInfo.palestinianDebrief[debrief];
			break;
		case 1:
			debriefText = MissionLoader.get.currentMissionInfo.neutralDebrief[debrief];
			break;
		case 2:
			debriefText = MissionLoader.get.currentMissionInfo.israeliDebrief[debrief];
			break;
		}
		// The debrief box is 710 by 574 like the notebook, and CloseDebrief is its callback,
		// switching the game mode to EXTRO.
		SoundTrackManager.get.ChangeMode(SoundTrack.DEBRIEF);
		Vector2 size = new Vector2(710,574);
		TextBox.Create(size,"",debriefText,Local.STR["CONTINUE"],new TextBox.CallBack(CloseDebrief));
		
	}
	
	private void CloseDebrief() {
		MissionManager.gameMode = GameMode.EXTRO;
	}
	
	/// <summary>
	/// If no quote holds position nr, this returns a new blank quote whose HasValue is false; the
	/// blank is not added to the list.
	/// </summary>
	public Quote GetSelectedQuote(int nr) {
		foreach(Quote q in quotes) {
			if(q.selectedPos == nr) {
				return q;
			}
		}
		return new Quote("",0,0,0,"");
	}
	
	/// <summary>
	/// Selects a quote with a specified position, and deselect a possible quote with the same position.
	/// </summary>
	/// <param name="quoteNo">
	/// The number of the quote in the arraylist m_Quotes.
	/// </param>
	/// <param name="position">
	/// Position the article headline was pressed.
	/// </param>
	public void SelectQuote(int quoteNo, int position) {
		// Frees the target position first, so at most one quote holds each position; a quote moved
		// from another position leaves that one empty. quoteNo then indexes the list directly, so
		// an out-of-range number throws ArgumentOutOfRangeException.
		foreach(Quote q in quotes) {
			if(q.selectedPos == position) {
				q.selectedPos = -1;	
			}
		}
		((Quote)quotes[quoteNo]).selectedPos = position;
		UpdateArticle();
	}
	
	private void UpdateArticle() {
		// Clears slots 0 to 2, then refills them using each selected quote's selectedPos directly
		// as the index.
		article.quotes[0] = "";
		article.quotes[1] = "";
		article.quotes[2] = "";
		article.missionIdx = MissionManager.missionIdx;
		foreach(Quote q in quotes) {
			if(q.selectedPos != -1) {
				article.quotes[q.selectedPos] = q.quote;	
			}
		}
		// The article keeps the same clamped 0 to 6 bonuses that scoring uses.
		article.isrAlign = GetAlignmentBonusFromQuotes(Alignment.ISRAELI);
		article.palAlign = GetAlignmentBonusFromQuotes(Alignment.PALESTINIAN);
	}
	
	
	/// <summary>
	/// Returns the index of the newspaper mode (specified in GUIsettings) that the player has selected.
	/// </summary>
	/// <returns>
	/// See MissionGUI.selectMode
	/// </returns>
	public int GetSelectedPaper() {
		// Mission keys count from 1 while missionIdx counts from 0, so index 0 checks keys like
		// g_m1_newspaper_pal. Keys are tried Palestinian, neutral, Israeli, and the first present
		// wins. Outside play mode the result is 0 with no lookup; with no key it logs an error and
		// falls back to 1.
		int missionNo = MissionManager.missionIdx+1;
		ConversationManager cm = ConversationManager.get;
		if(!Application.isPlaying) {
			return 0;
		} else if(cm.globalVariables.Contains("g_m"+missionNo+"_newspaper_pal")) {
			return 0;
		} else if(cm.globalVariables.Contains("g_m"+missionNo+"_newspaper_neutral")) {
			return 1;
		} else if(cm.globalVariables.Contains("g_m"+missionNo+"_newspaper_israeli")) {
			return 2;
		} else {
			Debug.LogError("Unable to determine selected paper for mission "+missionNo+" - returning 1");
			return 1;
		}
	}
	
	/// <summary>
	/// Gets the level modifier.
	/// </summary>
	/// <returns>The level modifier.</returns>
	/// <param name="paperAlignment">Paper alignment.</param>
	/// <param name="israeliAlignment">Israeli alignment.</param>
	/// <param name="palestinianAlignment">Palestinian alignment.</param>
	public float GetLevelModifier(int paperAlignment, int israeliAlignment, int palestinianAlignment) {
		// Returns a weight from 0.25 to 1.25 in steps of 0.25. A partisan paper rewards lean
		// toward its side: a lean of +2 or more gives 1.25, balance gives 0.75, and -2 or less
		// gives 0.25. The neutral paper rewards balance: equal bonuses give 1.25, and each point
		// of difference takes off 0.25, down to 0.25 at 4 or more. An unknown paper logs a warning
		// and gives 1.
		int alignment;
		switch(paperAlignment) {
		case 0:
			// Palestine
			alignment = palestinianAlignment - israeliAlignment;
			return Mathf.Clamp(alignment +3,1,5)*0.25f;
		case 1:
			// Neutral
			alignment = Mathf.Abs(israeliAlignment - palestinianAlignment);
			return 1.25f - Mathf.Clamp(alignment,0,4)*0.25f;
		case 2:
			// Israel
			alignment = israeliAlignment - palestinianAlignment;
			return Mathf.Clamp(alignment+3,1,5)*0.25f;
		default:
			Debug.LogWarning("Unhandeled paperalignment");
			return 1f;
		}
	}
	
	/// <summary>
	/// Returns the alignment bonus added by the selected quotes.
	/// </summary>
	/// <returns>The alignment bonus from quotes.</returns>
	/// <param name="alignment">Alignment.</param>
	public int GetAlignmentBonusFromQuotes(Alignment alignment) {
		// Sums the chosen side's values over selected quotes only. The Quote constructor clamps
		// each value to 0 to 2, and the total is clamped to 0 to 6. Any other Alignment yields 0.
		int align = 0;
		foreach(Quote q in quotes) {
			if(q.selectedPos != -1) {
				if(alignment == Alignment.ISRAELI) {
					align += q.israeliAlignment;
				} else if(alignment == Alignment.PALESTINIAN) {
					align += q.palestinianAlignment;
				}
			}
		}
		return Mathf.Clamp(align,0,6);
	}
	
	/// <summary>
	/// Returns the cumulative newsvalue of the select quotes.
	/// </summary>
	/// <returns>The news value from quotes.</returns>
	public float GetNewsValueFromQuotes() {
		// Clamped to 0 to 9, the range ApplyArticleScores divides by 9.
		float value = 0;
		foreach(Quote q in quotes) {
			if(q.selectedPos != -1) {
				value += q.newsValue;	
			}
		}
		return Mathf.Clamp(value,0,9);
	}
	
	public string GetHeadline(int heaadlineNo) {
		return ArticleHeadline.Get(MissionManager.missionIdx,heaadlineNo);
	}
	

	
	private void ResetTrust() {
		// Walks a shallow copy because the loop writes to the live table, and changing a Hashtable
		// during enumeration throws InvalidOperationException.
		Hashtable globals = ConversationManager.get.globalVariables.Clone() as Hashtable;
		foreach(DictionaryEntry d in globals) {
			string key = (string)d.Key;
			// Any key holding a float and containing "_trust" qualifies. The sign of its value
			// goes to the key with every "_trust" replaced by "_attitude": negative gives -1, zero
			// gives 0, positive gives 1. The trust value is then reset to 0, so a trust of 2.5
			// gives attitude 1 and trust 0.
			if(key.IndexOf("_trust") != -1 && d.Value is float) {
				// if a character has reserved info we want to change the attitudes
				float amount = (float) ConversationManager.get.globalVariables[d.Key];
				if(amount < 0) {
					ConversationManager.get.globalVariables[d.Key.ToString().Replace("_trust", "_attitude")] = -1f;
				} else if(amount == 0) {
					ConversationManager.get.globalVariables[d.Key.ToString().Replace("_trust", "_attitude")] = 0f;
				} else {
					ConversationManager.get.globalVariables[d.Key.ToString().Replace("_trust", "_attitude")] = 1f;
				}
				ConversationManager.get.globalVariables[d.Key] = 0f;
			}
		}	
	}
	
	private void SetFlagsFromQuotes() {
		foreach(Quote quote in quotes) {
			// Only selected quotes set their flag variable to 1f, and an empty flag means the
			// quote has none.
			if(quote.selectedPos != -1 && quote.flag != "") {
				ConversationManager.get.globalVariables[quote.flag] = 1f;	
			}
		}
	}
}

/// <summary>
/// Data class for a quote
/// </summary>
public class Quote {
	public string quote;
	public string author;
	public int israeliAlignment;
	public int palestinianAlignment;
	/// <summary>
	/// Not clamped here; GetNewsValueFromQuotes clamps the selected total, and UpdateQuoteVariables
	/// ignores values of zero or less.
	/// </summary>
	public int newsValue;
	/// <summary>
	/// -1 means not in the article; any other value is the position given by SelectQuote.
	/// </summary>
	public int selectedPos = -1;
	/// <summary>
	/// Name of a global variable set to 1f when the quote is submitted while selected; empty when
	/// the quote has no flag.
	/// </summary>
	public string flag;
	
	/// <summary>
	/// Shorter form with no flag; chains to the full constructor with an empty flag.
	/// </summary>
	public Quote(string quote, int newsValue, int israeliAlignment, int palestinianAlignment, string author) : this(quote,newsValue,israeliAlignment,palestinianAlignment,"",author){}
	
	public Quote(string quote, int newsValue, int israeliAlignment, int palestinianAlignment, string flag, string author) {
		this.quote = quote;
		this.author = author;
		this.newsValue = newsValue;
		this.israeliAlignment = israeliAlignment;
		this.palestinianAlignment = palestinianAlignment;
		this.flag = flag;
		// Overrides the raw values assigned above, keeping each alignment in 0 to 2, so three
		// selected quotes reach at most 6, the cap in GetAlignmentBonusFromQuotes.
		this.israeliAlignment = Mathf.Clamp(israeliAlignment,0,2);
		this.palestinianAlignment = Mathf.Clamp(palestinianAlignment,0,2);
	}
	
	public override string ToString() {
        return "Quote: "+quote+ " israeliAlignment: "+israeliAlignment+" palestinianAlignment: "+palestinianAlignment+" news value: "+newsValue;
    }
	
	/// <summary>
	/// False only when all three values are zero, as for the blank quote GetSelectedQuote returns.
	/// </summary>
	public bool HasValue() {
		if(israeliAlignment != 0 || palestinianAlignment != 0 || newsValue != 0) {
			return true;
		}
		return false;
	}
}
