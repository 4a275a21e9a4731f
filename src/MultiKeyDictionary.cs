/*
 * Two-level dictionary keyed by T1 and then T2.
 */
using System.Collections.Generic;

public class MultiKeyDictionary
    <T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Hides the base indexer, so reading a missing outer key adds and returns an empty inner
    /// dictionary instead of throwing, and d[a][b] = v works directly.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!this.ContainsKey(key))
            {
                this.Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> inner;

            this.TryGetValue(key, out inner);
            return inner;
        }
    }

    /// <summary>
    /// Checks both levels without creating any entry.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> inner;
        TryGetValue(key1, out inner);
        if (inner == null)
        {
            return false;
        }

        return inner.ContainsKey(key2);
    }
}
