using UnityEngine;

/// <summary>
/// The store canvas's menu manager, found by SolderixUI_System through its instance.
/// </summary>
public class JM_DashboardManager : MenuManager {
	private static JM_DashboardManager s_Instance = null;
	public static JM_DashboardManager instance
	{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(JM_DashboardManager)) as JM_DashboardManager;
				
				if (s_Instance == null){
					Debug.Log ("Could not locate an JM_DashboardManager object. \n You have to have exactly one JM_DashboardManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
}
