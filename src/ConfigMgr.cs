using UnityEngine;
using System.Collections.Generic;

public class ConfigMgr : Singleton<ConfigMgr>
{
    Dictionary<string, float> FloatList;
    Dictionary<string, int> IntList;
    Dictionary<string, string> StringList;
    
	public ConfigMgr()
	{
	}

    /// <summary>
    /// Must run before any getter, since the three tables stay null until then.
    /// </summary>
    public void Init()
    {
        ConfigHandler handler = new ConfigHandler ();
        XMLParser.parseXMLFile (handler, PackTool.TextLoad.GetText ("Data/Config/Config.xml"));
        FloatList = handler.FloatList;
        IntList = handler.IntList;
        StringList = handler.StringList;

    }
    /// <summary>
    /// The out parameter overwrites v before the lookup result is known, so on a missing key the
    /// returned value is whatever TryGetValue left in v (default 0), not the caller's fallback.
    /// </summary>
    public float GetFloat (string key, float v)
    {
        if (FloatList.TryGetValue (key, out v))
            return v;
        Debuger.LogWarning (string.Format ("GetFloat find key:{0} not find!", key));
        return v;
    }    

    public int GetInt (string key, int v)
    {
        if (IntList.TryGetValue (key, out v))
            return v;
        Debuger.LogWarning (string.Format ("GetInt find key:{0} not find!", key));
        return v;
    }  

    /// <summary>
    /// On a missing key v is reset by TryGetValue, so the result is null rather than the argument
    /// passed in.
    /// </summary>
    public string GetString (string key, string v)
    {
        if (StringList.TryGetValue (key, out v))
            return v;
        Debuger.LogWarning (string.Format ("GetString find key:{0} not find!", key));
        return v;
    }

}
