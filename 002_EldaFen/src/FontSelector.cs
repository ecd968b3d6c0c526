using UnityEngine;

/// <summary>
/// A text label. SetText keeps the text (translated when it is a Localisation key) and picks the
/// font of its language; a translated text is translated again on "OnLanguageChanged". Unity's
/// Awake and Start forward to the overridable Awaked and Started.
/// </summary>
public class FontSelector : MonoBehaviour
{
	public string text = string.Empty;
	public Font font;

	// The key of a translated text, or null, and the language it was asked in.
	private string key;
	private ELanguage language;

	protected virtual void Awaked(){}

	protected virtual void Started(){}

	void Awake()
	{
		Messenger<bool>.AddListener("OnLanguageChanged", Event_Language_Changed);
		Awaked();
	}

	void Start(){ Started(); }

	void OnDestroy()
	{
		Messenger<bool>.RemoveListener("OnLanguageChanged", Event_Language_Changed);
	}

	/// <summary>
	/// pLanguage None means the current language. The text is shown as given: Myanmar literals in
	/// the code are already in the Zawgyi encoding of the Myanmar font.
	/// </summary>
	public void SetText(string pText, bool pLocalise = false, ELanguage pLanguage = ELanguage.None)
	{
		key = pLocalise ? pText : null;
		language = pLanguage;

		text = pLocalise ? Localisation.instance.GetText(pText) : pText;

		if (pLanguage == ELanguage.None)
		{
			pLanguage = Localisation.instance.Language;
		}
		if (JM_FontManager.instance != null)
		{
			font = pLanguage == ELanguage.Myanmar ? JM_FontManager.instance.unityFontMyanmar : JM_FontManager.instance.unityFontUnicode;
		}
	}

	private void Event_Language_Changed(bool pChanged)
	{
		if (key != null)
		{
			SetText(key, true, language);
		}
	}
}
