/*
 * Writes plain-text log files named file plus ".log". Every public method is Conditional on
 * CONVERSATION_LOG, so without that symbol the calls are removed where they are made. Overloads
 * that take no file have empty bodies and write nothing. Init deletes and recreates the file; each
 * write reopens it for appending and closes it. The shared startOfLine flag decides whether Write
 * timestamps its text. IOExceptions become Unity warnings.
 */
using UnityEngine;
using System.IO;
using System.Diagnostics;

public static class Log  {
    public static string time{
        get{
            // "hh" is a 12-hour clock with no AM/PM marker.
            return System.DateTime.Now.ToString("hh:mm:ss")+": ";
        }
    }

    private const string defaultFile = "GConflict";

    /// <summary>
    /// This flag is shared by all files, so mixing files can misplace timestamps.
    /// </summary>
    private static bool startOfLine = true;

    [Conditional("CONVERSATION_LOG")]
    public static void Init() {
    }

    [Conditional("CONVERSATION_LOG")]
    public static void Init(string file)	{
        UnityEngine.Debug.Log("LOOOOGGGGIIIINNNGGGG: " + file);
        try {
            if(File.Exists(file+ ".log"))
            {
                File.Delete(file + ".log");    
            }
            using(StreamWriter sw = File.CreateText(file+ ".log")) {
                sw.WriteLine(time+"LOG STARTED");
                sw.Close();
                startOfLine = true;
            }
        } catch (IOException e) {
            UnityEngine.Debug.LogWarning(e + " in Log.Init(" + file + ")");
        }
    }
	
    [Conditional("CONVERSATION_LOG")]
    public static void Write(string s) {
    }
    [Conditional("CONVERSATION_LOG")]
    public static void Write(string s, string file) {
        try {
            using( StreamWriter sw = File.AppendText( file+ ".log" ) ) {
                // Write("a") then Write("b") produces "hh:mm:ss: ab" on one line.
                sw.Write((startOfLine?time:"") + s);
                sw.Close();
                startOfLine = false;
            }
        } catch (IOException e) {
            UnityEngine.Debug.LogWarning(e + " in Log.Write(" + s + ", " + file + ")");
        }
    }

    [Conditional("CONVERSATION_LOG")]
    public static void WriteLine(string s) {
    }
    [Conditional("CONVERSATION_LOG")]
    public static void WriteLine(string s, int indentation) {
    }
    [Conditional("CONVERSATION_LOG")]
    public static void WriteLine(string s, string file) {
    }
    [Conditional("CONVERSATION_LOG")]
	public static void WriteLine(string s, int indentation, string file) {
		try {
			using( StreamWriter sw = File.AppendText( file+ ".log" ) ) {
				// WriteLine always adds the timestamp, even after Write left a line open.
				sw.WriteLine(time + GetIndentation(indentation) + s);
				sw.Close();	
                startOfLine = true;
			}
		} catch (IOException e) {
            UnityEngine.Debug.LogWarning(e + " in Log.WriteLine(" + s + ", " + file + ", " + indentation + ")");
		}
	}
	
	/// <summary>
	/// Builds one tab per level, so 2 gives two tabs; zero or a negative number gives an empty
	/// string.
	/// </summary>
	static string GetIndentation(int i) {
		string s = "";
		for(; i > 0; i--) {
			s += "\t";
		}
		return s;
	}
	[Conditional("CONVERSATION_LOG")]
	public static void Space() {
    }
    [Conditional("CONVERSATION_LOG")]
    public static void Space(string file) {
        try {
            using( StreamWriter sw = File.AppendText( file+ ".log" ) ) {
                sw.WriteLine();
                sw.Close();
                startOfLine = true;
            }
        } catch (IOException e) {
            UnityEngine.Debug.LogWarning(e + " in Log.Space(" + file + ")");
        }
    }
}
