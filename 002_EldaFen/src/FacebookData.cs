/// <summary>
/// Shapes for Facebook score results: a container whose data array pairs a user's name and id with
/// a score.
/// </summary>
[System.Serializable]
public class FacebookScoreDataContainer
{
    public FacebookScoreData[] data;
}
[System.Serializable]
public class FacebookScoreData
{
    public FacebookUserData user;
    public int score;
    public object application;
}

[System.Serializable]
public class FacebookUserData
{
    public string name;
    public string id;
}
