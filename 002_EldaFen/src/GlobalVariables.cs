using System.Text.RegularExpressions;

public static class GlobalVariables
{
	/// <summary>
	/// Seconds to wait for a server answer before the "Connecting" dialog gives up.
	/// </summary>
	public static float connectionTimeOut = 5f;

	public static Leaderboards.GetType lastLeaderboardType = Leaderboards.GetType.Global;

	/// <summary>
	/// Unicode Myanmar to Zawgyi for the common cases: kinzi goes after its consonant, vowel sign e
	/// and medial ra go before it, and the asat and medial signs take their Zawgyi code points.
	/// Stacked consonants and Zawgyi's alternative glyph forms are not converted.
	/// </summary>
	public static string ConvertToZawgyi(string pText)
	{
		pText = Regex.Replace(pText, "\u1004\u103A\u1039([\u1000-\u1021])", "$1\u1064");
		pText = Regex.Replace(pText, "([\u1000-\u1021]\u1064?[\u103B-\u103E]*)\u1031", "\u1031$1");
		pText = Regex.Replace(pText, "([\u1000-\u1021])\u103C", "\u103C$1");
		// Asat 103A and medials ya, ra, wa, ha (103B-103E) are one code point lower in Zawgyi.
		return Regex.Replace(pText, "[\u103A-\u103E]", m => ((char)(m.Value[0] - 1)).ToString());
	}
}
