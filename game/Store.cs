using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Turns a Hashtable into a string and back, each value keeping its type. Values may be strings,
/// ints, floats, bools, and Hashtables and ArrayLists of those, nested.
/// Format: "text" (with \" \\ \n \r \t escaped), i12, f0.5, true, false, [a,b] and {key:value,key:value}.
/// </summary>
public static class Store
{
	/// <summary>
	/// A null table throws ArgumentException, and so does any null, double, long or other type
	/// inside it, so store 0.5f, not 0.5.
	/// </summary>
	public static string Freeze(Hashtable table)
	{
		StringBuilder sb = new StringBuilder();
		FreezeValue(sb, table);
		return sb.ToString();
	}

	/// <summary>
	/// Gives back the value Freeze wrote: a Hashtable for a frozen Hashtable.
	/// </summary>
	public static object Thaw(string text)
	{
		int pos = 0;
		object value = ThawValue(text, ref pos);
		// Trailing text throws. No whitespace may come between tokens, because Freeze writes none
		// and ThawValue skips none.
		if (pos != text.Length)
		{
			throw new FormatException("Store: unexpected '" + text[pos] + "' at " + pos);
		}
		return value;
	}

	static void FreezeValue(StringBuilder sb, object value)
	{
		if (value is string)
		{
			sb.Append('"');
			foreach (char c in (string)value)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default: sb.Append(c); break;
				}
			}
			sb.Append('"');
		}
		else if (value is int)
		{
			sb.Append('i').Append(((int)value).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is float)
		{
			// R keeps enough digits for float.Parse to give back the same float.
			sb.Append('f').Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is bool)
		{
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is ArrayList)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (ArrayList)value)
			{
				if (!first)
				{
					sb.Append(',');
				}
				FreezeValue(sb, item);
				first = false;
			}
			sb.Append(']');
		}
		else if (value is Hashtable)
		{
			sb.Append('{');
			bool first = true;
			// Hashtable order is unspecified, so equal tables may freeze to different strings;
			// compare thawed values, not text.
			foreach (DictionaryEntry entry in (Hashtable)value)
			{
				if (!first)
				{
					sb.Append(',');
				}
				FreezeValue(sb, entry.Key);
				sb.Append(':');
				FreezeValue(sb, entry.Value);
				first = false;
			}
			sb.Append('}');
		}
		else
		{
			throw new ArgumentException("Store cannot freeze a value of type " + (value == null ? "null" : value.GetType().Name));
		}
	}

	static object ThawValue(string text, ref int pos)
	{
		// Empty text ends here with a FormatException.
		if (pos >= text.Length)
		{
			throw new FormatException("Store: unexpected end of text");
		}
		char c = text[pos];
		if (c == '"')
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (text[pos] != '"')
			{
				if (text[pos] == '\\')
				{
					pos++;
					switch (text[pos])
					{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					// Any other escaped character stands for itself, which undoes the \" and \\
					// escapes.
					default: sb.Append(text[pos]); break;
					}
				}
				else
				{
					sb.Append(text[pos]);
				}
				pos++;
			}
			pos++;
			return sb.ToString();
		}
		if (c == '[')
		{
			ArrayList list = new ArrayList();
			pos++;
			if (text[pos] == ']')
			{
				pos++;
				return list;
			}
			while (true)
			{
				list.Add(ThawValue(text, ref pos));
				if (text[pos] == ']')
				{
					pos++;
					return list;
				}
				Expect(text, ref pos, ',');
			}
		}
		if (c == '{')
		{
			Hashtable table = new Hashtable();
			pos++;
			if (text[pos] == '}')
			{
				pos++;
				return table;
			}
			while (true)
			{
				object key = ThawValue(text, ref pos);
				Expect(text, ref pos, ':');
				// A key given twice keeps its last value.
				table[key] = ThawValue(text, ref pos);
				if (text[pos] == '}')
				{
					pos++;
					return table;
				}
				Expect(text, ref pos, ',');
			}
		}
		string word = ReadToken(text, ref pos);
		if (word == "true")
		{
			return true;
		}
		if (word == "false")
		{
			return false;
		}
		// Requiring a length above 1 sends a lone i or f to the FormatException below instead of
		// parsing an empty number.
		if (word.Length > 1 && word[0] == 'i')
		{
			return int.Parse(word.Substring(1), CultureInfo.InvariantCulture);
		}
		if (word.Length > 1 && word[0] == 'f')
		{
			return float.Parse(word.Substring(1), CultureInfo.InvariantCulture);
		}
		throw new FormatException("Store: unexpected '" + word + "' before " + pos);
	}

	// A number or a word runs up to the next separator.
	static string ReadToken(string text, ref int pos)
	{
		int start = pos;
		while (pos < text.Length && ",:]}".IndexOf(text[pos]) == -1)
		{
			pos++;
		}
		return text.Substring(start, pos - start);
	}

	static void Expect(string text, ref int pos, char c)
	{
		if (text[pos] != c)
		{
			throw new FormatException("Store: expected '" + c + "' at " + pos);
		}
		pos++;
	}
}
