/// <summary>
/// MonoBehaviour that owns the game's configuration tables and the player's save record, and
/// registers itself as the global data reference on Awake. Save writes the player as AES-encrypted
/// JSON to PlayerPrefs, together with an MD5 digest of a slice of that ciphertext. Load recomputes
/// the digest and decrypts only when both match; otherwise it starts from a default profile.
/// </summary>
public class DataManager : UnityEngine.MonoBehaviour
{
    //=========================================================================
    //  CONST VARIABLES
    //=========================================================================

    public const string  PLAYERPREFS_NAME = "PLAYER_PROGRESSION";
    private const string PLAYERPREFS_HASH = "PLAYER_DATA";

    private const string AES_KEY = "REPLACE_WITH_32_CHAR_AES_KEY_XXX";

    private const int    HASH_START = 2;
    private const int    HASH_LENGTH = 32;
    private const string HASH_ADD = "HASH_SALT_PLACEHOLDER";
    
    
    //=========================================================================
    //  METHODS
    //=========================================================================

    private void Awake()
    {
        // Set before Load and Event_Launch, because Event_Launch saves through
        // GlobalReference.data and DataPlayer queries read levels and characters from it.
        GlobalReference.data = this;

        this.levels.Init();
		this.Load();

        this.player.Event_Launch();

    }
    
    public void Save()
    {
        string dataSerialized = JsonHelper.Serialize(this.player);
        string dataEncrypted = SecurityHelper.AES_Encrypt(dataSerialized, AES_KEY);

        // The digest covers only the 32 characters of ciphertext that start at index 2, plus the
        // appended constant, not the whole save.
        string dataHash = dataEncrypted.Substring(HASH_START, HASH_LENGTH);
        dataHash = (dataHash.Length < HASH_LENGTH) ? dataHash.PadRight(HASH_LENGTH-dataHash.Length, '*') : dataHash;
        dataHash = SecurityHelper.Md5Sum(dataHash + HASH_ADD);

        UnityEngine.PlayerPrefs.SetString(DataManager.PLAYERPREFS_NAME, dataEncrypted);
        // Both keys are written together; Load rejects the save when either one is missing.
        UnityEngine.PlayerPrefs.SetString(DataManager.PLAYERPREFS_HASH, dataHash);
        UnityEngine.PlayerPrefs.Save();
    }
    
    public void Load()
    {
        
        string data = null;
        string dataHash = null;
        DataPlayer loadedPlayer = null;

        if (UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_NAME) && UnityEngine.PlayerPrefs.HasKey(PLAYERPREFS_HASH))
        {
            dataHash = UnityEngine.PlayerPrefs.GetString(PLAYERPREFS_HASH);
            data = UnityEngine.PlayerPrefs.GetString(PLAYERPREFS_NAME);
        }
        else
        {
            UnityEngine.Debug.Log("DATA: Keys not valid");
        }

        if (data != null && dataHash != null)
        {
            // Repeats Save's digest steps on the stored ciphertext, so any change in that slice
            // makes the comparison fail.
            string hashCheck = data.Substring(HASH_START, HASH_LENGTH);
            hashCheck = (hashCheck.Length < HASH_LENGTH) ? hashCheck.PadRight(HASH_LENGTH-hashCheck.Length, '*') : hashCheck;
			hashCheck = SecurityHelper.Md5Sum(hashCheck + DataManager.HASH_ADD);
            if (hashCheck == dataHash)
            {
                data = SecurityHelper.AES_Decrypt(data, AES_KEY);
                loadedPlayer = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<DataPlayer>(data);
            }
            else
            {
                UnityEngine.Debug.Log("DATA: Hash not matched");
            }
        }
        else
        {
            UnityEngine.Debug.Log("DATA: Values fron keys not valid");
        }

        // Missing keys, a digest mismatch and a null deserialization all end here with fresh
        // defaults, so player is never left null.
        if (loadedPlayer == null)
        {
            loadedPlayer = new DataPlayer();
            loadedPlayer.SetDefaults();
            UnityEngine.Debug.Log("DATA: Player Data invalid");
        }
        this.player = loadedPlayer;
    }
    
    
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    public DataLevels levels;
    public DataCharacters characters;
    public DataFruits fruit;
    public DataGame game;
    public DataPatterns patterns;
    public DataAchievements achievements;
    
    /// <summary>
    /// Hidden from the Inspector because Load replaces it at startup.
    /// </summary>
    [UnityEngine.HideInInspector]
    public DataPlayer player = new DataPlayer();
}
