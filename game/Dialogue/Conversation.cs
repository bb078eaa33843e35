using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Dialogue {
	/// <summary>
	/// A parsed dialogue script: its named cards, and the variables the script reads and writes
	/// while it runs. The format is described in the README (Dialogue scripts).
	/// </summary>
	public class Conversation {
		/// <summary>
		/// Float values keyed by Utilities.FormatVarName names. ConversationManager fills it with
		/// the globals before Run and copies the g_ ones back when Run ends.
		/// </summary>
		public Hashtable variables = new Hashtable();

		/// <summary>
		/// Name of the card the chosen reply leads to, set by GotoCommand; null ends the talk.
		/// </summary>
		public string nextCard;

		private static readonly string[] kOperators = { "eq", "ne", "lt", "le", "gt", "ge" };

		private Hashtable cards = new Hashtable();
		private Card firstCard;
		private ConversationAgent npc;
		// "trust" and the NPC's own "g_<name>_trust" hold the same value.
		private string trustKey;
		private string trustName;

		/// <summary>
		/// Parses the script. A malformed script is logged with its line and leaves no first card,
		/// so Run ends at once.
		/// </summary>
		public Conversation(string script, ConversationAgent npc) {
			this.npc = npc;
			this.trustKey = Utilities.FormatVarName("trust");
			this.trustName = Utilities.FormatVarName("g_" + npc.Name + "_trust");
			try {
				this.Parse(script);
			} catch (XmlException e) {
				// The message names the line and position.
				Debug.LogError("Error in the dialogue script of " + npc.name + ": " + e.Message, npc);
				this.firstCard = null;
			}
		}

		/// <summary>
		/// Yields the first card, then after each SelectReply the card that reply leads to. Ends
		/// when a reply ends the conversation or leads to no card.
		/// </summary>
		public IEnumerator Run() {
			// The manager fills variables after the constructor, so trust is taken here.
			this.variables[this.trustKey] = this.GetVariable(this.trustName);
			Card card = this.firstCard;
			while (card != null) {
				this.nextCard = null;
				yield return card;
				card = this.nextCard != null ? (Card)this.cards[this.nextCard] : null;
			}
		}

		/// <summary>
		/// A missing variable reads as 0.
		/// </summary>
		public float GetVariable(string name) {
			object value = this.variables[name];
			if (value != null) {
				return (float)value;
			}
			return 0f;
		}

		public void SetVariable(string name, float value) {
			if (name == this.trustKey || name == this.trustName) {
				this.variables[this.trustKey] = value;
				this.variables[this.trustName] = value;
			} else {
				this.variables[name] = value;
			}
		}

		/// <summary>
		/// "name = value" strings sorted by name.
		/// </summary>
		public ArrayList GetSortedVariables() {
			ArrayList names = new ArrayList(this.variables.Keys);
			names.Sort(StringComparer.Ordinal);
			ArrayList lines = new ArrayList();
			foreach (string name in names) {
				lines.Add(name + " = " + this.variables[name]);
			}
			return lines;
		}

		private void Parse(string script) {
			XmlTextReader reader = new XmlTextReader(new StringReader(script));
			reader.XmlResolver = null;
			reader.WhitespaceHandling = WhitespaceHandling.None;
			// Each goto's target with the error to throw if no card has that name.
			ArrayList gotos = new ArrayList();
			if (reader.MoveToContent() != XmlNodeType.Element || reader.Name != "script") {
				throw Error(reader, "The script must start with <script>.");
			}
			if (Enter(reader)) {
				while (NextChild(reader)) {
					if (reader.Name != "card") {
						throw Error(reader, "Unknown tag <" + reader.Name + "> in <script>.");
					}
					this.ParseCard(reader, gotos);
				}
			}
			if (this.firstCard == null) {
				throw Error(reader, "The script has no card.");
			}
			foreach (DictionaryEntry entry in gotos) {
				if (!this.cards.Contains(entry.Key)) {
					throw (XmlException)entry.Value;
				}
			}
		}

		private void ParseCard(XmlTextReader reader, ArrayList gotos) {
			string name = Attribute(reader, "name");
			if (this.cards.Contains(name)) {
				throw Error(reader, "There are two cards named '" + name + "'.");
			}
			Card card = new Card(name, this);
			string emotion = reader.GetAttribute("emotion");
			if (emotion != null) {
				card.emotion = emotion;
			}
			this.cards[name] = card;
			if (this.firstCard == null) {
				this.firstCard = card;
			}
			if (Enter(reader)) {
				while (NextChild(reader)) {
					switch (reader.Name) {
					case "line":
						card.line = reader.ReadElementString().Trim();
						break;
					case "quote":
						int newsValue = Integer(reader, "news");
						int israeliAlignment = Integer(reader, "israeli");
						int palestinianAlignment = Integer(reader, "palestinian");
						string flag = reader.GetAttribute("flag");
						flag = flag != null ? Utilities.FormatVarName(flag) : "";
						string author = reader.GetAttribute("author");
						if (author == null) {
							author = "";
						}
						card.quote = new Quote(reader.ReadElementString().Trim(), newsValue, israeliAlignment, palestinianAlignment, flag, author);
						break;
					case "reply":
						card.replies.Add(this.ParseReply(reader, card, gotos));
						break;
					default:
						throw Error(reader, "Unknown tag <" + reader.Name + "> in <card>.");
					}
				}
			}
		}

		private Card.Reply ParseReply(XmlTextReader reader, Card card, ArrayList gotos) {
			Card.Reply reply = new Card.Reply(Attribute(reader, "text"));
			if (Enter(reader)) {
				while (NextChild(reader)) {
					switch (reader.Name) {
					case "if":
						string op = Attribute(reader, "op");
						if (Array.IndexOf(kOperators, op) == -1) {
							throw Error(reader, "Unknown op '" + op + "'; use eq, ne, lt, le, gt or ge.");
						}
						reply.conditions.Add(new Condition(Variable(reader), op, Number(reader, "value")));
						break;
					case "set":
						reply.commands.Add(new SetCommand(Variable(reader), Number(reader, "value")));
						break;
					case "add":
						reply.commands.Add(new AddCommand(Variable(reader), Number(reader, "value")));
						break;
					case "goto":
						string target = Attribute(reader, "card");
						gotos.Add(new DictionaryEntry(target, Error(reader, "There is no card named '" + target + "'.")));
						reply.commands.Add(new GotoCommand(target));
						break;
					case "end":
						reply.commands.Add(new EndCommand());
						break;
					case "event":
						reply.commands.Add(new EventCommand(Attribute(reader, "name")));
						break;
					case "once":
						// The mark hides the reply once taken; "%once" keeps it out of saves.
						string mark = Utilities.FormatVarName("g_" + this.npc.Name + "_" + card.name + "_" + reply.text + "%once");
						reply.conditions.Add(new Condition(mark, "eq", 0f));
						reply.commands.Add(new SetCommand(mark, 1f));
						break;
					default:
						throw Error(reader, "Unknown tag <" + reader.Name + "> in <reply>.");
					}
					reader.Skip();
				}
			}
			return reply;
		}

		/// <summary>
		/// Steps into the element the reader is on; false if it is empty.
		/// </summary>
		private static bool Enter(XmlTextReader reader) {
			bool empty = reader.IsEmptyElement;
			reader.Read();
			return !empty;
		}

		/// <summary>
		/// True while the reader is on a child element; at the closing tag it steps past it.
		/// </summary>
		private static bool NextChild(XmlTextReader reader) {
			XmlNodeType type = reader.MoveToContent();
			if (type == XmlNodeType.Element) {
				return true;
			}
			if (type != XmlNodeType.EndElement) {
				throw Error(reader, "Unexpected " + type + ".");
			}
			reader.Read();
			return false;
		}

		private static string Attribute(XmlTextReader reader, string name) {
			string value = reader.GetAttribute(name);
			if (value == null) {
				throw Error(reader, "<" + reader.Name + "> needs a '" + name + "' attribute.");
			}
			return value;
		}

		private static string Variable(XmlTextReader reader) {
			return Utilities.FormatVarName(Attribute(reader, "var"));
		}

		private static float Number(XmlTextReader reader, string name) {
			float value;
			if (!float.TryParse(Attribute(reader, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				throw Error(reader, "'" + name + "' of <" + reader.Name + "> is not a number.");
			}
			return value;
		}

		/// <summary>
		/// An absent attribute gives 0.
		/// </summary>
		private static int Integer(XmlTextReader reader, string name) {
			string text = reader.GetAttribute(name);
			int value = 0;
			if (text != null && !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
				throw Error(reader, "'" + name + "' of <" + reader.Name + "> is not a whole number.");
			}
			return value;
		}

		private static XmlException Error(XmlTextReader reader, string message) {
			return new XmlException(message, null, reader.LineNumber, reader.LinePosition);
		}
	}
}
