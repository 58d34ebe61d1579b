using System.Collections.Generic;

/// <summary>
/// Lookups on the config dictionaries: Get gives the value of a key or the default (null) when
/// it is missing; GetNewIfNo gives the value of a key, adding a new one first when it is missing.
/// </summary>
public static class DictionaryExtensions
{
    public static V Get<K, V>(this Dictionary<K, V> dict, K key)
    {
        V value;
        if (dict != null && key != null && dict.TryGetValue(key, out value))
        {
            return value;
        }
        return default(V);
    }

    public static V GetNewIfNo<K, V>(this Dictionary<K, V> dict, K key) where V : new()
    {
        V value;
        if (!dict.TryGetValue(key, out value))
        {
            value = new V();
            dict.Add(key, value);
        }
        return value;
    }
}
