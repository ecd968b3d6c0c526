using UnityEngine;
using System.Collections.Generic;

public class PathObject : MonoBehaviour
{
    public Transform[] points;
    public Vector3[]   path;
    
    
    public virtual void Make()
    {
        int i;
        List<Vector3> vector3S = new List<Vector3>();
        for (i = 0; i < points.Length; i++)
        {
            vector3S.Add(points[i].position);
        }
        path = vector3S.ToArray();
    }
    
    /// <summary>
    /// Maps pRatio in 0..1 onto the points made by Make(); a value outside that range indexes past
    /// the array. With 5 points and 0.6: 4 * 0.6 = 2.4, so it blends path[2] toward path[3] by 0.4.
    /// </summary>
    public virtual Vector3 Lerp(float pRatio)
    {
        Vector3 vector3;
        int num = (int)Mathf.Floor((float)(path.Length - 1) * pRatio);
        int num1 = (int)Mathf.Ceil((float)(path.Length - 1) * pRatio);
        float single = (float)((path.Length - 1) * pRatio) - (float)num;
        vector3 = Vector3.Lerp(path[num], path[num1], single);
        return vector3;
    }
    
    public virtual float Distance()
    {
        return CurveHelper.Path_GetDistance(path);
    }
}
