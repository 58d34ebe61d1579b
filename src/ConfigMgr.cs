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
    /// The lookup result goes to a separate local, so on a missing key the
    /// returned value is the caller's fallback v.
    /// </summary>
    public float GetFloat (string key, float v)
    {
        float value;
        if (FloatList.TryGetValue (key, out value))
            return value;
        Debuger.LogWarning (string.Format ("GetFloat find key:{0} not find!", key));
        return v;
    }    

    public int GetInt (string key, int v)
    {
        int value;
        if (IntList.TryGetValue (key, out value))
            return value;
        Debuger.LogWarning (string.Format ("GetInt find key:{0} not find!", key));
        return v;
    }  

    /// <summary>
    /// On a missing key v is left untouched, so the result is the argument
    /// passed in.
    /// </summary>
    public string GetString (string key, string v)
    {
        string value;
        if (StringList.TryGetValue (key, out value))
            return value;
        Debuger.LogWarning (string.Format ("GetString find key:{0} not find!", key));
        return v;
    }

}
