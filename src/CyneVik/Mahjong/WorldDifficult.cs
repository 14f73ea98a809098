namespace CyneVik.Mahjong
{
    /// <summary>
    /// The worlds in the order they are played; the value is the world index.
    /// </summary>
    public enum WorldDifficult
    {
        Kinddle,
        Easy,
        Normal,
        Hard
    }
}
