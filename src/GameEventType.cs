/// <summary>
/// Kinds of GameEvent; the int value is written into the event's JSON as eventType.
/// </summary>
public enum GameEventType
{
    ADD_REWARD
}
