using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    // Keeping it simple - I want the indexing to be exactly the same as normal Dictionaries
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            // Reading a missing outer key adds an empty inner dictionary, so the getter never
            // returns null but does change the contents.
            if (!ContainsKey(key)) Add(key, new Dictionary<T2, T3>());
            Dictionary<T2, T3> value;
            TryGetValue(key, out value);

            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> value;
        TryGetValue(key1, out value);

        // A missing outer key returns false without being added, unlike the indexer.
        if (value == null) return false;

        return value.ContainsKey(key2);
    }
}
