/*
 * Turns a list of transforms into a fixed list of positions and samples points along it. Make must
 * run before Lerp or Distance, because both read path, which holds the positions as they were when
 * Make ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathObject : MonoBehaviour
{
    public Transform[] points;
    public Vector3[]   path;
    
    
    public virtual void Make()
    {
        int i;
        List<Vector3> positions = new List<Vector3>();
        for (i = 0; i < points.Length; i++)
        {
            positions.Add(points[i].position);
        }
        path = positions.ToArray();
    }
    
    public virtual Vector3 Lerp(float pRatio)
    {
        // Expects pRatio in 0..1, spread evenly over segments by index rather than by length: with
        // 5 points and 0.6, 4*0.6=2.4 gives indices 2 and 3 blended at 0.4.
        int fromIndex = (int)Mathf.Floor((path.Length - 1) * pRatio);
        int toIndex = (int)Mathf.Ceil((path.Length - 1) * pRatio);
        float blend = (path.Length - 1) * pRatio - fromIndex;
        return Vector3.Lerp(path[fromIndex], path[toIndex], blend);
    }
    
    public virtual float Distance()
    {
        return CurveHelper.Path_GetDistance(path);
    }
}
