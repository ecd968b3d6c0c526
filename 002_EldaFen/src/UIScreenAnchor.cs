/*
 * Pins the object's x and y to a viewport point of a camera and keeps its z. Awake aligns at once
 * if a camera is assigned; otherwise Start looks one up with UnityHelper.FindCameraUpTree and
 * aligns if found. Align can be called again at any time to repeat this.
 */
using UnityEngine;


public class UIScreenAnchor : MonoBehaviour
{
    public    Camera   camera;
    /// <summary>
    /// Viewport coordinates, where (0,0) is the bottom-left and (1,1) the top-right of the camera.
    /// </summary>
    public    Vector2   point = UnityHelper.ALIGNMENT_RATIOS[4];

    private Transform   _transform;
    private Vector3     _position;
    private Vector3     _temp_position = new Vector3();
    
    
    //
    // INTERNAL METHODS
    //
    public void Awake()
    {
        _transform  = this.transform;
        _position   = _transform.position;
        if (this.camera != null)
        {
            Align();
        }
    }
    
    public void Start()
    {
        if (this.camera == null)
        {
            this.camera = UnityHelper.FindCameraUpTree(this.gameObject);
        }
        if (this.camera != null)
        {
            Align();
        }
    }
    
    
    //
    // PUBLIC METHODS
    //

    public void Align()
    {
        if (this.camera != null)
        {
            _temp_position.x    = point.x;
            _temp_position.y    = point.y;
            // ViewportToWorldPoint reads z as the distance from the camera; 0 puts the point on
            // the camera's plane, and only its x and y are used.
            _temp_position.z    = 0;
            _temp_position = camera.ViewportToWorldPoint(_temp_position);
            // The position is read again here, so a z or movement set since Awake is kept.
            _position = this.transform.position;
            _position.x = _temp_position.x;
            _position.y = _temp_position.y;
            this.transform.position = _position;
        }
    }
}
