/// <summary>
/// ENDLESS comes first, so it is the default.
/// </summary>
public enum GameType
{
    ENDLESS,
    STAGE
}
