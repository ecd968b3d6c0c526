/// <summary>
/// Text languages. None means "the current language" where a language is passed.
/// </summary>
public enum ELanguage {
	None,
	English,
	Myanmar
}
