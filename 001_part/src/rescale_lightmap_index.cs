/*
 * Shifts the lightmap index of every renderer under this object by twice environment_index, so one
 * prefab can use lightmaps further along per environment.
 */
using UnityEngine;

[System.Serializable]
public class rescale_lightmap_index : MonoBehaviour {

	public int environment_index;

	public rescale_lightmap_index() {

	}

	public virtual void Start() {

		var allRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
		 
		if ((environment_index > -1) && (environment_index < 4))
		{
			foreach (Renderer child in allRenderers ) 
			{
				int currIndex = child.transform.GetComponent<Renderer>().lightmapIndex;
				// Index 1 with environment 2 becomes 5; -1 or values of 254 and above are forced
				// to -1.
				if ( currIndex != -1 && currIndex < 254 ) 
				{
					int environmentOffset = environment_index*2;
					child.transform.GetComponent<Renderer>().lightmapIndex = currIndex + environmentOffset;
				}
				else
				{	
					child.transform.GetComponent<Renderer>().lightmapIndex = -1;
				}
			}
		}
		else
		{
			// Values outside 0 to 3 change nothing and only log the object's name.
			print("Ungültiger Environment-Wert für " + this.gameObject.name + "! Muss zwischen 0 und 3 liegen!");
		}
	}
	public virtual void Main() {
	}
}
