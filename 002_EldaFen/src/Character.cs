/// <summary>
/// The names are asset paths, localisation keys and saved values, so they must not change.
/// </summary>
public enum Character
{
	none,
	Gigi,
	Todd,
	Maude,
	Lola,
	Floyd,
	Andy,
	Tristan,
	Lhava
}
