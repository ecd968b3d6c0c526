/*
 * At Start, picks a Unity quality level from the screen's pixel count and applies it. It begins
 * with the default level, then takes the quality of the first Android entry whose pixel range
 * contains width times height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QualityManager : MonoBehaviour
{
    public  QualityType                 defaultQuality;
    public  List<QualityIOS>            ios;
    public  List<QualityAndroid>        android;
    public  QualityType                 web;
    
    
    public void Start()
    {
        int i;
        int         level;
        int         pixels;

        level   = defaultQuality.index;
        pixels  = Screen.width * Screen.height;
        
        //
        // Android
        //
        android.Sort(QualityAndroid.Sort);
        android.Reverse();
        for (i = 0; i < android.Count; i++)
        {
            if (android[i].pixels.In(pixels))
            {
                level   = android[i].quality.index;
                break;
            }
        }
        
        // The true argument also applies the expensive changes, such as anti-aliasing.
        QualitySettings.SetQualityLevel(level, true);
        Debug.Log(">> QUALITY SETTING SET (" + level + ") " + QualitySettings.names[level] + " : " + SystemInfo.graphicsMemorySize + "mb, " + pixels + "px");
    }
}
