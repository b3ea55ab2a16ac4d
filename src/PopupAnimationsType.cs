/// <summary>
/// NONE shows and hides a popup at once.
/// </summary>
public enum PopupAnimationsType
{
    NONE
}
