/*
 * Holds the achievement definitions and finds one by Type with a linear scan that stops at the
 * first match.
 */
using System;
using UnityEngine;


[Serializable]
public class DataAchievements
{
    public DataAchievement[]  achievements;
    
    
    
    //
    // PUBLIC METHODS
    //
    public DataAchievement FromType(DataAchievement.Type pAchievementType)
    {
        int                     i;
        DataAchievement         achievement = null;
        
        // Returns null when no entry has the type, and entries after the first match are never
        // reached.
        for (i = 0; i < achievements.Length; i++)
        {
            if (achievements[i].type == pAchievementType)
            {
                achievement = achievements[i];
                break;
            }
        }
        return achievement;
    }
    
    public int IndexFromType(DataAchievement.Type pAchievementType)
    {
        int                     i;
        int                     index = -1;
        
        // Same scan as FromType but returns the position, or -1 when absent; a match in the third
        // entry gives 2.
        for (i = 0; i < achievements.Length; i++)
        {
            if (achievements[i].type == pAchievementType)
            {
                index = i;
                break;
            }
        }
        return index;
    }
}
