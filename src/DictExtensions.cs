/*
 * Adds a lookup that returns the stored value for a key, or the given default (null unless
 * supplied) when the key is absent.
 */
using System.Collections.Generic;

namespace SolmeRel;

public static class DictExtensions
{
    public static string GetValue(this Dictionary<string, string> self, string key, string defaultValue = null)
    {
        if (self.TryGetValue(key, out var value))
        {
            return value;
        }

        return defaultValue;
    }
}
