/*
 * On Start, replaces itself with a clone of source that takes its position, rotation, scale and
 * parent. It then initialises the clone for levelName and destroys itself.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour
{
    public MapButton source;
    public string levelName;

    private void Awake()
    {
    }

    private void Start()
    {
        MapButton clone = Instantiate(source.gameObject, transform.position, transform.rotation).GetComponent<MapButton>();
        clone.transform.parent = transform.parent;
        clone.transform.localScale = transform.localScale;
        clone.transform.localRotation = transform.localRotation;
        clone.Init(levelName);
        Destroy(gameObject);
    }
}
