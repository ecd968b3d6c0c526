/// <summary>
/// The build settings Global.settings holds; no code reads any, so it has no fields.
/// </summary>
[System.Serializable]
public class GlobalBuildSettings
{
}
