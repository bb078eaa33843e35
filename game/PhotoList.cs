/*
 * Serves per-mission photo arrays from a PhotoList prefab that the static get property loads
 * lazily from Resources; GetPhotos maps index 0 to mis1Photos through index 5 to mis6Photos.
 */
using UnityEngine;
using System.Linq;
using System;

public class PhotoList : MonoBehaviour
{
	public	Texture[] 	mis1Photos;
	public	Texture		mis1Icon;
	
	public	Texture[] 	mis2Photos;
	public	Texture		mis2Icon;
	
	public	Texture[] 	mis3Photos;
	public	Texture		mis3Icon;
	
	public	Texture[] 	mis4Photos;
	public	Texture	mis4Icon;
	
	public	Texture[] 	mis5Photos;
	public	Texture		mis5Icon;
	
	public	Texture[] 	mis6Photos;
	public	Texture	mis6Icon;
	
	public	Texture[]	slideshow;
	
	// Single shared instance, loaded from Resources on first access.
	static 	PhotoList	s_PhotoList	= null;
	/// <summary>
	/// A shared empty array, returned when no instance loads or the index is outside 0 to 5, so
	/// those cases give an empty array rather than null.
	/// </summary>
	static Texture[]	dummy = new Texture[0];

	static public Texture[] GetPhotos(int missionIdx)
	{
		if (!get)
			return dummy;

		if (missionIdx == 0)
			return get.mis1Photos;
		else if (missionIdx == 1)
			return get.mis2Photos;
		else if (missionIdx == 2)
			return get.mis3Photos;
		else if (missionIdx == 3)
			return get.mis4Photos;
		else if (missionIdx == 4)
			return get.mis5Photos;
		else if (missionIdx == 5)
			return get.mis6Photos;
		
		Debug.LogError ("Unable to find pictures for mission '"+missionIdx+"'");
		return dummy;
	}
	
	static public PhotoList get {
		get {
			if (s_PhotoList == null) {
				// A failed load leaves the cache null, so each later access tries the load again
				// and logs again.
				s_PhotoList = (PhotoList) Resources.Load("Settings/PhotoList", typeof(PhotoList));
				if (s_PhotoList == null) {
					Debug.LogError("Unable to load Resources/Settings/Photolist prefab");
				}
			}
			return s_PhotoList;
		}
	}

	void Start()
	{
		// This is a singleton: If more than one already exists, kill ourselves
		if (PhotoList.get != null && PhotoList.get != this)
			Destroy (gameObject);
		
		// immortalize!
		if (PhotoList.get == this)
		Application.DontDestroyOnLoad(this);
	}
	

}
