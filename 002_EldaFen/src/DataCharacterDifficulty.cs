/*
 * Serializable pairing of a character with a difficulty value.
 */
using System;
using UnityEngine;


[Serializable]
public class DataCharacterDifficulty
{
    public  Character       character;
    public  Difficulty      difficulty;
}
