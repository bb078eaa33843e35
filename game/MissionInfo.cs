/*
 * Parses a mission XML text asset into the static missions list, one record per <mission> element
 * in document order. SetSourceScript stores the asset, whose name the log messages use, and then
 * rebuilds the list. Child elements attach to the most recently opened mission: the reader steps
 * into elements with Read rather than skipping them, so deeper nesting still lands on that
 * mission. <title> replaces, while <p>, <extro1> and <extro2> append their inner markup with no
 * separator, and each debrief element adds one array entry.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Xml;
using System.IO;

// Information about a campaign mission, read from an XML source.
public class MissionInfo
{
	// All known missions.
	public	static	ArrayList 	missions;		// Retrieved from XML file

	// XML source the missions are read from
	public	static 	TextAsset	missionSource;
	
	public String	title;
	public string	id;
	public String 	description;
	/// <summary>
	/// Starts null and grows across repeated &lt;extro1&gt; elements; null plus text gives just the
	/// text.
	/// </summary>
	public string	extro1;
	public string	extro2;
	/// <summary>
	/// Holds one entry per matching debrief element, in file order.
	/// </summary>
	public string[]	israeliDebrief;
	public string[]	neutralDebrief;
	public string[]	palestinianDebrief;
	
	/// <summary>
	/// Empty arrays rather than null let AddTextString clone and grow them, and give a mission with
	/// no debriefs a Length of 0.
	/// </summary>
	public MissionInfo() {
		israeliDebrief = new string[0];
		neutralDebrief = new string[0];
		palestinianDebrief = new string[0];
	}

	public static void SetSourceScript(TextAsset source)
	{
		// Assigned before parsing because every error message reads missionSource.name.
		missionSource = source;

		Stream s = XMLHelper.GetStream(source);
		ParseStream(s);

		
	}
	
	static void ParseStream(Stream s)
	{
		XmlTextReader reader = new XmlTextReader(s);
		// With no resolver, external resources referenced by the document are not fetched.
		reader.XmlResolver = null;
		// All whitespace surfaces as Whitespace nodes, which the switch skips.
		reader.WhitespaceHandling = WhitespaceHandling.All;

		// A fresh list on each parse, so calling SetSourceScript again replaces the list instead
		// of appending to it.
		missions = new ArrayList();
		
		// Save whatever tags we extracted
		MissionInfo missionInfo = null;

		reader.Read();
		while(!reader.EOF) {
			switch(reader.NodeType) {
			case XmlNodeType.Element:
				if (reader.Name == "mission") {
					missionInfo = new MissionInfo();
					missions.Add(missionInfo);
					if (reader.HasAttributes) {
						while (reader.MoveToNextAttribute()) {
							if (reader.Name == "id") {
								missionInfo.id = reader.Value;
								break;
							}
						}
					}
					// A missing id is only logged; the record stays in the list.
					if (string.IsNullOrEmpty(missionInfo.id)) {
						Debug.LogError(string.Format("Mission does not have an ID tag. {0}:({1},{2})",
						                             missionSource.name, 
						                             reader.LineNumber, reader.LinePosition),
						               missionSource);
					}
					reader.Read();
				}
				else if (reader.Name == "title") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("Title is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						// Assignment rather than appending, so a second <title> in one mission
						// overrides the first.
						missionInfo.title = innerHTML;
					}
				}
				else if (reader.Name == "p") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("Description is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						// Paragraphs are not wrapped in tags here, unlike in GameMenu: A then B
						// gives AB.
						missionInfo.description += innerHTML; 
					}
				}
				else if (reader.Name == "extro1") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("Extro1 is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						missionInfo.extro1 += innerHTML; 
					}
				}
				else if (reader.Name == "extro2") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("Extro2 is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						missionInfo.extro2 += innerHTML; 
					}
				}
				else if (reader.Name == "israeliDebrief") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("israeliDebrief is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						// Passed by ref because AddTextString replaces the field with a longer
						// array.
						AddTextString(innerHTML, ref missionInfo.israeliDebrief); 
					}
				}
				else if (reader.Name == "neutralDebrief") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("neutralDebrief is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						AddTextString(innerHTML, ref missionInfo.neutralDebrief); 
					}
				}
				else if (reader.Name == "palestinianDebrief") {
					string	innerHTML = XMLHelper.XmlNodeToInnerHTML(reader);
					if (missionInfo == null) {
						Debug.LogError(string.Format("palestinianDebrief is only allowed inside a <Mission> structure. {0}:({1},{2})",
                                                     missionSource.name, 
                                                     reader.LineNumber, reader.LinePosition),
                                       		missionSource);
					} else {
						AddTextString(innerHTML, ref missionInfo.palestinianDebrief); 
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
					// Read steps into the unknown element, so known elements inside it are still
					// processed.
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
			// Reached by node types the switch does not list, such as CDATA or processing
			// instructions; they are logged and passed over.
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
	/// Grows the array by one on each call: with entries [a] and text b, the old array is cloned, a
	/// length-2 array takes over the ref, a is copied to index 0 and b goes to index 1. Each call
	/// copies all earlier entries.
	/// </summary>
	static void AddTextString(String text, ref string[] entries) 
	{
		string[]	oldEntries = entries.Clone() as string[];
		entries = new string[entries.Length+1];
		oldEntries.CopyTo(entries, 0);
		entries[entries.Length-1] = text;

	}
}
