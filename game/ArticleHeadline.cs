/*
 * Reads an XML text asset into a static list that holds one entry per <mission> element, in
 * document order, each keeping the inner markup of its <headline> elements in the order they
 * appear. Get then picks a headline by the mission's position and the headline's position, not by
 * id. SetSourceScript has to run before Get, and each call rebuilds the list. Every branch of the
 * parse loop moves the reader on, either with Read or through XMLHelper.XmlNodeToInnerHTML, which
 * no Read follows.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;

public class ArticleHeadline
{
	/// <summary>
	/// Taken from the element's id attribute; only the emptiness check reads it, since lookups go
	/// by position.
	/// </summary>
	string id;
	ArrayList headlines = new ArrayList();

	/// <summary>
	/// Every parse log message reads its name, so it must be assigned before ParseStream runs.
	/// </summary>
	public static TextAsset headlinesSource = null;
	static ArrayList missionHeadlines = new ArrayList();

	public static void SetSourceScript(TextAsset source)
	{
		headlinesSource = source;
		ParseStream(XMLHelper.GetStream(headlinesSource));
	}

	/// <summary>
	/// Indices are not checked here: with two missions, a missionIdx of 2 makes ArrayList throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static string Get(int missionIdx, int headlineNo)
	{
		return (string)((ArticleHeadline)missionHeadlines[missionIdx]).headlines[headlineNo];
	}

	static void ParseStream(Stream stream)
	{

		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;
		reader.WhitespaceHandling = WhitespaceHandling.All;
		missionHeadlines = new ArrayList();

		
		ArticleHeadline mission = null;
		
		reader.Read();
		while(!reader.EOF) {
			switch(reader.NodeType) {
			case XmlNodeType.Element:
				if (reader.Name == "mission") {
					mission = new ArticleHeadline();
					missionHeadlines.Add(mission);
					if (reader.HasAttributes) {
						while (reader.MoveToNextAttribute()) {
							if (reader.Name == "id") {
								mission.id = reader.Value;
								break;
							}
						}
					}
					if (string.IsNullOrEmpty(mission.id)) {
						Debug.LogError(string.Format("Mission does not have an ID tag. {0}:({1},{2})",
						                             headlinesSource.name, 
						                             reader.LineNumber, reader.LinePosition),
						               headlinesSource);
					}
					// Read steps into the mission's children instead of skipping the subtree, so
					// its headlines are the next nodes the loop sees.
					reader.Read();
				}
				else if (reader.Name == "headline") {
					string innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (mission == null) {
						Debug.LogError(string.Format("<headline> is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     headlinesSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		headlinesSource);
					} else {
						mission.headlines.Add(innerHTML);
					}
				}
				else if (reader.Name == "headlinelist") {
					reader.Read();
				} else {
					Debug.Log(string.Format("Unknown element: {0}:({1},{2})",
					                        reader.Name,
					                        reader.LineNumber, reader.LinePosition),
					          headlinesSource);
					// Reading into the unknown element rather than past it means headlines nested
					// inside it are still collected for the current mission.
					reader.Read();
				}
				break;
			case XmlNodeType.Comment:
			case XmlNodeType.Whitespace:
			case XmlNodeType.EndElement:
			case XmlNodeType.XmlDeclaration:
				// Ignore comments, whitespace, closing tags and the declaration inside of <headlinelist>
				reader.Read();
				break;
			case XmlNodeType.Text:
				// Bare text is only valid inside <p>
				Debug.LogError(string.Format("Bare text is only valid inside <p> tags. {0}:({1},{2})",
                                             headlinesSource.name, 
                                             reader.LineNumber, reader.LinePosition),
                               		headlinesSource);
				reader.Read ();
				break;
			default:
				Debug.LogError(string.Format("Unexpected tag type {0}. {1}:({2},{3})",
                                             reader.NodeType,
                                             headlinesSource.name, 
                                             reader.LineNumber, reader.LinePosition),
                               		headlinesSource);
				reader.Read ();
				break;
			}

		}
	}
}
