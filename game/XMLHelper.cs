using UnityEngine;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// XML helpers shared by GameMenu, MissionInfo and ArticleHeadline.
/// </summary>
public static class XMLHelper
{
	/// <summary>
	/// Copies the TextAsset text into a stream, rewound, so an XmlTextReader can parse it.
	/// </summary>
	public static Stream GetStream(TextAsset source)
	{
		Stream s = new MemoryStream();
		StreamWriter writer = new StreamWriter(s);
		writer.Write(source.text);
		writer.Flush();
		// Rewind after writing, or the reader would start at the end and see no content.
		s.Seek(0, SeekOrigin.Begin);
		return s;
	}

	// This is a clumsy workaround for C#'s lack of a native "give me the HTML exactly" operator for
	// an XmlTextReader, which C# *really* should have. Rather than have to bother writing my own
	// extension to XmlTextReader, I just read back in the tag and return it.
	static Regex reInnerHTML = new Regex(@"^\s*<([^>]+)>(?<innerHTML>.*)</([^>]+)>\s*$", RegexOptions.Singleline|RegexOptions.IgnoreCase|RegexOptions.Compiled );

	/// <summary>
	/// Returns an empty string and logs when the serialized node does not match the pattern.
	/// </summary>
	public static string XmlNodeToInnerHTML(XmlTextReader reader)
	{
		Match  match = reInnerHTML.Match(XmlNodeToString (reader));
		if (match.Success) {
			return match.Groups["innerHTML"].Value;
		}

		Debug.LogError ("Internal error: Could not extract inner contents of node");
		return "";
	}

	static string XmlNodeToString(XmlTextReader reader)
	{
		Stream strm = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter (strm,  new UTF8Encoding());
		// WriteNode with defattr true copies the current node and all children, advancing the
		// reader past it.
		writer.WriteNode(reader, true);
		writer.Flush ();
		// Rewind so the serialized text can be read back from the start.
		strm.Seek(0, SeekOrigin.Begin);
		StreamReader r = new StreamReader(strm);
		return r.ReadToEnd();
	}
}
