/// <summary>
/// No power-up kind is named anywhere in the code.
/// </summary>
public enum PowerUp
{
}
