/*
 * Fills text templates with values. The constructor splits the source text once into a list of
 * literal pieces and placeholders. Run joins them, looking each placeholder up in the caller's
 * Hashtable. If the key is not there it tries the built-in keys, and if it is still not found the
 * placeholder text is written back unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

public class TemplateParser{
	/// <summary>
	/// The \G anchor makes each match start exactly where the previous one ended. Tokens are
	/// ${name} with its inner spaces trimmed, $word, plain text, and \$, which gives a literal
	/// dollar sign.
	/// </summary>
	static Regex megaRegex = new Regex("\\G(\\${\\s*(?<param>[^}]*?)\\s*}|\\$\\s*(?<shortParam>\\w+)|(?<value>[^\\$\\\\]+|\\\\(?!\\$)|\\$(?!\\s*[{\\w]))|(?<escape>\\\\\\$))", RegexOptions.Compiled | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
	ArrayList template;
	static Hashtable internalKeys;
	
	public TemplateParser(object source){
		string sourceText = source.ToString();
		int pos=0;
		
		// The built-in keys are static and rebuilt by every constructor, so all instances share
		// them.
		internalKeys = new Hashtable();
		internalKeys["HTMLBASE"] = string.Format("file://{0}/HTML/", Application.dataPath);
		
		template = new ArrayList();
		Match m = megaRegex.Match(sourceText, pos);
		while(m.Success){
			// Parsing stops at the first position where no token matches, and any text after that
			// point is not added.
			pos += m.Length;
			if(m.Groups["param"].Success){
				template.Add(new TPKey(m.Groups["param"].Value));
			}else if(m.Groups["shortParam"].Success){
				template.Add(new TPShortKey(m.Groups["shortParam"].Value));
			}else if(m.Groups["value"].Success){
				template.Add(new TPValue(m.Groups["value"].Value));
			}else if(m.Groups["escape"].Success){
				template.Add(new TPValue("$"));
			}
			m = megaRegex.Match(sourceText, pos);
		}
	}

	/// <summary>
	/// For example, "Hi $name" with name set to Ann gives "Hi Ann", while an unknown ${ x } is
	/// written back as "${x}".
	/// </summary>
	public string Run(Hashtable h){
		StringBuilder sb = new StringBuilder();
		foreach(TPKeyValue t in template){
			sb.Append(t[h]);
		}
		return sb.ToString();
	}
	public string Run(){
		return this.Run(new Hashtable());
	}

	/// <summary>
	/// Each static call parses the source again.
	/// </summary>
	static public string Run(object s){
		TemplateParser tp = new TemplateParser(s);
		return tp.Run(new Hashtable());
	}
	
	static public string Run(object s, Hashtable h){
		TemplateParser tp = new TemplateParser(s);
		return tp.Run(h);
	}

	interface TPKeyValue{
		object this[Hashtable h]{get;}
	}
	class TPKey : TPKeyValue{
		string key;
		public TPKey(string s){
			key = s;
		}
		public object this[Hashtable h]{
			get{
				// A key stored with a null value is treated the same as a missing key.
				object ret = h[key];
				if(ret != null){
					// ${key} renders the detailed HTML form, while $key in TPShortKey renders the
					// short form.
					if(ret is IRendersHTML){
						return (ret as IRendersHTML).htmlDetailed;
					}else{
						return ret;
					}
				}else{
					if(TemplateParser.internalKeys[key] != null){
						return TemplateParser.internalKeys[key];
					}else{
						return "${" + key + "}";
					}
				} 
			}
		}
	}
	class TPShortKey : TPKeyValue{
		string key;
		public TPShortKey(string s){
			key = s;
		}
		public object this[Hashtable h]{
			get{
				object ret = h[key];
				if(ret != null){
					if(ret is IRendersHTML){
						return (ret as IRendersHTML).html;
					}else{
						return ret;
					}
				}else{
					if(TemplateParser.internalKeys[key] != null){
						return TemplateParser.internalKeys[key];
					}else{
						return "$" + key;
					}
				} 
			}
		}
	}
	class TPValue : TPKeyValue{
		object value;
		public TPValue(object s){
			value = s;
		}
		public object this[Hashtable h]{get{ return value; }}
	}
}
