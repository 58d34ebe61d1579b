/*
 * Collects typed key/value settings from XML. The constructor registers one start-element handler
 * per element name (Int, Float, String) with the base parser, and each handler reads the key and
 * value attributes into the matching public dictionary. A key already present in that type's
 * dictionary is logged and ignored, so the first occurrence wins. The same key may still appear
 * once in each of the three dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
public class ConfigHandler:XMLHandlerReg
{
    public Dictionary<string, float> FloatList = new Dictionary<string, float> ();
    public Dictionary<string, int> IntList = new Dictionary<string, int> ();
    public Dictionary<string, string> StringList = new Dictionary<string, string> ();

    public ConfigHandler ()
    {
        RegElementStart ("Int", OnElementStartInt);
        RegElementStart ("Float", OnElementStartFloat);
        RegElementStart ("String", OnElementStartString);
    }

    static bool CheckKey< T >(string key, Dictionary<string, T> TList)
    {
        if (TList.ContainsKey (key)) {
            Debuger.LogError (string.Format ("Key:{0} Repeat! TypeList:{1}", key, typeof (T).Name));
            return true;
        }
        return false;
    }

    void OnElementStartInt (string element, XMLAttributes attributes)
    {  
        string key = attributes.getValue ("key");
        if (CheckKey< int > (key, IntList))
            return;
        // When the value attribute is missing, the default passed here applies: 0, or 0f in the
        // float handler.
        IntList.Add (key, attributes.getValueAsInteger ("value", 0));
    }

    void OnElementStartFloat (string element, XMLAttributes attributes)
    {
        string key = attributes.getValue ("key");
        if (CheckKey< float > (key, FloatList))
            return;
        FloatList.Add (key, attributes.getValueAsFloat ("value", 0f));
    }

    void OnElementStartString (string element, XMLAttributes attributes)
    {
        string key = attributes.getValue ("key");
        if (CheckKey< string > (key, StringList))
            return;
        StringList.Add (key, attributes.getValue ("value"));
    }
}
