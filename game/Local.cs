/*
 * Looks up localized text. LoadLanguage parses a "key: value" text asset into a static table.
 * Local.STR[key] reads that table, and Local.GUI[key] caches a GUIContent built from it. A missing
 * key returns "__" plus the key. In the editor outside play mode, each lookup first reloads the
 * table from the scene's LocalizationManager.
 */
using UnityEngine;
using System;
using System.Collections;

public class Local {

    //we cache strings as they are retrieved because unity is a rigorous bitch that will slow to a snail's pace if we use tons of string.Replace and .Split calls
    private static Hashtable localizedStrings;
    private static Local instance;
    
    public class LocalGUI {
        
        private Hashtable elems = new Hashtable();
        /// <summary>
        /// Creates the GUIContent on first access and reuses it after that. A missing key caches
        /// its "__key" text as well.
        /// </summary>
        public GUIContent this[string index] {
            get{
                if(elems[index]==null){ 
                    GUIContent newElem = new GUIContent(Local.STR[index]);
                    elems[index]=newElem;
                    return newElem;
                }else{
                    return (GUIContent)elems[index];
                }
            }
        }
    }

    public static LocalGUI guiInstance = new LocalGUI();
    public string this[string index] {
        get {
            // Outside play mode the table is rebuilt on every access, which also discards the GUI
            // cache.
            if(Application.isEditor && !Application.isPlaying){
                LocalizationManager lsManager = GameObject.FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
                    if(lsManager != null){ //means we were just loaded for the first time, so set things up
                        LoadLanguage(lsManager.stringTable);
                    }else{
                        Debug.LogWarning("Could not find a localization manager in the scene");
                    }
            }

            if (localizedStrings != null && localizedStrings[index] != null) {
                return localizedStrings[index] as string;
            } else {
                if(Application.isEditor) Debug.LogWarning(index+" not found in STR table, perhaps it isn't added to the Strings.txt file");
                return "__" + index;
            }
        }
    }

    public static Local STR {
        get {
            if (instance == null)
                instance = new Local();
            
            return instance;
        }
    }

    public static LocalGUI GUI{
        get{
            return guiInstance;
        }
    }

    public static void LoadLanguage(TextAsset stringTable) {
        localizedStrings = new Hashtable();
        // A fresh LocalGUI drops GUIContent cached from the previously loaded table.
        guiInstance = new LocalGUI();
        string[] lines = stringTable.text.Split('\n');
        int lineNum = 0;
        foreach (string line in lines) {
            lineNum++;
            string prunedLine = line;
            {//remove comments
                // Everything from the first "//" to the end of the line is dropped, including
                // inside a value.
                int commentStart = prunedLine.IndexOf("//");
                if (commentStart != -1) //found a comment
                    prunedLine = prunedLine.Remove(commentStart, prunedLine.Length - commentStart);
            }
            //removing various junk like whitespaces and erroneous commas
            Utilities.Prune(ref prunedLine);
            if (prunedLine != "") {
                // With a limit of 2, "title: a:b" yields the key "title" and the value "a:b".
                string[] keyValue = prunedLine.Split(new char[] { ':' }, 2);
                if (keyValue.Length > 1) {
                    Utilities.Prune(ref keyValue[0]);
                    Utilities.Prune(ref keyValue[1]);
                    // The first occurrence of a key wins; later ones only log a warning. Literal
                    // \n and \t in values become a newline and a tab.
                    if (!localizedStrings.ContainsKey(keyValue[0]))
                        localizedStrings.Add(keyValue[0], keyValue[1].Replace("\\n", "\n").Replace("\\t", "\t"));
                    else
                        Debug.LogWarning(String.Format("Duplicate key in {1} on line {2}, keys must be unique:\n{0}", keyValue[0], stringTable.name, lineNum));
                } else {
                    Debug.LogWarning(String.Format("No ':' found in {0} on line {1}:\n{2}", stringTable.name, lineNum, prunedLine));
                }
            }
        }
    }
}
