using UnityEngine;
using System.Collections;

/// <summary>
/// A player's profile: name, gender and, per mission id, whether it is available, whether it is
/// done, and the article submitted for it with the paper it was written for.
/// Saved with Store in PlayerPrefs under profileDirectory/profileName/saveName; the saved profile
/// names are kept under profileDirectory, and the last save of a profile under
/// profileDirectory/profileName.
/// </summary>
public class GameProfile
{
	public string profileName;
	public bool male;

	Hashtable available = new Hashtable();
	Hashtable done = new Hashtable();
	Hashtable articles = new Hashtable();
	Hashtable articleTypes = new Hashtable();

	public GameProfile(string name, bool male)
	{
		profileName = name;
		this.male = male;
	}

	public void SetMissionAvailability(string missionId, bool isAvailable)
	{
		available[missionId] = isAvailable;
	}

	public bool IsAvailable(string missionId)
	{
		return available[missionId] != null && (bool)available[missionId];
	}

	public void SetMissionDone(string missionId)
	{
		done[missionId] = true;
	}

	/// <summary>
	/// Keeps the article's lists (IStorable) and the paper selected in QuoteManager.
	/// </summary>
	public void SetMissionArticle(string missionId, Article article)
	{
		articles[missionId] = article.GetArrayList();
		articleTypes[missionId] = QuoteManager.get.GetSelectedPaper();
	}

	/// <summary>
	/// A new Article built from the stored lists, or null when none was submitted.
	/// </summary>
	public Article GetMissionArticle(string missionId)
	{
		ArrayList list = articles[missionId] as ArrayList;
		if (list == null)
		{
			return null;
		}
		Article article = new Article();
		article.SetArrayList(list);
		return article;
	}

	/// <summary>
	/// The paper the mission's article was written for: 0 Palestinian, 1 neutral, 2 Israeli.
	/// </summary>
	public int GetMissionArticleType(string missionId)
	{
		return (int)articleTypes[missionId];
	}

	public void SaveProfile(string saveName)
	{
		Hashtable data = new Hashtable();
		data["profileName"] = profileName;
		data["male"] = male;
		data["available"] = available;
		data["done"] = done;
		data["articles"] = articles;
		data["articleTypes"] = articleTypes;
		PlayerPrefs.SetString(Utilities.profileDirectory + "/" + profileName + "/" + saveName, Store.Freeze(data));
		PlayerPrefs.SetString(Utilities.profileDirectory + "/" + profileName, saveName);
	}

	/// <summary>
	/// The profile saved under saveName, or null if there is none.
	/// </summary>
	public static GameProfile LoadProfile(string name, string saveName)
	{
		string frozen = PlayerPrefs.GetString(Utilities.profileDirectory + "/" + name + "/" + saveName);
		if (frozen == "")
		{
			return null;
		}
		Hashtable data = (Hashtable)Store.Thaw(frozen);
		GameProfile profile = new GameProfile((string)data["profileName"], (bool)data["male"]);
		profile.available = (Hashtable)data["available"];
		profile.done = (Hashtable)data["done"];
		profile.articles = (Hashtable)data["articles"];
		profile.articleTypes = (Hashtable)data["articleTypes"];
		return profile;
	}

	/// <summary>
	/// The name of the profile's last save.
	/// </summary>
	public static string GetLastSave(string name)
	{
		return PlayerPrefs.GetString(Utilities.profileDirectory + "/" + name);
	}

	/// <summary>
	/// The names of the saved profiles, in the order they were added.
	/// </summary>
	public static ArrayList GetProfileList()
	{
		string frozen = PlayerPrefs.GetString(Utilities.profileDirectory);
		if (frozen == "")
		{
			return new ArrayList();
		}
		return (ArrayList)((Hashtable)Store.Thaw(frozen))["profiles"];
	}

	public static void AddProfile(string name)
	{
		ArrayList profiles = GetProfileList();
		if (!profiles.Contains(name))
		{
			profiles.Add(name);
		}
		Hashtable data = new Hashtable();
		data["profiles"] = profiles;
		PlayerPrefs.SetString(Utilities.profileDirectory, Store.Freeze(data));
	}
}
