[System.Serializable]
public class DataLevel
{
    //=========================================================================
    //  ENUM TYPE
    //=========================================================================
    
    public enum LevelChapter {
        Park,
        Playground,
        Backstreet,
        Beach,
        Forest,
        Waterfall
    }
    public enum LevelType {
        Normal,
        Bonus
    }
    public enum LevelTutorial {
        None,
        Basic
    }
    
    
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    public string name;                         //The unique level name
    
    public LevelType type;                      //The Type of level to playmode
    public LevelTutorial tutorial;
    
    public LevelChapter chapter;                //The chapter reference this belongs under
    
    /// <summary>
    /// Indexed by (int)Difficulty in DataLevels.difficulty, so the order must follow that enum.
    /// Progression_Full and Progression_Random pair entry j with a three-character list, so no
    /// level may have more than three entries.
    /// </summary>
    public DataLevelDifficulty[] difficulty;    //The diffiucltys for each difficocutly
    public float                 groundHeight;  //The Height of the treadmill necessary to align feet properly
    
    public DataLevelEnvironment  environment;
    public DataLevelPlayer       player;        //Player level data
    public DataLevelAI[]         ai;            //AI data for this level
    
    /// <summary>
    /// Builds a new array on every read, so callers that edit the result in place, like
    /// DataCharacters.Substitute, leave ai unchanged.
    /// </summary>
    public Character[] aiCharacters {
        get {
            Character[] aiChars = new Character[ai.Length];
            for (int i = 0; i < ai.Length; i++) {
                aiChars[i] = ai[i].character;
            }
            
            return aiChars;
        }
    }
}
[System.Serializable]
public class DataLevelAI
{
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    public Character character;                             //The character this data is linked to
    public float     depth;                                 //How close to the player they are standing
    public Range     movement;                              //How far they can move left and right on the treadmill.
    public Range     idle;                                  //The time they can Idle for ( standing still )
    public bool      justPickAndThrow = false;
    public bool      canRunWithFruit = true;                //Whether or not they can move while holding fruit
    public float     probabilityIdle = 0.5f;                //The chance they will idle
    public float     probabilityPickup = 0.5f;              //The chance they will pickup fruit other than their own
    public float     probabilityThrow = 0.5f;               //The chance they will pick throw rather than keep their own fruit
    public float     probabilityDodge = 0.5f;               //The chance they will dodge an incoming enemy fruit 
    public Range     speedMove;                             //The speed they will move
    public float     speedPickup;                           //The time taken an AI will wait before picking up the fruit
    public Range     speedTurn = new Range(120f, 300f);     //The turning speed of the AI
    public Range     throwSpeed;                            //The speed of the throw
    public Range     throwHeight;                           //The height of the throw
    public Range     throwAreaX = new Range(-0.4f, 0.4f);   //The X axis area the AI can throw within
    public Range     throwAreaY = new Range(-0.3f, 0.3f);   //The Y axis area the AI can throw within
    public string[]  throwPatterns;                         //The patters the AI are chooseen from when throwing ( Pattern refers to X and Y point )
    public DataLevelDispenser dispenser;                    //The fruit dispenser the AI can pick up a fruit from
}
[System.Serializable]
public class DataLevelCamera
{
    public float    distance = -7f;
    public float    height = 2.5f;
    public float    pitch = 15f;
    public float    fov = 45f;
    public Range    yaw = new Range(-10, 10);
}
[System.Serializable]
public class DataLevelDifficulty
{
    public float        health;                 //The amount of health
    public float        time;                   //The Max time the level is timed for 
    /// <summary>
    /// Entry 0, 1 and 2 are the scores for one, two and three stars. Progression_Random reads
    /// starScores[stars - 1].
    /// </summary>
    public float[]      starScores = new float[3];     //The amount of score to get for each star
}
[System.Serializable]
public class DataLevelDispenser
{
    public int          count;      //The max ammount of fruit the dispenser with ever have comming from the air!
    public float        spacing;
    
    public float        depth;
    
    public float        fallHeight;
    public float        fallTime;
    
    public Range        range;
    public Range        interval;
    
    public DataLevelFruit[] fruit;
}
[System.Serializable]
public class DataLevelEnvironment
{
    public string       path;
    
    public float        rotation;
    
    public UnityEngine.Vector3      offset;
}
[System.Serializable]
public class DataLevelFruit
{
    public Fruit fruit;
    public float       probability;
}
[System.Serializable]
public class DataLevelPlayer
{
    public DataLevelDispenser       dispenser;          //The dispenser the player gets fruit from
}
[System.Serializable]
public class DataLevels
{
    //=========================================================================
    //  CONST VARS
    //=========================================================================
    
    public const int    LEVEL_TUTORIAL_INDEX = -1;
    /// <summary>
    /// Reserved name: Init adds it to levelNameMap, so a level with this name makes Dictionary.Add
    /// throw. Repeated level names throw there too.
    /// </summary>
    public const string LEVEL_TUTORIAL_NAME = "TUTORIAL";
    public const int    LEVEL_BONUS_COUNT = 6;
    
    
    //=========================================================================
    //  METHODS
    //=========================================================================
    
    public void Init() {
        // levelCount must not exceed levels.Length or this loop throws. Calling Init again
        // rebuilds the map from scratch.
        this.levelNameMap = new System.Collections.Generic.Dictionary<string, int>();
        for (int i = 0; i < this.levelCount; i++) {
            this.levelNameMap.Add(this.levels[i].name, i);
        }
        this.levelNameMap.Add(DataLevels.LEVEL_TUTORIAL_NAME, LEVEL_TUTORIAL_INDEX);
    }
    
    /// <summary>
    /// An unknown name stores int.MinValue, which the level getter cannot index.
    /// </summary>
    public void Set(string pLevelName) {
        this.levelIndex = this.IndexFromName(pLevelName);
    }
    public void Set(int pLevelIndex)
    {
        this.levelIndex = pLevelIndex;
    }

    /// <summary>
    /// Gives -1 for the tutorial and int.MinValue when no level matches. Searches the whole levels
    /// array rather than levelCount entries, and does not use levelNameMap.
    /// </summary>
    public int IndexFromName(string pLevelName) {
        int levelIndex = int.MinValue;
        switch (pLevelName)
        {
            case LEVEL_TUTORIAL_NAME:
            {
                levelIndex = LEVEL_TUTORIAL_INDEX;
                break;
            }
            default:
            {
                for (int i = 0; i < this.levels.Length; i++)
                {
                    if (this.levels[i].name == pLevelName)
                    {
                        levelIndex = i;
                        break;
                    }
                }
                break;
            }
        }
        return levelIndex;
    }
    /// <summary>
    /// Gives null when no level matches.
    /// </summary>
    public DataLevel FromName(string pLevelName) {
        DataLevel data = null;
        switch (pLevelName)
        {
            case LEVEL_TUTORIAL_NAME:
            {
                data = this.tutorial;
                break;
            }
            default:
            {
                for (int i = 0; i < this.levels.Length; i++)
                {
                    if (this.levels[i].name == pLevelName)
                    {
                        data = this.levels[i];
                        break;
                    }
                }
                break;
            }
        }
        return data;
    }
    /// <summary>
    /// Any index other than the tutorial's must lie within levels.
    /// </summary>
    public string NameFromIndex(int pIndex) {
        if (pIndex == LEVEL_TUTORIAL_INDEX)
        {
            return LEVEL_TUTORIAL_NAME;
        }
        return this.levels[pIndex].name;
    }

    /// <summary>
    /// Starting from the tutorial (-1) this gives 0. With levelCount 10 and levelIndex 9, it gives
    /// int.MinValue.
    /// </summary>
    public int GetNext() {
        int next = this.levelIndex + 1;
        return (next >= this.levelCount) ? int.MinValue : next;
    }
    
    
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    [UnityEngine.HideInInspector]
    public int levelIndex = LEVEL_TUTORIAL_INDEX;   //The current level index

    /// <summary>
    /// Every index except LEVEL_TUTORIAL_INDEX reads from levels, so levelIndex must be valid
    /// before this is read.
    /// </summary>
    public DataLevel level {
        get {
            return (this.levelIndex != DataLevels.LEVEL_TUTORIAL_INDEX)
                ? this.levels[this.levelIndex]
                : this.tutorial;
        }
    }
    /// <summary>
    /// Picks the entry for the difficulty of the player's selected character, so it changes when
    /// the character changes.
    /// </summary>
    public DataLevelDifficulty difficulty
    {
        get {
            return this.level.difficulty[(int)GlobalReference.data.player.difficulty];
        }
    }

    //Linking the names in a list to their appropriate level index.
    public System.Collections.Generic.Dictionary<string, int> levelNameMap = new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>
    /// Set separately from levels.Length. Loops bounded by it ignore any levels past it.
    /// </summary>
    public int levelCount;
    public DataLevel[] levels;
    public DataLevel tutorial;
}
