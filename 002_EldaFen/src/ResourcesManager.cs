/*
 * Creates one instance of the ManageResources prefab and keeps it across scene loads; the instance
 * property finds and caches the scene's ResourcesManager.
 */
using UnityEngine;


public class ResourcesManager : MonoBehaviour {
	public GameObject ManageResources;
	
	
	
	//-------------------------------------------------------------------------
	// Singleton instance
	//-------------------------------------------------------------------------	
	private static ResourcesManager s_Instance = null;
	public static ResourcesManager instance
	{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(ResourcesManager)) as ResourcesManager;
				
				if (s_Instance == null){
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}			
			}
			return s_Instance;
		}
	}
	
	void OnApplicationQuit() {
		
		s_Instance = null;
	}
	
	void Awake(){

		// Unity names the copy after the prefab with "(Clone)" appended, so this check prevents a
		// second copy on later scene loads only if the prefab is named ManagedResources.
		if (GameObject.Find ("ManagedResources(Clone)") == null) {		

			if (ManageResources) {			
				GameObject managedResources = Instantiate (ManageResources);
				DontDestroyOnLoad(managedResources);
			}
				
		}
	}
	
	void Start(){
	}
	
	void LoadIcons(){
		
	}
}
