/*
 * Editor helper run from the component's "DoIt" context menu: it reads Names.txt line by line and
 * writes each line to Names2.txt as a pair.
 */
using UnityEngine;
using System.IO;

public class NPCNameUtil : MonoBehaviour
{
	
	[ContextMenu("DoIt")]
	void WriteNamePairs() {
		using(StreamReader reader = new StreamReader("Names.txt")) {
			using(StreamWriter writer = new StreamWriter("Names2.txt")) {
				string line;
				while((line = reader.ReadLine())  != null) {		
					// A line "A" becomes "A:" followed by four tabs and "A".
					writer.WriteLine(line + ":\t\t\t\t" + line);
				}
			}
		}
	}
	
}
