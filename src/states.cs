/// <summary>
/// The gameplay states GameplayController moves through.
/// </summary>
public enum states
{
    MENU,
    PLAY,
    DEATH,
    LOSE_STAGE,
    WIN_STAGE
}
