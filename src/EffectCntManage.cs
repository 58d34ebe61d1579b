/*
 * Throttles effects by name. IsCanPlay allows the first request for a name, and later ones only
 * after more than two real-time seconds since the last allowed one. For example, a call allowed at
 * 10.0 means one at 11.5 is refused and one at 12.1 is allowed. Refusals don't restart the wait,
 * and Clear forgets all names.
 */
using UnityEngine;
using System.Collections.Generic;
using PackTool;

public class EffectCntManage 
{
    static Dictionary<string, float> s_list = new Dictionary<string, float>();

    public static void Clear()
    {
        s_list.Clear();
    }
    public static bool IsCanPlay(string name)
    {
        float time;
        if (s_list.TryGetValue(name, out time))
        {
            if (Time.realtimeSinceStartup - time > 2)
            {
                s_list[name] = Time.realtimeSinceStartup;
                return true;
            }
            return false;
        }
        else
        {
            s_list.Add(name, Time.realtimeSinceStartup);
            return true;
        }
    }
}
