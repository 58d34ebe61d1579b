// Stand-in for the Unity engine: AssetBundle, a packed file of assets. The engine's packing format is not
// read: a bundle opens when its file is there (null otherwise, as in Unity), and its assets are blank
// placeholders named after them (the main asset after the file).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        Object m_MainAsset;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        AssetBundle() { }

        public static AssetBundle CreateFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            return new AssetBundle { name = Resources.LastSegment(path) };
        }

        public Object mainAsset
        {
            get
            {
                if (!m_MainAsset) m_MainAsset = Placeholders.Prefab(name);
                return m_MainAsset;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                if (m_MainAsset) DestroyImmediate(m_MainAsset, true);
                foreach (Object o in m_Assets.Values) if (o) DestroyImmediate(o, true);
            }
            m_Assets.Clear();
            m_MainAsset = null;
            DestroyImmediate(this, true);
        }
    }
}
