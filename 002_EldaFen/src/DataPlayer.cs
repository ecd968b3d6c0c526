/// <summary>
/// Holds the player's saved state (identity, settings, per-level progression records, achievements
/// and a map snapshot) and answers progression queries over it. Most queries group records by
/// difficulty rather than by character. Each record's character goes through GetDifficulty on the
/// global characters table and is compared with the requested character's difficulty, so characters
/// that share a difficulty share progress. Level lists are read through GlobalReference.data, so
/// that manager must be registered first. SetDefaults builds a fresh profile, and the two fill
/// methods build progress on top of it and save.
/// </summary>
[System.Serializable]
public class DataPlayer {
    //=========================================================================
    //  CONST VARIABLES
    //=========================================================================
    
    public const float DEFAULT_VOLUME_FX = 0.8f;
    public const float DEFAULT_VOLUME_MUSIC = 0.5f;
    
    
    //=========================================================================
    //  METHODS
    //=========================================================================
    
    public void Facebook_SetPlayer(string pFBID, string pName)
    {
        // Only the first non-empty Facebook id is kept. If one is already stored, or the incoming
        // id is null or empty, nothing changes. Otherwise the id and name are stored,
        // facebookSwitchPending is raised, and the leaderboards are asked to switch, with the
        // callback only logging the outcome. From then on the id property returns the Facebook id
        // instead of uid.
        if (this.fbid == null || this.fbid == string.Empty)
        {
            if (pFBID != null && pFBID != string.Empty)
            {
                this.fbid = pFBID;
                this.name = pName;
                this.facebookSwitchPending = true;
                GlobalReference.leaderboards.Switch((bool pSuccess) => {
                    UnityEngine.Debug.Log("UID Rename complete with result " + pSuccess);
                });
            }
        }
    }
	
	/// <summary>
	/// Accepts graph data in either of two shapes: a LitJson JsonData, or a Dictionary&lt;string,
	/// object&gt; whose "data" entry is a list of per-user dictionaries. Both shapes fill the same
	/// list from each user's "id", and the result replaces facebookFriends as a whole rather than
	/// adding to it.
	/// </summary>
	public void Facebook_SetFriends(object pGraphData) {
		System.Collections.Generic.List<string>	friends = new System.Collections.Generic.List<string>();
        LitJson.JsonData graphData = pGraphData as LitJson.JsonData;
        System.Collections.Generic.Dictionary<string, object> dictData = pGraphData as System.Collections.Generic.Dictionary<string, object>;
        if (dictData != null) {
            System.Collections.Generic.List<object> metroData = dictData["data"] as System.Collections.Generic.List<object>;
            for (int i = 0; i < metroData.Count; i++) {
                System.Collections.Generic.Dictionary<string, object> metroUserData = metroData[i] as System.Collections.Generic.Dictionary<string, object>;
                // The as-cast gives null for a non-string id, and such users are skipped.
                string userId = metroUserData["id"] as string;
                if (userId != null) {
                    friends.Add(userId);
                }
            }
        }
        if ( graphData != null ) {
			for ( int i = 0; i < graphData[ "data" ].Count; i++ ) {
				LitJson.JsonData user = graphData[ "data" ][ i ];
				string uid = user[ "id" ].ToString();
				if ( uid != null ) {
					friends.Add( uid );
				}
			}
		}
		
		this.facebookFriends = friends.ToArray();
	}
	
	/// <summary>
	/// Builds JSON array text with the player's fbid first and each friend id after it, each in
	/// double quotes; for example fbid A with friends B and C gives ["A","B","C"].
	/// </summary>
	public string Facebook_GetFriends() {
		string output = string.Empty;
		
		for ( int i = 0; i < this.facebookFriends.Length; i++ ) {
			output += ",\"" + this.facebookFriends[ i ] + "\"";
		}
		output = "[\"" + this.fbid + "\"" + output + "]";
		
		return output;
	}
    
    #region Level Progression
    
    /// <summary>
    /// Matches on both level name and exact character, not on difficulty, and returns the first
    /// such record or null.
    /// </summary>
    public DataPlayerProgression Progression_FromName(string pLevelName, Character pCharacter)
    {
        DataPlayerProgression progressionFrom = null;
        for (int i = 0; i < this.progression.Count; i++)
        {
            if (this.progression[i].levelName == pLevelName && this.progression[i].character == pCharacter)
            {
                progressionFrom = this.progression[i];
                break;
            }
        }
        return progressionFrom;
    }
    /// <summary>
    /// Among records for this level whose character has the same difficulty as pCharacter, returns
    /// the one with the highest totalScore. The strict comparison keeps the earlier record on a
    /// tie. Because the running best starts at 0, records totalling 0 or less are never chosen, and
    /// with only such records the result is null. Example: totals 0, 120, 120 pick the second
    /// record.
    /// </summary>
    public DataPlayerProgression Progression_BestFromName(string pLevelName, Character pCharacter)
    {
        DataPlayerProgression progressionBest = null;
        int progressionBestScore = 0;
        Difficulty characterDifficulty = GlobalReference.data.characters.GetDifficulty(pCharacter);

        for (int i = 0; i < this.progression.Count; i++)
        {
            Difficulty progressionDifficulty = GlobalReference.data.characters.GetDifficulty(this.progression[i].character);
            if (progressionDifficulty == characterDifficulty) {
                if (this.progression[i].levelName == pLevelName && progressionBestScore < this.progression[i].totalScore)
                {
                    progressionBest = this.progression[i];
                    progressionBestScore = this.progression[i].totalScore;
                }
            }
        }
        return progressionBest;
    }

    /// <summary>
    /// Scans levels in order and keeps the last index that has any record of the same difficulty,
    /// without checking for gaps: records for levels 0 and 3 only give 3. The break leaves only the
    /// inner loop. Returns -1 when no level matches.
    /// </summary>
    public int Progression_HighestCompletedIndex(Character pCharacter)
    {
        int completedIndex = -1;
        Difficulty characterDifficulty = GlobalReference.data.characters.GetDifficulty(pCharacter);
        for (int i = 0; i < GlobalReference.data.levels.levelCount; i++)
        {
            for (int j = 0; j < this.progression.Count; j++)
            {
                Difficulty progressionDifficulty = GlobalReference.data.characters.GetDifficulty(this.progression[j].character);
                if (characterDifficulty == progressionDifficulty) {
                    if (this.progression[j].levelName == GlobalReference.data.levels.levels[i].name)
                    {
                        completedIndex = i;
                        break;
                    }
                }
            }
        }
        return completedIndex;
    }

    /// <summary>
    /// Sums the best totalScore of each distinct level name across all characters and difficulties.
    /// When a higher record turns up for a level already seen, the old best is subtracted and the
    /// new one added. Example: L1 100, L1 150, L2 50 runs 100, then 150, then 200.
    /// </summary>
    public int Progression_TotalScore()
    {
        int totalScore = 0;
        System.Collections.Generic.Dictionary<string, int> levelScoreMap = new System.Collections.Generic.Dictionary<string, int>();
        for (int i = 0; i < this.progression.Count; i++)
        {
            if (levelScoreMap.ContainsKey(this.progression[i].levelName))
            {
                if (levelScoreMap[this.progression[i].levelName] < this.progression[i].totalScore)
                {
                    totalScore -= levelScoreMap[this.progression[i].levelName];
                    levelScoreMap[this.progression[i].levelName] = this.progression[i].totalScore;
                    totalScore += this.progression[i].totalScore;
                }
            }
            else 
            {
                levelScoreMap.Add(this.progression[i].levelName, this.progression[i].totalScore);
                totalScore += this.progression[i].totalScore;
            }
        }
        return totalScore;
    }


    /// <summary>
    /// For Lhava, the result is the largest GetMinStars value among the seven other characters. For
    /// any other character, it is that character's own value.
    /// </summary>
    public int Progression_MinimumStars(Character pCharacter, Difficulty pDifficulty, string[] pLevelExclusions)
    {
        if (pCharacter == Character.Lhava) {
            int maxScore = 0;
            
            int maxGiGiStar = this.GetMinStars(Character.Gigi);
            int maxToddStar = this.GetMinStars(Character.Todd);
            int maxLolaStar = this.GetMinStars(Character.Lola);
            int maxFloydStar = this.GetMinStars(Character.Floyd);
            int maxTristanStar = this.GetMinStars(Character.Tristan);
            int maxMaudeStar = this.GetMinStars(Character.Maude);
            int maxAndyStar = this.GetMinStars(Character.Andy);
            
            maxScore = UnityEngine.Mathf.Max(new int[] { maxGiGiStar, maxToddStar, maxLolaStar, maxFloydStar, maxTristanStar, maxMaudeStar, maxAndyStar });
            
            UnityEngine.Debug.Log(string.Format("GiGi : {0}, Todd : {1}, Lola : {2}, Floyd : {3}, Tristan : {4}, Maude : {5}, Andy : {6}", maxGiGiStar, maxToddStar, maxLolaStar, maxFloydStar, maxTristanStar, maxMaudeStar, maxAndyStar));
            UnityEngine.Debug.Log("Max stars received : " + maxScore);
            
            return maxScore;
        }
        
        return this.GetMinStars(pCharacter);
    }
    /// <summary>
    /// Returns the lowest star count among the best records of every level for pCharacter's
    /// difficulty, read through the global player rather than this instance. A level with no
    /// qualifying record forces 0 at once. Example: best stars 3, 2, 3 give 2. With no levels, the
    /// starting 1000 is returned.
    /// </summary>
    private int GetMinStars(Character pCharacter)
    {
        DataLevels data = GlobalReference.data.levels;
        int minStars = 1000;
        for (int i = 0; i < data.levelCount; i++) {
            string levelName = data.levels[i].name;
            DataPlayerProgression progression = GlobalReference.data.player.Progression_BestFromName(levelName, pCharacter);
            if (progression != null) {
                if (minStars > progression.stars) {
                    minStars = progression.stars;
                }
            }
            else {
                minStars = 0;
                break;
            }
        }
        return minStars;
    }
    
    /// <summary>
    /// Adds the stars of every record, so a level played with several characters counts once per
    /// record.
    /// </summary>
    public int Progression_TotalStars() {
        int totalStars = 0;
        for (int i = 0; i < this.progression.Count; i++) {
            totalStars += this.progression[i].stars;
        }
        return totalStars;
    }

    /// <summary>
    /// Counts Bonus-type levels that have at least one record from any character; several records
    /// on one level still count once.
    /// </summary>
    public int Progression_BonusLevelsPlayed()
    {
        int bonusPlayed = 0;
        for (int i = 0; i < GlobalReference.data.levels.levelCount; i++)
        {
            if (GlobalReference.data.levels.levels[i].type == DataLevel.LevelType.Bonus)
            {
                for (int j = 0; j < this.progression.Count; j++)
                {
                    if (this.progression[j].levelName == GlobalReference.data.levels.levels[i].name)
                    {
                        bonusPlayed++;
                        break;
                    }
                }
            }
        }
        return bonusPlayed;
    }

    /// <summary>
    /// A level is ready when its index is at most one past the highest completed index, where a
    /// Bonus level directly after the highest completed one counts as completed. Example: highest 2
    /// with level 3 Bonus makes indexes up to 4 ready. With nothing completed, only index 0 and
    /// below are ready, including the tutorial index -1.
    /// </summary>
    public bool Progression_IsReady(int pLevelIndex, Character pCharacter)
    {
        bool result = false;
        int highestCompletedIndex = this.Progression_HighestCompletedIndex(pCharacter);

        if (highestCompletedIndex >= 0)
        {
            if (highestCompletedIndex + 1 < GlobalReference.data.levels.levelCount && GlobalReference.data.levels.levels[highestCompletedIndex + 1].type == DataLevel.LevelType.Bonus)
            {
                highestCompletedIndex++;
            }
            result = pLevelIndex <= highestCompletedIndex + 1;
        }
        else if (highestCompletedIndex < 0)
        {
            result = pLevelIndex <= 0;
        }

        return result;
    }

    /// <summary>
    /// Starts from the highest completed index, steps over one Bonus level directly after it, then
    /// moves one further if that stays inside levelCount. Example with 5 levels: highest 1 with
    /// level 2 Bonus gives 3, and highest 4 stays 4. With nothing completed, the result is 0.
    /// </summary>
    public int Progression_GetNextPlayable(Character pCharacter)
    {
        int nextPlayable = this.Progression_HighestCompletedIndex(pCharacter);
        if (nextPlayable >= 0)
        {
            // Check for bonus
            if (nextPlayable + 1 < GlobalReference.data.levels.levelCount && GlobalReference.data.levels.levels[nextPlayable + 1].type == DataLevel.LevelType.Bonus)
            {
                nextPlayable++;
            }
            
            if (nextPlayable + 1 < GlobalReference.data.levels.levelCount)
            {
                nextPlayable++;
            }
        }
        else if (nextPlayable < 0)
        {
            nextPlayable = 0;
        }
        return nextPlayable;
    }
    
    #region Map Delta

    /// <summary>
    /// Returns records of pCharacter's difficulty whose level has no map entry of the same
    /// difficulty, that is, records not yet reflected in map.
    /// </summary>
    public System.Collections.Generic.List<DataPlayerProgression> Progression_GetMapDelta(Character pCharacter)
    {
        bool match = false;
        System.Collections.Generic.List<DataPlayerProgression> progressionDelta = new System.Collections.Generic.List<DataPlayerProgression>();
        Difficulty characterDifficulty = GlobalReference.data.characters.GetDifficulty(pCharacter);

        for (int i = 0; i < this.progression.Count; i++)
        {
            match = false;
            Difficulty progressionDifficulty = GlobalReference.data.characters.GetDifficulty(this.progression[i].character);
            if (progressionDifficulty == characterDifficulty) {
                for (int j = 0; j < this.map.Length; j++)
                {
                    Difficulty mapDifficulty = GlobalReference.data.characters.GetDifficulty(this.map[j].character);
                    if (mapDifficulty == characterDifficulty && this.map[j].levelName == this.progression[i].levelName)
                    {
                        match = true;
                        break;
                    }
                }
                if (!match)
                {
                    progressionDelta.Add(this.progression[i]);
                }
            }
        }

        return progressionDelta;
    }

    /// <summary>
    /// Returns the map entries whose character shares pCharacter's difficulty, in stored order.
    /// </summary>
    public System.Collections.Generic.List<DataPlayerProgression> Progression_GetMap(Character pCharacter)
    {
        System.Collections.Generic.List<DataPlayerProgression> map = new System.Collections.Generic.List<DataPlayerProgression>();
        Difficulty characterDifficulty = GlobalReference.data.characters.GetDifficulty(pCharacter);
        for (int i = 0; i < this.map.Length; i++)
        {
            Difficulty mapDifficulty = GlobalReference.data.characters.GetDifficulty(this.map[i].character);
            if (mapDifficulty == characterDifficulty)
            {
                map.Add(this.map[i]);
            }
        }
        return map;
    }
    #endregion
    
    /// <summary>
    /// Replaces the profile with defaults, including a new uid, then adds a three-star record for
    /// every difficulty entry of every level, scored at the third star threshold. Difficulty entry
    /// j is paired with the j-th of the three listed characters, so levels must have at most three
    /// entries. The map is emptied and the result saved through pData.
    /// </summary>
    public void Progression_Full(DataManager pData)
    {
        Character[] loadCharacters = new Character[] { Character.Gigi, Character.Floyd, Character.Andy };
        this.SetDefaults();
        this.hasSeenTutorial = true;
        this.launchCount = 10;
        for (int i = 0; i < pData.levels.levelCount; i++)
        {
            for (int j = 0; j < pData.levels.levels[i].difficulty.Length; j++)
            {
                DataPlayerProgression data = new DataPlayerProgression();
                data.character = loadCharacters[j];
                data.health = pData.levels.levels[i].difficulty[j].health;
                data.score = (int)pData.levels.levels[i].difficulty[j].starScores[2];
                data.time = (int)pData.levels.levels[i].difficulty[j].time;
                data.levelName = pData.levels.levels[i].name;
                data.scoreBonus = 0;
                data.stars = 3;
                this.progression.Add(data);
                UnityEngine.Debug.Log(data.levelName + " : " + data.character);
            }
        }
        this.map = new DataPlayerProgression[0];
        pData.Save();
    }
    /// <summary>
    /// Works like Progression_Full, except that levels named in pExceptions get no records and each
    /// record gets a random star count, scored at that star's threshold.
    /// </summary>
    public void Progression_Random(DataManager pData, string[] pExceptions)
    {
        Character[] loadCharacters = new Character[] { Character.Gigi, Character.Floyd, Character.Andy };
        System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>(pExceptions);
        this.SetDefaults();
        this.hasSeenTutorial = true;
        this.launchCount = 10;
        for (int i = 0; i < pData.levels.levelCount; i++)
        {
            if (!exceptions.Contains(pData.levels.levels[i].name))
            {
                for (int j = 0; j < pData.levels.levels[i].difficulty.Length; j++)
                {
                    // Integer Random.Range excludes its upper bound, so this yields 1 to 3 and the
                    // clamp keeps that range; stars-1 then indexes starScores.
                    int stars = UnityEngine.Mathf.Clamp(UnityEngine.Random.Range(1, 4), 1, 3);
                    DataPlayerProgression data = new DataPlayerProgression();
                    data.character = loadCharacters[j];
                    data.health = pData.levels.levels[i].difficulty[j].health;
                    data.score = (int)pData.levels.levels[i].difficulty[j].starScores[stars-1];
                    data.time = (int)pData.levels.levels[i].difficulty[j].time;
                    data.levelName = pData.levels.levels[i].name;
                    data.scoreBonus = 0;
                    data.stars = stars;
                    this.progression.Add(data);
                    UnityEngine.Debug.Log(data.levelName + " : " + data.character);
                }
            }
        }
        this.map = new DataPlayerProgression[0];
        pData.Save();
    }
    
    #endregion
    
    #region Achievements
    
    /// <summary>
    /// Returns the first stored achievement of that type, or null if none was recorded.
    /// </summary>
    public DataPlayerAchievement Achievements_FromType(DataAchievement.Type pAchievementType)
    {
        DataPlayerAchievement achievement = null;
        for (int i = 0; i < this.achievements.Count; i++)
        {
            if (this.achievements[i].type == pAchievementType)
            {
                achievement = this.achievements[i];
                break;
            }
        }
        return achievement;
    }
    
    #endregion
    
    /// <summary>
    /// Saves through the global manager, so it runs only after GlobalReference.data is set and the
    /// player has been loaded, as Awake arranges.
    /// </summary>
    public void Event_Launch()
    {
        this.launchCount++;
        GlobalReference.data.Save();
    }

    /// <summary>
    /// Resets identity, settings and the progression and achievement lists; map, mapLevelIndex and
    /// the friend list are left unchanged. Clearing fbid makes id fall back to the newly generated
    /// uid. Seven characters are unlocked, and Lhava is not among them.
    /// </summary>
    public void SetDefaults()
    {
        string defaultName = "Anonymous";
        this.character = Character.Gigi;
        this.name = defaultName;
        this.fbid = null;
        this.uid = MathHelper.UniqueID();
        this.launchCount = 0;
        this.hasSeenTutorial = false;
        this.unlockedCharacters = new System.Collections.Generic.List<Character>(new Character[] { Character.Gigi, Character.Todd, Character.Lola, Character.Floyd, Character.Tristan, Character.Maude, Character.Andy });
        this.facebookSwitchPending = false;

        this.progression = new System.Collections.Generic.List<DataPlayerProgression>();
        this.achievements = new System.Collections.Generic.List<DataPlayerAchievement>();

        this.volumeFX = DataPlayer.DEFAULT_VOLUME_FX;
        this.volumeMusic = DataPlayer.DEFAULT_VOLUME_MUSIC;
    }

    /// <summary>
    /// Derived from the selected character, so it changes whenever character changes; characters
    /// missing from the table give Easy.
    /// </summary>
    public Difficulty difficulty
    {
        get
        {
            return GlobalReference.data.characters.GetDifficulty(this.character);
        }
    }

    /// <summary>
    /// The current level's name, a space and the numeric difficulty; a level named X at difficulty
    /// 1 gives "X 1", and the tutorial uses the tutorial's name.
    /// </summary>
    public string leaderboard { get { return GlobalReference.data.levels.level.name + " " + (int)this.difficulty; } }

    /// <summary>
    /// The Facebook id when set and non-empty, otherwise the device uid.
    /// </summary>
    public string id { get { return (this.fbid != null && this.fbid != string.Empty) ? this.fbid : this.uid; } }

    /// <summary>
    /// Example: level index 0 at Easy gives Level_1_Easy.
    /// </summary>
    public string analyticsLevel { get { return analyticsLevelShort + "_" + difficulty.ToString(); } }

    public string analyticsLevelShort {
        get {
            // The tutorial index maps to TUTORIAL, and other indexes are shown one-based.
            string levelName = (GlobalReference.data.levels.levelIndex == DataLevels.LEVEL_TUTORIAL_INDEX) ? "TUTORIAL" : (GlobalReference.data.levels.levelIndex + 1).ToString();
            return "Level_" + levelName;
        }
    }
    
    
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    public int launchCount;             //The number of times the game has been launched
    
    public System.Collections.Generic.List<Character> unlockedCharacters = new System.Collections.Generic.List<Character>();
    
    public string name;                 //The player's name
    public string fbid;                 //The player's facebook id
    public string uid;                  // The name of the uniqueID of the device
    
    public bool hasSeenTutorial;        //Whether or not they have seen the tutorial
    public Character character;         //The currently selected character
    
    public float volumeFX;              //The volume for sound effects
    public float volumeMusic;           //The volume for music
    
    public System.Collections.Generic.List<DataPlayerProgression> progression = new System.Collections.Generic.List<DataPlayerProgression>();  //Storing miniprogression for each level
    public System.Collections.Generic.List<DataPlayerAchievement> achievements = new System.Collections.Generic.List<DataPlayerAchievement>();
    
    
    public int[]                mapLevelIndex = new int[3];
    /// <summary>
    /// The snapshot Progression_GetMapDelta compares against; both fill methods reset it to empty.
    /// </summary>
    public DataPlayerProgression[] map = new DataPlayerProgression[0];
    
    public bool facebookSwitchPending = false;      //If the player has switched to a facebook account from a unique account.
    
    private string[] facebookFriends;               //List of friends obtained from facebook.
}
[System.Serializable]
public class DataPlayerAchievement
{
    public DataAchievement.Type     type;
    public bool                     awarded;
}
/// <summary>
/// One result of a level played with one character; queries above expect several per level.
/// </summary>
[System.Serializable]
public class DataPlayerProgression
{
    public int              score;              //The score achieved for this level
    public int              scoreBonus;         //The defense bonus achieved for this level
    public int              stars;              //The amount of stars they earned
    
    public float            time;               //The time taken to complete the level
    public float            health;             //The amount of health left obtained at the end of the level
    
    public string           levelName;          //The name of the level
    
    public Character        character;          // The character they played the level with
    
    /// <summary>
    /// Score plus defence bonus, used to rank records in Progression_BestFromName and
    /// Progression_TotalScore.
    /// </summary>
    public int          totalScore {
        get
        {
            return this.score + this.scoreBonus;
        }
    }
    
    /// <summary>
    /// Returns a new record with every field copied, so later edits to either record leave the
    /// other unchanged.
    /// </summary>
    public DataPlayerProgression Clone()
    {
        return new DataPlayerProgression {
            levelName = this.levelName,
            score = this.score, 
            scoreBonus = this.scoreBonus,
            time = this.time,
            health = this.health,
            stars = this.stars,
            character = this.character
        };
    }
    /// <summary>
    /// Overwrites every field of this record from oData while keeping this instance, so existing
    /// references see the new values.
    /// </summary>
    public void Copy(DataPlayerProgression oData)
    {
        this.levelName =    oData.levelName;
        this.score =        oData.score;
        this.scoreBonus =   oData.scoreBonus;
        this.time =         oData.time;
        this.health =       oData.health;
        this.stars =        oData.stars;
        this.character = oData.character;
    }
}
