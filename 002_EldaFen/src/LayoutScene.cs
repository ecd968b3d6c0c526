/*
 * Bootstrap object: on Awake it destroys its own hierarchy and this component, then loads
 * sceneToLoad. When levelToLoad is set, it first runs Global.Init. With useLoading it waits one
 * second and starts the level through Global; otherwise it records the level and loads the scene
 * directly.
 */
using UnityEngine;

public class LayoutScene : MonoBehaviour {
    public string sceneToLoad;
    public string levelToLoad;
    public bool useLoading;
    void Awake () {
        Transform[] xChildren = GetComponentsInChildren<Transform>();
        for (int i = 0; i < xChildren.Length; i++) GameObject.Destroy(xChildren[i].gameObject);
        // Destroy is deferred to the end of the frame, so the code below still runs.
        Destroy(this);
        
        if (levelToLoad != null && levelToLoad.Length > 0)
        {
            Global.Init();

            if (useLoading)
            {
                GlobalReference.global.Wait(1f, delegate ()
                {
                    GlobalReference.global.Level_Game(levelToLoad);
                });
            }
            else {
                GlobalReference.data.levels.Set(levelToLoad);
                Application.LoadLevel(sceneToLoad);
            }
        }
        else {
            Application.LoadLevel(sceneToLoad);
        }
    }
}
