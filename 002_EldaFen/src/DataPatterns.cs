/// <summary>
/// Named throw paths, each a pair of animation curves for X and Y, looked up by name. A new pattern
/// starts as two flat curves that hold 0 from time 0 to time 1.
/// </summary>
[System.Serializable]
public class DataPatternXY
{
    public string                   name;
    public UnityEngine.AnimationCurve       x;
    public UnityEngine.AnimationCurve       y;

    public DataPatternXY()
    {

        this.x = new UnityEngine.AnimationCurve(
            new UnityEngine.Keyframe(0f, 0f, 0f, 0f),
            new UnityEngine.Keyframe(1f, 0f, 0f, 0f)
            );

        this.y = new UnityEngine.AnimationCurve(
            new UnityEngine.Keyframe(0f, 0f, 0f, 0f),
            new UnityEngine.Keyframe(1f, 0f, 0f, 0f)
            );
    }
}
[System.Serializable]
public class DataPatterns
{
    public DataPatternXY[]          patternsXY;
    public UnityEngine.AnimationCurve       aiRun;





    public int PatternsXY_IndexFromName(string pPatternName)
    {
        int index = -1;
        for (int i = 0; i < this.patternsXY.Length; i++)
        {
            if (this.patternsXY[i].name == pPatternName)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public DataPatternXY PatternsXY_FromName(string pPatternName)
    {
        // A name with no match yields -1, which the array indexer rejects with an exception, so
        // callers must pass an existing name.
        return this.patternsXY[this.PatternsXY_IndexFromName(pPatternName)];
    }
}
