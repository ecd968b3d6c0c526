/*
 * Serializable analytics settings for one platform: a display name, the platform Analytics matches
 * on, and a Flurry key.
 */
using System;
using UnityEngine;


[Serializable]
public class AnalyticsPlatfrom
{
    public  string              name;
    public  Analytics.Platform  platfrom;
    public  string              flurryKey;
}
