/// <summary>
/// What the main screen is busy with; MainStateController keeps the current one.
/// </summary>
public enum MainState
{
    IDEL,
    GAME_START,
    STORY,
    BUY
}
