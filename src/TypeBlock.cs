/// <summary>
/// The kinds of tile; two tiles match when their kinds are equal.
/// </summary>
public enum TypeBlock
{
    Bamboo,
    Circle,
    Character,
    Dragon
}
