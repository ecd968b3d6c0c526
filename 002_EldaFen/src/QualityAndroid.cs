/*
 * Maps a range of screen pixel counts to a quality level; Sort compares entries by the range's
 * max.
 */
using System;
using UnityEngine;

[Serializable]
public class QualityAndroid
{
    public Range        pixels;
    public QualityType  quality;
    
    static public int Sort(QualityAndroid pA, QualityAndroid pB)
    {
        return pA.pixels.max.CompareTo(pB.pixels.max);
    }

}
