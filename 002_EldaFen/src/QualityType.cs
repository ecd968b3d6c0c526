/*
 * Wraps an index into Unity's quality levels; name gives "UNKNOWN" when the index is past the end.
 */
using System;
using UnityEngine;

[Serializable]
public class QualityType
{
    public int      index;
    
    public string name { get { return index < QualitySettings.names.Length ? QualitySettings.names[index] : "UNKNOWN"; } }
}
