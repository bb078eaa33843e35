using System.Collections;

/// <summary>
/// Storable class interface.
/// </summary>

public interface IStorable
{
	/// <summary>
	/// Set the storable object using raw array list data.
	/// </summary>

	void SetArrayList (ArrayList array);

	/// <summary>
	/// Get an array list that can be saved to disk.
	/// </summary>

	ArrayList GetArrayList ();
}
