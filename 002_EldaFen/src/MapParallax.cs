/*
 * Each LateUpdate, moves this object's x to follow target, multiplied by speed. It also scales x
 * and y by how far the object sits from world x zero.
 */
using UnityEngine;

public class MapParallax : MonoBehaviour
{
    public Transform target;
    public float speed;
    public Range scaleRange;
    public Range scaleDelta;

    private Transform _transform;
    private Vector3 _position;
    private Vector3 _scale;

    private Vector3 originPosition;
    private Vector3 originScale;

    private float offset;

    private void Awake()
    {
        _transform = transform;
        // Captured once, so y and z stay at their Awake values and only x is rewritten.
        _position = _transform.position;
        // Keeps the starting gap to target before the speed factor is applied. For example, self
        // at 10, target moved to 100, speed 0.5 gives x = (100 + 10) * 0.5 = 55.
        offset = _transform.position.x - target.position.x;
        originPosition = _transform.position;
        originScale = _transform.localScale;
    }

    private void LateUpdate()
    {
        // Compute the parallax.
        float targetOffsettedX = target.position.x + offset;
        _position.x = targetOffsettedX * speed;
        _transform.position = _position;

        // Compute the scale.
        float scaleRatio = scaleDelta.Ratio(Mathf.Abs(_transform.position.x));
        // scaleDelta maps |x| to a ratio, and scaleRange turns that ratio into a multiplier. Z
        // scale stays at its original value.
        float scaleMult = scaleRange.Lerp(scaleRatio);
        _scale = originScale;
        _scale.x *= scaleMult;
        _scale.y *= scaleMult;
        _transform.localScale = _scale;
    }
}
