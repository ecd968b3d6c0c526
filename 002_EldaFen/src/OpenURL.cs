using UnityEngine;

public class OpenURL : MonoBehaviour {
    public string URL = string.Empty;

    public void OpenUrl()
    {  
        if (URL != string.Empty && URL != null)
        {
            // Any value starting with "http", including https, passes unchanged.
            if (!URL.StartsWith("http"))
            {
                URL = "http://" + URL;
            }

            Application.OpenURL(URL);
        }
    }
}
