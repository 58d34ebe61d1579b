/*
 * Parses enum names ignoring case; any parse failure, such as an unknown name, gives false with
 * default(T), or returns the caller's fallback.
 */
using UnityEngine;

public class Str2Enum {
    //string 转换为 enum
    public static bool To<T>(string str, out T v) {
        try {
            v = (T)System.Enum.Parse(typeof(T), str, true);
            return true; 
        } catch (System.Exception) { v = default(T); return false;}
	}

    //string 转换为 enum，失败时返回默认值
    public static T To<T>(string str, T def) {
        try {
            def = (T)System.Enum.Parse(typeof(T), str, true);
        } catch (System.Exception) { }
        return def;
    }
}
