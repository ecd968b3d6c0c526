using UnityEngine;

/// <summary>
/// Profile settings kept in PlayerPrefs, saved as they are set.
/// </summary>
public static class PlayerProfile
{
	private const string KEY_LANGUAGE = "PROFILE_LANGUAGE";
	private const string KEY_TERMS = "PROFILE_TERMS_ACCEPTED";

	public static string Language
	{
		get { return PlayerPrefs.GetString(KEY_LANGUAGE, "English"); }
		set { PlayerPrefs.SetString(KEY_LANGUAGE, value); PlayerPrefs.Save(); }
	}

	public static bool TermsAndConditionsAccepted
	{
		get { return PlayerPrefs.GetInt(KEY_TERMS, 0) == 1; }
		set { PlayerPrefs.SetInt(KEY_TERMS, value ? 1 : 0); PlayerPrefs.Save(); }
	}
}
