/*
 * Shared constants: two replace tokens, a download link, and keys for
 * Localisation.instance.GetText, grouped by feature. Lookups use the string values, not the
 * constant names, so renaming a constant is harmless but changing a value breaks the match with
 * the localisation data.
 */
using UnityEngine;

[System.Serializable]
public class Strings 
{
	/// <summary>
	/// Marker substrings, kept distinct from each other so that one text can carry two separate
	/// replace points.
	/// </summary>
	public const string TOKEN_REPLACE_0				= "###";
	public const string TOKEN_REPLACE_1				= "***";

	/// <summary>
	/// A full link used as is, not a localisation key.
	/// </summary>
	public const string GAME_MANUAL_DOWNLOAD_LINK = "http://downloads.example//apps/fruits-chase/fruits-chase-mm.apk";

//Facebook
    public const string FACEBOOK_ACHIEVEMENT_MESSAGE    = "ID_FACEBOOK_ACHIEVEMENT_MESSAGE";
    public const string FACEBOOK_SCORE_MESSAGE          = "ID_FACEBOOK_SCORE_MESSAGE";
    
    public const string FACEBOOK_SUCCESS_TITLE          = "ID_FACEBOOK_SUCCESS_TITLE";
    public const string FACEBOOK_SUCCESS_MESSAGE        = "ID_FACEBOOK_SUCCESS_MESSAGE";

	public const string FACEBOOK_LOGIN_FAILED_MESSAGE   = "ID_FACEBOOK_LOGIN_FAILED_MESSAGE";
    public const string FACEBOOK_LOGIN_SUCCESS_MESSAGE  = "ID_FACEBOOK_LOGIN_SUCCESS_MESSAGE";
    
    public const string FACEBOOK_TIMEOUT_TITLE          = "ID_FACEBOOK_TIMEOUT_TITLE";
    public const string FACEBOOK_TIMEOUT_MESSAGE        = "ID_FACEBOOK_TIMEOUT_MESSAGE";
    
    public const string FACEBOOK_PERMISSIONS_TITLE      = "ID_FACEBOOK_PERMISSIONS_TITLE";
    public const string FACEBOOK_PERMISSIONS_MESSAGE    = "ID_FACEBOOK_PERMISSIONS_MESSAGE";

//Default
    public const string DEFAULT_FAIL_TITLE              = "ID_DEFAULT_FAIL_TITLE";
    public const string DEFAULT_FAIL_MESSAGE            = "ID_DEFAULT_FAIL_MESSAGE";
	public const string DEFAULT_TERMS_FAILED_MESSAGE    = "ID_TermsAndContidtionMessage";
//Leaderboard
    public const string LEADERBOARD_FRINDS_FAIL_TITLE   = "ID_LEADERBOARD_FRINDS_FAIL_TITLE";
    public const string LEADERBOARD_FRIENDS_FAIL_MESSAGE= "ID_LEADERBOARD_FRIENDS_FAIL_MESSAGE";

    public const string VS_LEVEL_PREFIX                 = "ID_VS_LEVEL_PREFIX";

    public const string VS_LEVEL_BONUS                  = "ID_VS_LEVEL_BONUS";
    public const string VS_LEVEL_TUTORIAL               = "ID_VS_LEVEL_TUTORIAL";

// Settings
    public const string RESET_TITLE                     = "ID_RESET_TITLE";
    public const string RESET_MESSAGE                   = "ID_RESET_MESSAGE";

    // Popup Panel Handlers
    public const string QUIT_TITLE                         = "ID_QUIT_TITLE";
    public const string QUIT_MESSAGE                       = "ID_QUIT_MESSAGE";
    
    public const string LOGOUT_TITLE                         = "ID_LOGOUT_TITLE";
    public const string LOGOUT_MESSAGE                       = "ID_LOGOUT_MESSAGE";
    
    // Android Expansion Files
    public const string ANDROID_OBB_ERROR_TITLE                         = "ID_ANDROID_OBB_ERROR_TITLE";
    public const string ANDROID_OBB_ERROR_MESSAGE                       = "ID_ANDROID_OBB_ERROR_MESSAGE";
}
