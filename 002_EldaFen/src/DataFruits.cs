/// <summary>
/// Tuning records per fruit type: two colours, weight, damage, speed and score, plus a
/// playerOverride flag with a player ratio range and distance and time additions, gathered in
/// DataFruits.
/// </summary>
[System.Serializable]
public class DataFruit
{
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    public Fruit fruit;
    public UnityEngine.Color color;
    public UnityEngine.Color colorRing;
    public float weight;
    public float damage;
    public float speed;
    public float score;
    
    public bool playerOverride;
    public Range playerRatio;
    public float playerDistanceAdd;
    public float playerTimeAdd;
}
[System.Serializable]
public class DataFruits {
    public DataFruit[] fruit;
}
