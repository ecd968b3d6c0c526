using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text table, read on first use from Resources/Localisation (KEY, a tab, the English text, one a
/// line), in the language the profile saved. Every language reads the English text; a missing key
/// gives the key itself.
/// </summary>
public class Localisation {
	
	
	
	private static Localisation _instance;
	public static Localisation instance { get { if( _instance == null ) _instance = new Localisation(); return _instance; } }
	
	public ELanguage Language { get; set; }
	
	private Dictionary<string, string> texts = new Dictionary<string, string>();
	
	
	
	private Localisation() {
		Language = (ELanguage)System.Enum.Parse( typeof( ELanguage ), PlayerProfile.Language );
		
		TextAsset table = Resources.Load( "Localisation" ) as TextAsset;
		foreach( string line in table.text.Split( '\n' ) ) {
			string[] parts = line.TrimEnd( '\r' ).Split( '\t' );
			if( parts.Length == 2 )
				texts[ parts[ 0 ] ] = parts[ 1 ];
		}
	}
	
	public string GetText( string pKey ) {
		string text;
		return texts.TryGetValue( pKey, out text ) ? text : pKey;
	}
}
