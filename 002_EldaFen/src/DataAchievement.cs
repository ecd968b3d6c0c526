/*
 * Serializable definition of one achievement: display text, the Type that identifies it, and the
 * evaluation fields that describe what earns it. DataAchievements finds definitions by this Type,
 * and AchievementManager keys player entries by the same value.
 */
using System;
using UnityEngine;


[Serializable]
public class DataAchievement
{
    public  string                      name;
    public  string                      description;
    /// <summary>
    /// Lookup key for FromType and IndexFromType, which return the first match.
    /// </summary>
    public  Type                        type;
    public  EvaluationType               evaluationType;
    public  int                         evaluationCount;
    public  Fruit                       evaluationFruit;
    public  Character                   evaluationCharacter;
    
    
    
    /// <summary>
    /// Unity serializes enum fields as integers, so inserting or reordering members changes the
    /// meaning of values already stored.
    /// </summary>
    public enum Type
    {
        StrawberrySwami,
        MangoMaster,
        OrangeOverlord,
        GripsOfGrapes,
        BananaBoomerang,
        Apprentice,
        Adept,
        Master,
        Flawless,
        Ninja,
        WaxOnWaxOff,
        Strike,
        Pitcher,
        Sensi,
        Already,
        Speedy,
        Gigi,
        Todd,
        Maude,
        Lola,
        Floyd,
        Andy,
        Tristan,
        LhavaTwin,
        UnlockedAndy,
        UnlockedMaude,
    };
    
    public enum EvaluationType
    {
        FruitOnlyVictory,
        AllLevelStarCount,
        MinimumDamage,
        MinimumSwipes,
        MinimumWipes,
        MinimumConsecutiveHits,
        MaximumTime,
        AllLevelsStarCountCharacter,
        AllBonusLevels,
        OneOfEachPowerUp,
        CharacterUnlocked
    }
}
