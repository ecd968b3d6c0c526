/// <summary>
/// 0 is no fruit: the fruit table is indexed (int)fruit - 1. The names are prefab names under
/// Resources/Fruit.
/// </summary>
public enum Fruit
{
	none,
	Banana,
	Grape,
	Pomgranate,
	Coconut,
	Strawberry,
	Mango,
	Orange
}
