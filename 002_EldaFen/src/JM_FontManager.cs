/*
 * Scene singleton that holds a Unicode font and a Myanmar font for other code to reach through
 * instance.
 */
using UnityEngine;
using EldaFen;

public class JM_FontManager : MonoBehaviour {
	public Font unityFontUnicode;
	public Font unityFontMyanmar;
	
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; if none exists, it logs and returns
	/// null.
	/// </summary>
	public static JM_FontManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (JM_FontManager)) as JM_FontManager;
				if (s_Instance == null) {
					Debug.Log("Could not locate an JM_FontManager object. \n You have to have exactly one JM_FontManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	private static JM_FontManager s_Instance = null;
}
