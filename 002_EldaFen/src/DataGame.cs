/// <summary>
/// Global tuning values, held by DataManager as game.
/// </summary>
[System.Serializable]
public class DataGame
{
    public int      multiplierMax = 3;                      //The mutliplier cap for the player who is defending themsleves from the fruit
    public int      multiplierBonusMax = 5;                 //The mutliplier cap for the player who has won the round by inputing a fast input or defending themselves to full health
    public float    dodgeMultiplier = 1.3f;                 //Increase if the player successfully evades a fruit
    
    public DataGamePlayer player;
    
    public DataLevelCamera camera;
    
    public Range scoreDefend;                               //The score range when the player defends from fruit.
    public Range scoreFastDrop;                             //The score range for the fast drop bonus, when the player defends all health and knocks the ball to the ground as soon as
                                                            // possible.
    
        public float timeBonusMultiplier;                       //If the game is timed, this is the multiplier applied if the player able to counter the attacks with enough 
                                                                // time left.
        public float healthBonusMultiplier;                     //The multiplier for health applied to score ( Leftover health * multiplier ).
    
    public float[] diffiucltyThrowSpeedAdd;                 //Adjusted throwspeed
    public float[] diffiucltyMoveSpeedAdd;                  //Adjusted move speed
}
[System.Serializable]
public class DataGamePlayer {
    public Range swipeTime = new Range(0.3f, 1f);           //The timeframe to allow a swipe to be registered
    public Range time = new Range(.2f, 1.5f);               //The allowed time to hold 
    public Range height = new Range(0.2f, 4f);              //The allowed heights for a hold to be registered
    /// <summary>
    /// The first bound is larger than the second here, running from 10 down to 0.1.
    /// </summary>
    public Range distanceAdd = new Range(10f, .1f);
    public Range distanceAddRatio = new Range(0f, 0.3f);
}
