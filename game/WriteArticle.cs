/*
 * Draws the article-writing screen with Unity's immediate-mode GUI: a full-screen background, the
 * article paper on the left, and on the right a submit button, boxes with the article's and the
 * player's stats, and a menu box whose contents depend on the current Place. DoArticle is the
 * entry point. It must run inside an OnGUI call, as all GUI calls do. It builds the shared
 * localized labels on first use, finds the QuoteManager on the same GameObject, and leaves drawing
 * the paper, scoring and submission to it. The menu panels change place and the selections in
 * qm.article, so each choice shows up on the next GUI pass.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WriteArticle : MonoBehaviourExt {
	
	public Texture background;
	
	/// <summary>
	/// Marked serializable so Unity can show and save the nested styles and textures in the
	/// inspector as part of paper1 to paper3.
	/// </summary>
	[System.Serializable]
	public class PaperLayout {
		public GUIStyle headline;
		public GUIStyle text1;
		public GUIStyle text2;
		public GUIStyle text3;
		public GUIStyle lines;
		public Texture topImage;
		public Texture bottomImage;
	}
	
	public GUIStyle submitArticle;
	public GUIStyle paperBox;
	public PaperLayout paper1;
	public PaperLayout paper2;
	public PaperLayout paper3;
	
	public Texture thumb;
	
	
	/// <summary>
	/// A table with one row of eight rectangles, filled in by the constructor.
	/// </summary>
	private Rect[,] newsRects;	
	
	public GUIStyle boxBack;
	public GUIStyle boxText;
	
	public GUIStyle isrAlign;
	public GUIStyle palAlign;
	public GUIStyle isrPalAlign;
	
	public GUIStyle scoringBar;
	public GUIStyle scoringLabels;
	
	public Texture isrFlag;
	public Texture palFlag;
	
	public GUIStyle mainButton;
	public GUIStyle mainTitle;
	public GUIStyle mainSubtitle;
	public GUIStyle mainBody;
	
	public GUIStyle backButton;
	
	public GUIStyle photosBack;
	public GUIStyle photoButton;
	
	public GUIStyle mainHeadlineButton;
	public GUIStyle mainHeadlineText;
	
	public GUIStyle mainQuoteButton;
	public GUIStyle qSingleBox;
	public GUIStyle qSingleBox2;
	public GUIStyle qSubmitButton;
	public GUIStyle qSingleHeading;
	public GUIStyle qBodyText;
	
	/// <summary>
	/// Chooses which panel DoArticle draws inside the menu box. It is kept in a field because the
	/// immediate-mode GUI redraws everything each pass and forgets everything between passes.
	/// </summary>
	enum Place {
		mainMenu,
		quotes1,
		quotes2,
		photos,
		headlines,
	}
	
	private Place place = Place.mainMenu;
	/// <summary>
	/// Index into qm.quotes of the quote shown by DoQuotes2. It is -1 until DoQuotes1 sets it when
	/// a quote is clicked.
	/// </summary>
	private int currentQuote = -1;
	
	QuoteManager qm;
	
	private Vector2 quotesScrollPosition = new Vector2();
	
	public WriteArticle() {
		newsRects = new Rect[1, 8] {
			{new Rect( 33, 195, 135, 345 ),
			new Rect( 176, 195, 269, 156 ),
			new Rect( 176, 49, 269, 137 ),
			new Rect( 33, 545, 412, 74 ),
			new Rect( 176, 355, 269, 185 ),
			new Rect( 33, 49, 128, 137 ),
			new Rect( 33, 193, 412, 2 ),
			new Rect( 168, 200, 2, 340 ),
			}
		};
	}
	
	/// <summary>
	/// Builds the tooltip key by appending "Tooltip" to the text key, so "SubmitArticle" pairs with
	/// "SubmitArticleTooltip".
	/// </summary>
	private static GUIContent MakeGUIContent( string name ) 
	{
		return MakeGUIContent( name, name+"Tooltip" );
	}

	private static GUIContent MakeGUIContent( string name, string tooltip ) 
	{
		return new GUIContent(Local.STR[name], Local.STR[tooltip]);	
	}
	
	/// <summary>
	/// Labels shared by every instance. They are built by Init, and a null s_submitArticle is the
	/// sign that Init has not run yet.
	/// </summary>
	static GUIContent s_submitArticle;
	static GUIContent s_ArticleStats;
	static GUIContent s_ArticleAlignment;
	static GUIContent s_PlayerAlignment;
	static GUIContent s_ArticleNewsValue;
	static GUIContent s_SubmitYourArticle;
	static GUIContent s_JournalistLevel;
	
	static GUIContent s_HEADLINES;
	static GUIContent s_PHOTOS;
	static GUIContent s_QUOTES;
	
	static GUIContent s_PlayerStats;
	static GUIContent s_SelectHeadline;
	static GUIContent s_Photos;
	
	static GUIContent s_QuoteAlignment;
	static GUIContent s_QuoteNewsValue;
	
	static GUIContent s_HeadText;
	static GUIContent s_Body;
	static GUIContent s_SubText;
	
	public static void Init() {
		s_submitArticle = MakeGUIContent( "SubmitArticle" );
		s_ArticleStats = MakeGUIContent( "ArticleStats" );
		// The two Alignment contents share the same text but carry different tooltips, so hovering
		// over the article box explains something different from hovering over the player box.
		s_ArticleAlignment = MakeGUIContent( "Alignment", "ArticleAlignmentTooltip" );
		s_PlayerAlignment = MakeGUIContent( "Alignment", "PlayerAlignmentTooltip" );
		s_ArticleNewsValue = MakeGUIContent( "NewsValue", "ArticleNewsValueTooltip" );
		s_SubmitYourArticle = MakeGUIContent( "SubmitYourArticle", "ArticleTooltip" );
		s_JournalistLevel = MakeGUIContent( "JournalistLevel" );
		
		s_HEADLINES = MakeGUIContent( "HEADLINE" );
		s_PHOTOS = MakeGUIContent( "PHOTOS" );
		s_QUOTES = MakeGUIContent( "QUOTES" );
		
		s_PlayerStats = MakeGUIContent( "PlayerStats" );
		s_SelectHeadline = MakeGUIContent( "SelectHeadline" );
		s_Photos = MakeGUIContent( "Photos" );
		
		s_QuoteAlignment = MakeGUIContent( "QuoteAlignment" );
		s_QuoteNewsValue = MakeGUIContent( "QuoteNewsValue" );
		
		s_HeadText = MakeGUIContent( "HeadText" );
		s_Body = MakeGUIContent( "Body" );
		s_SubText = MakeGUIContent( "SubText" );
	}
	
	public void DoArticle() {
		if(s_submitArticle == null)
			Init ();
		
	    // Looked up again on every pass. A QuoteManager must sit on the same GameObject, or the
	    // next line fails on a null qm.
	    qm = GetComponent(typeof(QuoteManager)) as QuoteManager;
		
		GUI.skin = qm.skin;
		
		Rect back = new Rect(0, 0, Screen.width, Screen.height );

		GUI.DrawTexture( back, background, ScaleMode.ScaleAndCrop );
				
		// Centers a 1024x768 container on the screen. On a 1280x1024 screen, for example, it
		// starts at x = (1280 - 1024) * 0.5 = 128 and y = 128. Every GUI.BeginGroup here is paired
		// with Flipper.BeginContainer and must be closed by GUI.EndGroup plus Flipper.EndContainer
		// in reverse order.
		GUI.BeginGroup( Flipper.BeginContainer(new Rect((Screen.width - 1024) * .5f, (Screen.height - 768) * .5f, 1024, 768)) );
		
		// paper
		GUI.BeginGroup( Flipper.BeginContainer(
			new Rect (17, 37, 478, 704)
		));
		
		qm.article.Draw( Vector2.zero, qm.GetSelectedPaper() );
	    
		GUI.EndGroup();
		Flipper.EndContainer();
		
		// controls
		GUI.BeginGroup( Flipper.BeginContainer(
			new Rect( 525, 25, 486, 717)
		));
		
		// submit article button
		if (GUI.Button( Flipper.Rect( new Rect(0, 0, 486, 36)), s_submitArticle, submitArticle)) {
			qm.SubmitArticle();
		}
		
		// stats box
		GUI.Box( Flipper.Rect( new Rect( 0, 46, 239, 194 )), s_ArticleStats, boxBack );
		GUI.BeginGroup( Flipper.BeginContainer( new Rect( 0, 46, 239, 194 ) ) );
		
		// alignment
		DoAlignment( new Rect(14, 12, 213, 65), s_ArticleAlignment, qm.GetAlignmentBonusFromQuotes(Alignment.ISRAELI), qm.GetAlignmentBonusFromQuotes(Alignment.PALESTINIAN) );
		
		// news value
		GUI.Label( Flipper.Rect( new Rect(14, 99, 213, 45)), s_ArticleNewsValue, boxText );
		// Divides the news value by 9 to get the slider's 0 to 1 fraction, so a value of 9 puts
		// the thumb at the far right.
		DrawThumbSlider( new Rect( 16, 105, 211, 16 ), qm.GetNewsValueFromQuotes() / 9f, scoringBar );
		
	    GUI.EndGroup();
		Flipper.EndContainer();
		
		// player stats
		GUI.Box( Flipper.Rect( new Rect( 247, 46, 239, 194 )), s_PlayerStats, boxBack );
		GUI.BeginGroup(Flipper.BeginContainer(new Rect( 247, 46, 239, 194 )));
		
		// These defaults are shown when the GUI is drawn outside play mode, where the conversation
		// globals are not read.
		float playerLevel = 0.5f;
		float playerIsrael = 1.0f;
		float playerPalestine = 1.0f;
		
		if( Application.isPlaying ) {
			// Casting an object to float unboxes it, so each global must be stored as a boxed
			// float. A boxed int or double would throw here.
			playerLevel = (float) ConversationManager.get.globalVariables["g_player_level"];
			playerIsrael = (float) ConversationManager.get.globalVariables["g_israeli_alignment"];
			playerPalestine = (float) ConversationManager.get.globalVariables["g_palestinian_alignment"];
			// The values are passed by ref so QuoteManager can change them before they are drawn.
			// The player box then shows the stats as adjusted by the current article.
			qm.ApplyArticleScores(ref playerLevel, ref playerIsrael, ref playerPalestine);
		}

		Vector2 infoPos = new Vector2(14, 12);
		SeriousGUI.DrawPlayerInfo(infoPos, playerLevel, playerIsrael, playerPalestine);
		
	    GUI.EndGroup();
		Flipper.EndContainer();
		
		// Menu box
		GUI.Box( Flipper.Rect( new Rect( 0, 254, 486, 463 )), "", boxBack );
		GUI.BeginGroup(Flipper.BeginContainer(new Rect( 0, 254, 486, 463 )));
		
		switch(place) {
		case Place.mainMenu:
	     	DoMainMenu();
			break;
		case Place.quotes1:
			DoQuotes1();
			break;
		case Place.quotes2:
			DoQuotes2();
			break;
		case Place.headlines:
			DoHeadlines();
			break;
		case Place.photos:
			DoPhotos();
			break;
		}
		
	    GUI.EndGroup();
		Flipper.EndContainer();
		
		// These two calls close the controls group and then the outer centered group. The menu
		// group was closed just above.
		GUI.EndGroup();
		Flipper.EndContainer();

		GUI.EndGroup();
		Flipper.EndContainer();
	}
	
	private void DoAlignment(Rect r, GUIContent contents, float isrAlignValue, float palAlignValue) {		

		// name
		GUI.Label(Flipper.Rect( new Rect( r.x, r.y+4, r.width, r.height )), contents, boxText );
		
		// isr
		DrawThumbSlider( new Rect( r.xMin+32, r.yMin+31, 181, 16 ), isrAlignValue / 6.0f, isrAlign );
		// The flag is drawn at its own texture size, four pixels in from the left edge of the
		// block.
		GUI.DrawTexture( Flipper.Rect( new Rect( r.xMin+4, r.yMin+31, isrFlag.width, isrFlag.height) ), isrFlag );
		
		// pal
		DrawThumbSlider( new Rect( r.xMin+32, r.yMin+6, 181, 16 ), palAlignValue / 6.0f, palAlign );
		GUI.DrawTexture( Flipper.Rect( new Rect( r.xMin+4, r.yMin+6, palFlag.width, palFlag.height) ), palFlag );
	}
	
	private void DoMainMenu() {
		GUI.Label( Flipper.Rect( new Rect (15, 0, 400, 450)), s_SubmitYourArticle, mainTitle );

		// Headline button
		if (GUI.Button( Flipper.Rect( new Rect( 25, 309, 438, 66 )), s_HEADLINES, mainButton)) {
			place = Place.headlines;
		}
		
		// photo button
		if (GUI.Button( Flipper.Rect(  new Rect( 25, 231, 438, 66 )), s_PHOTOS, mainButton)) {
			place = Place.photos;
		}
		
		// quotes
		if (GUI.Button( Flipper.Rect( new Rect( 25, 153, 438, 66 )), s_QUOTES, mainButton)) {
			place = Place.quotes1;
		}
		
		// quick guide:
		GUI.Label(Flipper.Rect( new Rect(45, 120, 400, 20 )), Local.STR["QuickGuide"], mainSubtitle);
		// GUI.tooltip holds the tooltip of the control under the mouse among the controls drawn so
		// far in this pass. When nothing is hovered, the general article hint is shown instead.
		string tip = GUI.tooltip != "" ? GUI.tooltip : Local.STR["ArticleTooltip"];
		GUI.Label(Flipper.Rect( new Rect( 45, 20, 400, 100 )), tip, mainBody);
		
	}
	
	private void DoHeadlines() {
		GUI.Label( Flipper.Rect(new Rect (15, 430, 400, 20 )), s_SelectHeadline, mainTitle );
		// The three headlines sit at y 309, 231 and 153, the same spots as the main menu buttons.
		// Their labels use the keys HEADLINE1 to HEADLINE3.
		for( int i = 0; i < 3; i++ )
			if( ComboButton(new Rect( 25, 309-(i*78), 438, 66 ), Local.STR["HEADLINE"+(i+1)], qm.GetHeadline(i), mainHeadlineButton, mainHeadlineText )) {
				// Stores the chosen index in the article and returns to the main menu on the next
				// pass.
				qm.article.selectedHeadline = i;
				place = Place.mainMenu;
			}
		
		if( BackButton() ) {
			place = Place.mainMenu;
		}
	}
	
	private void DoQuotes1() {
		// Changing place here does not stop this pass. The rest of the quote list is still drawn
		// once before the menu appears.
		if( BackButton() ) {
			place = Place.mainMenu;
		}
		
		GUI.Label( Flipper.Rect(new Rect (15, 430, 400, 20 )), Local.STR ["Quotes"], mainTitle );
			
		GUI.Box( Flipper.Rect(new Rect (0, 40, 486, 373 )), "", boxText );
		GUI.BeginGroup( Flipper.BeginContainer(new Rect (0, 40, 486, 373 ))  );
		
		GUILayout.BeginHorizontal();
		// The scroll position is written back to a field so the list keeps its scroll offset
		// between passes.
		quotesScrollPosition = GUILayout.BeginScrollView(quotesScrollPosition, 
		GUIStyle.none, 
		GUI.skin.verticalScrollbar,
		GUILayout.Width(486),
		GUILayout.Height(373));
		
		for (int i = 0; i < qm.quotes.Count; i++) {
			GUILayout.BeginHorizontal();
			GUILayout.Space(20);

			// Quotes are numbered from 1 on screen, for example "QUOTE 1" followed by the quote
			// text on the next line, while currentQuote keeps the 0-based index.
			if (GUILayout.Button(Local.STR["Quote"].ToUpper() + " " + (i + 1) + "\n" + GetQuoteText(i), mainQuoteButton)) {
				
				currentQuote = i;
				place = Place.quotes2;
			}
			
			GUILayout.Space(10);
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndScrollView();
		GUILayout.Space(10);
		GUILayout.EndHorizontal();
		
		GUI.EndGroup();
		Flipper.EndContainer();
		
	}
	
	private void DoQuotes2() {
		// Relies on currentQuote having been set by DoQuotes1 to an index inside qm.quotes.
		Quote q = (Quote) qm.quotes[currentQuote];
		
		GUI.Label( Flipper.Rect(new Rect (15, 430, 400, 20 )) , Local.STR ["Quotes"], mainTitle );
		
		// big quote box
		GUI.Box( Flipper.Rect(new Rect (25, 86, 436, 334)), "", qSingleBox );
		
		// heading
		GUI.Label( Flipper.Rect( new Rect (48, 377, 395, 20 )), Local.STR ["Quote"].ToUpper () + " " + (currentQuote + 1), qSingleHeading);
		
		// main quote
		GUI.Label( Flipper.Rect( new Rect (48, 220, 395, 159 )), q.quote, qBodyText );

		// submit buttons
		GUI.Box( Flipper.Rect( new Rect (48, 177, 395, 58)), "", qSingleBox2 );
		GUI.BeginGroup( Flipper.BeginContainer( new Rect (48, 177, 395, 58) ) );

		if (GUI.Button( Flipper.Rect(new Rect (11, 16, 116, 23)), s_HeadText, qSubmitButton)) {
			// The second argument picks the article section for the quote: 0 for head text, 1 for
			// body, 2 for sub text. The view then goes back to the quote list.
			qm.SelectQuote(currentQuote, 0);
			place = Place.quotes1;
		}
		
		if (GUI.Button( Flipper.Rect(new Rect (139, 16, 116, 23)), s_Body, qSubmitButton)) {
			qm.SelectQuote(currentQuote, 1);
			place = Place.quotes1;
		}
		
		if (GUI.Button( Flipper.Rect(new Rect (267, 16, 116, 23)), s_SubText, qSubmitButton)) {
			qm.SelectQuote(currentQuote, 2);
			place = Place.quotes1;
		}

		GUI.EndGroup();
		Flipper.EndContainer();
		
		// alignment/news value
		GUI.Box( Flipper.Rect( new Rect (48, 98, 395, 75)), "", qSingleBox2 );
		GUI.BeginGroup( Flipper.BeginContainer( new Rect (48, 98, 395, 75) ) );
		
		// alignment
		GUI.Label( Flipper.Rect( new Rect (209, 52, 170, 20)), s_QuoteAlignment, boxText );
		SeriousGUI.DrawAlignment( new Rect (209, 5, 170, 105), q.israeliAlignment, q.palestinianAlignment,  3, GUIContent.none );
		
		// news value
		GUI.Label( Flipper.Rect( new Rect (9, 52, 170, 20)), s_QuoteNewsValue, boxText );
		// The three tick labels are left empty. ScoreSlider divides newsValue by 3, so a value of
		// 3 puts the thumb at the right end.
		ScoreSlider( new Rect (9, 31, 170, 16 ), GUIContent.none, GUIContent.none, GUIContent.none, q.newsValue );
		
		GUI.EndGroup();
		Flipper.EndContainer();
		
		// body
		string tip = GUI.tooltip != "" ? GUI.tooltip : Local.STR ["ArticleTooltip"];
		GUI.Label( Flipper.Rect( new Rect (45, 20, 400, 60 )), tip, mainBody );
		
		if( BackButton() ) {
			place = Place.quotes1;
		}
	}
	
	private void DoPhotos() {
		if( BackButton() ) {
			place = Place.mainMenu;
		}		
		
		GUI.Label( Flipper.Rect(new Rect (15, 430, 400, 20 )) , s_Photos, mainTitle );
		GUI.Box( Flipper.Rect( new Rect (25, 41, 436, 374 )), Local.STR ["SubmitPictureToArticle"], photosBack );
		
		float photoY = 328;
		
		int photoIndex = 0;
		
		Texture[] photos = PhotoList.GetPhotos(MissionManager.missionIdx);
		
		// A value of -1 means no photo is chosen. An index left from a longer photo list is reset
		// to -1, so the preview below never reads past the array.
		if(qm.article.selectedPhoto >= photos.Length)
			qm.article.selectedPhoto = -1;
		
		foreach( Texture t in photos ) {
			bool isSelected;
			if(qm.article.selectedPhoto == photoIndex)
				isSelected = true;
			else
				isSelected = false;
			
			// GUI.Toggle returns its new state. A photo that is already selected keeps returning
			// true and stays selected, and clicking a different one moves the selection. Clicking
			// the selected photo returns false, but nothing sets -1 here, so the selection stays.
			if(GUI.Toggle(
				Flipper.Rect(new Rect (50f, photoY, 65, 47)), 
				isSelected, 
				new GUIContent(t),
				photoButton
			))
			{
				qm.article.selectedPhoto = photoIndex;
			}
			
			photoIndex++;

			// Thumbnails are stacked 54 pixels apart, at y 328, 274, 220 and so on.
			photoY -= 54;
		}
		
		// The chosen photo is previewed at a larger size beside the column of thumbnails.
		if(qm.article.selectedPhoto != -1)
			GUI.DrawTexture(Flipper.Rect(new Rect(129f, 138f, 312f, 237f)), photos[qm.article.selectedPhoto]);
	}
	

	/// <summary>
	/// The button and the label share one rectangle. The label is drawn second so its text shows on
	/// top of the button, while the click is still reported by the button.
	/// </summary>
	private bool ComboButton( Rect rect, string headline, string bodytext, GUIStyle button, GUIStyle text ) {
		bool clicked = GUI.Button( Flipper.Rect( rect ), headline, button );
		
		GUI.Label( Flipper.Rect( rect ), bodytext, text );
		
		return clicked;
	}
	
	/// <summary>
	/// Places the thumb inside the bar by the fraction value, rounded to whole pixels. With a bar
	/// 211 wide, a thumb 11 wide and a value of 0.5, the thumb's left edge is at r.xMin + 100.
	/// Values outside 0 to 1 are not clamped.
	/// </summary>
	void DrawThumbSlider( Rect r, float value, GUIStyle background ) {
		GUI.Box( Flipper.Rect( r ), "", background );
		
		Rect tr = new Rect( r.xMin + Mathf.Round((r.width - thumb.width) * value), r.yMin, thumb.width, r.height );
		GUI.DrawTexture( Flipper.Rect( tr ), thumb );
	}

	void TwoWayAlignment( Rect r, float align ) {
		Rect tr = new Rect( r.xMin + 30, r.yMin, r.width - 60, r.height);
		// Maps align from -1..1 to 0..1, so -1 puts the thumb at the left, 0 in the middle and 1
		// at the right, within a bar inset 30 pixels on each side.
		DrawThumbSlider(tr, align * 0.5f + 0.5f, isrPalAlign );
		
		Rect ir = new Rect( 0, 0, r.xMin, r.yMin );
		
		GUI.DrawTexture( Flipper.Rect( ir ), isrFlag );

		Rect pr = new Rect( 0, 0, r.xMax - palFlag.width, r.yMin );
		
		GUI.DrawTexture( Flipper.Rect( pr ), palFlag );
	}
	
	/// <summary>
	/// Splits the bar's width into three equal label cells placed 10 pixels above it. For a width
	/// of 170, each cell is about 56.7 wide.
	/// </summary>
	void ScoreSlider( Rect r, GUIContent text1, GUIContent text2, GUIContent text3, float value ) {
		DrawThumbSlider( r, value * (1f / 3), scoringBar );
		float w = r.width/3;
		Rect t1 = new Rect( r.xMin, r.yMin-10, w, 10 );
		GUI.Label( Flipper.Rect(t1), text1, scoringLabels );
		
		Rect t2 = new Rect( r.xMin+w, r.yMin-10, w, 10 );
		GUI.Label( Flipper.Rect(t2), text2, scoringLabels );

		Rect t3 = new Rect( r.xMin+2*w, r.yMin-10, w, 10 );
		GUI.Label( Flipper.Rect(t3), text3, scoringLabels );
	}
	
	/// <summary>
	/// Uses a fixed rectangle near the top-right of the menu box, so every panel shows its back
	/// button in the same spot.
	/// </summary>
	bool BackButton() {
		Rect r = new Rect( 390, 9, 71, 22 );
		return GUI.Button( Flipper.Rect (r), Local.STR["Back"], backButton );
	}

	string GetQuoteText(int quoteNo) {
		return (qm.quotes[quoteNo] as Quote).quote;
	}
}
