/*
 * Records earned achievements in the player's saved data and lists those earned but not yet marked
 * awarded. Awake registers the instance as GlobalReference.achievements. Achieve adds a player
 * entry with awarded false and saves. GetUnawarded maps each player entry still false back to its
 * DataAchievement definition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class AchievementManager : MonoBehaviour
{
    public  const   string  ICON_PATH   = "Icons/Achievements/Icon_";
    
    
    
    private void Awake()
    {
        GlobalReference.achievements    = this;
    }
    
    public void Achieve(DataAchievement.Type pAchievement)
    {
        DataAchievement         achievement;
        DataPlayerAchievement   playerAchievement;
        
        achievement = GlobalReference.data.achievements.FromType(pAchievement);
        playerAchievement   = GlobalReference.data.player.Achievements_FromType(pAchievement);
        // Only the first call for a type creates an entry and saves; later calls for the same type
        // find the entry and change nothing.
        if (playerAchievement == null)
        {
            playerAchievement = new DataPlayerAchievement();
            playerAchievement.type    = achievement.type;
            playerAchievement.awarded = false;
            GlobalReference.data.player.achievements.Add(playerAchievement);
            
            GlobalReference.data.Save();
        }
    }
    
    public DataAchievement[]  GetUnawarded()
    {
        int i;
        List<DataAchievement> list;
        
        list                        = new List<DataAchievement>();
        // Walks the player's entries in their stored order, so the result keeps the order in which
        // achievements were earned.
        for (i = 0; i < GlobalReference.data.player.achievements.Count; i++)
        {
            DataAchievement         achievement;
            DataPlayerAchievement   playerAchievement;
            
            playerAchievement   = GlobalReference.data.player.achievements[i];
            achievement         = GlobalReference.data.achievements.FromType(playerAchievement.type);
            // Entries added by Achieve start with awarded false, so they appear here until their
            // flag becomes true.
            if (!playerAchievement.awarded)
            {
                list.Add(achievement);
            }
        }
        return list.ToArray();
    }
}
