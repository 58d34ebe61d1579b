// Stand-in for the Unity engine: loading a level (a scene of the build). There are no scene files here:
// the host registers, by level name, what builds that scene's saved objects (RegisterLevel), as Unity's
// player would read them from the build; a level with nothing registered loads empty.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Application
    {
        static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();

        /// <summary>The host's part: build makes the objects of the level named name.</summary>
        public static void RegisterLevel(string name, Action build)
        {
            s_Levels[name] = build;
        }

        /// <summary>Loads the level beside the objects already there: its objects are made now (their
        /// Awake runs, their Start on the next frame), and loadedLevelName names it.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            Action build;
            if (s_Levels.TryGetValue(name, out build)) build();
            loadedLevelName = name;
            return new AsyncOperation();
        }
    }
}
