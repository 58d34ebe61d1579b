using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shaders that ship with the program, found by name when the engine's Shader.Find has
/// none (PackTool.Util.FindShader). Init makes the instance at start (BaseConfigLoad).
/// </summary>
public class BuiltinResource
{
    public static BuiltinResource Instance
    {
        get;
        private set;
    }

    public static bool isDone
    {
        get;
        private set;
    }

    public static void Init()
    {
        if (Instance == null)
        {
            Instance = new BuiltinResource();
        }
        isDone = true;
    }

    Dictionary<string, Shader> mShaders = new Dictionary<string, Shader>();

    /// <summary>
    /// The shader of that name from the program's Resources (null when there is none).
    /// </summary>
    public Shader GetShader(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        Shader s;
        if (!mShaders.TryGetValue(name, out s) || s == null)
        {
            s = Resources.Load(name, typeof(Shader)) as Shader;
            mShaders[name] = s;
        }
        return s;
    }
}
