/*
 * Checks that Store.Freeze and Store.Thaw give back a nested table unchanged, how
 * Utilities.GetKeyboardInput edits a string from typed keys, and how Utilities trims names and
 * lists. The keyboard tests use a small MonoBehaviour whose Update calls GetKeyboardInput each
 * frame, so Host.Type must come before the Step that reads the keys. Same compares Hashtables and
 * ArrayLists by content, recursing through the nesting. It also compares types, so 2 and 2f count
 * as different values.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class StoreInputTests : World
{
	// Reads the keys in Update, as MainMenu and IngameGUI do.
	class Typist : MonoBehaviour
	{
		public string text;
		public int max = 5;
		public bool keepLast;
		public bool changed;
		void Update() { changed = Utilities.GetKeyboardInput(ref text, max, keepLast); }
	}

	static void Same(object expected, object actual)
	{
		// Comparing types first tells int 2 from float 2f and the string "true" from bool true
		// after the round trip.
		Assert.Equal(expected.GetType(), actual.GetType());
		if (expected is Hashtable)
		{
			Hashtable e = (Hashtable)expected, a = (Hashtable)actual;
			Assert.Equal(e.Count, a.Count);
			foreach (DictionaryEntry entry in e)
				Same(entry.Value, a[entry.Key]);
		}
		else if (expected is ArrayList)
		{
			ArrayList e = (ArrayList)expected, a = (ArrayList)actual;
			Assert.Equal(e.Count, a.Count);
			for (int i = 0; i < e.Count; i++)
				Same(e[i], a[i]);
		}
		else
			Assert.Equal(expected, actual);
	}

	[Fact]
	public void Store_RoundTripKeepsNestingTypesAndSpecialCharacters()
	{
		Hashtable inner = new Hashtable();
		inner["g_trust"] = 0.1f;
		inner["empty"] = new Hashtable();
		Hashtable table = new Hashtable();
		// The key and value mix quotes, backslashes, control characters, commas, braces, brackets,
		// colons and non-ASCII letters, all of which must come back unchanged.
		table["odd \"key\", {x:y}"] = "quote \" back \\ line\n\r\ttab, [a]:b} é ✓";
		table["ints"] = new ArrayList { 2, -7, 2f, "i3", "true", true, false, new ArrayList(), inner };
		table["floats"] = new ArrayList { -3.5f, 1e-7f, 123456.8f, 0f };
		table[""] = "";

		Same(table, Store.Thaw(Store.Freeze(table)));
	}

	[Fact]
	public void GetKeyboardInput_AddsBackspacesAndCaps()
	{
		Typist t = Get<Typist>(Make("typist", typeof(Typist)));
		Step();
		Assert.Equal("", t.text);
		Assert.False(t.changed);

		// "\r" adds nothing, so three letters remain and changed is true.
		Host.Type("ab\rc");
		Step();
		Assert.Equal("abc", t.text);
		Assert.True(t.changed);

		// Backspace removes "c", then only "def" fit under the max of 5, giving "abdef"; the "g"
		// is dropped.
		Host.Type("\bdefg");
		Step();
		Assert.Equal("abdef", t.text);

		// A key typed into a full string leaves it as it was, and changed reports false.
		Host.Type("z");
		Step();
		Assert.Equal("abdef", t.text);
		Assert.False(t.changed);

		// Six backspaces on five letters stop at empty without failing, then "q" is added.
		Host.Type("\b\b\b\b\b\bq");
		Step();
		Assert.Equal("q", t.text);
	}

	[Fact]
	public void GetKeyboardInput_KeepLastHoldsTheLastMaxTyped()
	{
		Typist t = Get<Typist>(Make("typist", typeof(Typist)));
		t.max = 9;
		t.keepLast = true;
		// With keepLast the oldest letters drop instead of the new ones: "xxbonus1984" keeps its
		// last 9, "bonus1984".
		Host.Type("xxbonus19");
		Step();
		Host.Type("84");
		Step();
		Assert.Equal("bonus1984", t.text);
		Assert.True(t.changed);
	}

	[Fact]
	public void FormatVarNameAndPrune()
	{
		// FormatVarName trims surrounding whitespace and lowercases.
		Assert.Equal("g_player_level", Utilities.FormatVarName("  G_Player_Level\t"));
		string s = " ,, key: a, b ,\t\r";
		// Prune strips spaces, commas, tabs and returns from both ends only; the comma inside "a,
		// b" stays, and a string made only of those characters becomes empty.
		Utilities.Prune(ref s);
		Assert.Equal("key: a, b", s);
		s = " , ,";
		Utilities.Prune(ref s);
		Assert.Equal("", s);
	}
}
