public class CommonDelegate
{
    /// <summary>
    /// Looks up one object from a key, e.g. an item type's icon sprite.
    /// </summary>
    public delegate TResult GetObject<TResult, TArg>(TArg arg);
}
