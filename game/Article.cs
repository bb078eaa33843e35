/*
 * Stores one player-written newspaper article and draws it as a newspaper page. The state is three
 * quotes, a mission index, the chosen photo and headline indices, a news value and two alignment
 * values. GetArrayList and SetArrayList turn that state into, and back from, a nine-entry
 * ArrayList in one fixed order. Draw lays the content out on a 478x704 page, taking its styles
 * from a settings resource that is loaded once and shared by every Article.
 */
using UnityEngine;
using System.Collections;

public class Article: IStorable
{
	public string[] quotes;
	public int missionIdx;
	public int selectedPhoto;
	public int selectedHeadline;
	public int newsValue;
	public int isrAlign;
	public int palAlign;
	
	/// <summary>
	/// One row of eight page rectangles, read as [0,k]; Draw uses entries 0-4, 6 and 7.
	/// </summary>
	Rect[,] newsRects;
	
	public Article ()
	{
		quotes = new string[3] {"", "", ""};
		// -1 means nothing is chosen yet, and Draw skips the photo or headline while it stays -1.
		selectedPhoto = -1;
		selectedHeadline = -1;
		
		newsRects = new Rect[,] { {new Rect(33,195,135,345), new Rect(176,195,269,156), 
			new Rect(176,49,269,137), new Rect(33,545,412,74),
			new Rect(176,355,269,185), new Rect(33,49,128,137),
			new Rect(33,193,412,2), new Rect(168,200,2,340)}};
	}
	
	/// <summary>
	/// Expects exactly the layout GetArrayList produces: three strings, then six boxed ints. A
	/// shorter list throws out of range, and a different boxed type fails the cast.
	/// </summary>
	public void SetArrayList(ArrayList values)
	{
		quotes[0] = (string)values[0];
		quotes[1] = (string)values[1];
		quotes[2] = (string)values[2];
		missionIdx = (int)values[3];
		selectedPhoto = (int)values[4];
		selectedHeadline = (int)values[5];
		newsValue = (int)values[6];
		isrAlign = (int)values[7];
		palAlign = (int)values[8];
	}
	
	public ArrayList GetArrayList()
	{
		ArrayList output = new ArrayList();
		output.Add(quotes[0]);
		output.Add(quotes[1]);
		output.Add(quotes[2]);
		output.Add(missionIdx);
		output.Add(selectedPhoto);
		output.Add(selectedHeadline);
		output.Add(newsValue);
		output.Add(isrAlign);
		output.Add(palAlign);
		return output;
	}
	
	/// <summary>
	/// Static, so all articles share one settings object, loaded on the first Draw.
	/// </summary>
	static WriteArticle s_WriteArticle;
	
	public void Draw(Vector2 bottomLeft, int paperType)
	{
		if (s_WriteArticle == null)
		{
			// In the editor the loaded asset is used directly, while a player build works on an
			// instantiated copy; if the load fails, nothing is drawn and the load is tried again
			// on the next call.
			if (Application.isEditor)
			{
				s_WriteArticle = (WriteArticle) Resources.Load("Settings/Writearticle", typeof(WriteArticle));
				if (s_WriteArticle == null) { Debug.LogError("Unable to load Resources/Settings/WriteArticle prefab"); return; }
			}
			else
			{
				s_WriteArticle = (WriteArticle) GameObject.Instantiate(Resources.Load("Settings/Writearticle", typeof(WriteArticle)));
				if (s_WriteArticle == null) { Debug.LogError("Unable to load Resources/Settings/WriteArticle prefab"); return; }
			}
		}

		
		WriteArticle.PaperLayout paper = null;
		
		// Each paper type takes its layout from its own paper. Any other paperType leaves paper
		// null, and the next access throws.
		switch (paperType) {
			case 0: paper = s_WriteArticle.paper1; break;
			case 1: paper = s_WriteArticle.paper2; break;
			case 2: paper = s_WriteArticle.paper3; break;
		}
		
		Rect mainR = new Rect(bottomLeft.x, bottomLeft.y, 478, 704);	
		GUI.Box(Flipper.Rect(mainR), "", s_WriteArticle.paperBox);
		
		
		
		Texture resource = null ;
		switch (paperType) {
			case 0 : resource = s_WriteArticle.paper1.topImage; break;
			case 1 : resource = s_WriteArticle.paper2.topImage; break;
			case 2 : resource = s_WriteArticle.paper3.topImage; break;
		}
		
		// The top image is sized by and shows the image of the given paper type.
		Rect photoR = new Rect(34, 624, paper.topImage.width, paper.topImage.height);
		GUI.Box(Flipper.Rect(photoR), resource);
		
		Rect lowerR = new Rect(34, 2, 
			paper.bottomImage.width,
			paper.bottomImage.height);
		GUI.Box(Flipper.Rect(lowerR), paper.bottomImage);
		
		
		
		// The headline text comes from the mission's headline table at the chosen index.
		if (selectedHeadline != -1) {
			GUI.Label(Flipper.Rect(newsRects[0,3]), ArticleHeadline.Get(missionIdx, selectedHeadline), paper.headline);
		}
		
		GUI.Label(Flipper.Rect(newsRects[0,0]), quotes[0], paper.text1);
		
		GUI.Label(Flipper.Rect(newsRects[0,1]), quotes[1], paper.text2);
		
		GUI.Label(Flipper.Rect(newsRects[0,2]), quotes[2], paper.text3);
		
		GUI.Box(Flipper.Rect(newsRects[0,6]), "", paper.lines);
		
		GUI.Box(Flipper.Rect(newsRects[0,7]), "", paper.lines);
		
		if (selectedPhoto != -1) {
			// selectedPhoto indexes this mission's photo list, so it must stay within that list's
			// range.
			GUI.Box(Flipper.Rect(newsRects[0,4]), PhotoList.GetPhotos(missionIdx)[selectedPhoto]);
		}
		
	}
}
