/*
 * Keeps typed key-value settings in an IniFile stored under the player write path. The constructor
 * makes sure the directory exists, builds the file path and loads the ini. Each setter writes to
 * the ini and then saves the whole file at once. Getters read only the in-memory copy, and
 * RemoveKey changes that copy without saving, so a removal reaches disk only when a later setter
 * saves.
 */
using System;
using System.IO;
using UnityEngine;

public class LocalData
{
    private string m_path = null;
    private IniFile m_ini = null;

    public LocalData(string file)
    {
        string dir = ResourcesPath.PlayerWritePath;

        // A failure to create the directory is only logged, and the object is still built with the
        // same path.
        try
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        catch (System.Exception e)
        {
            Debuger.LogException(e);
        }

        // The file name is appended directly to dir, so dir must end with a separator; for
        // example, file "global" gives dir + "global.ini".
        m_path = dir + file + ".ini";

        m_ini = new IniFile(m_path);
    }

    //int type
    public void SetInt(string key, int value)
    {
        m_ini.Set(key, value);
        Save();
    }

    //float type
    public void SetFloat(string key, float value)
    {
        m_ini.Set(key, value);
        Save();
    }

    //bool type
    public void SetBool(string key, bool value)
    {
        m_ini.Set(key, value);
        Save();
    }

    //string type
    public void SetString(string key, string value)
    {
        m_ini.Set(key, value);
        Save();
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return m_ini.Get(key, defaultValue);
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        return m_ini.Get(key, defaultValue);
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        return m_ini.Get(key, defaultValue);
    }

    public string GetString(string key, string defaultValue = "")
    {
        return m_ini.Get(key, defaultValue);
    }

    public bool HasKey(string key)
    {
        return m_ini.HasKey(key);
    }

    public void RemoveKey(string key)
    {
        m_ini.Remove(key);
    }

    private void Save()
    {
        m_ini.Save(m_path);
    }
}
