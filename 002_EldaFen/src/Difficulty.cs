/// <summary>
/// The integer value indexes the per-difficulty arrays of levels, map and game data.
/// </summary>
public enum Difficulty
{
	Easy,
	Medium,
	Hard
}
