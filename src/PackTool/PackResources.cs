/*
 * Stores named Unity objects as two serialized lists paired by index. Init copies the lists into a
 * dictionary with lowercased keys, so Get finds keys regardless of case. Get and enumeration see
 * nothing until Init runs.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace PackTool
{
    [System.Serializable]
    public class PackResources
    {
        /// <summary>
        /// Unity does not serialize this Dictionary, so it is rebuilt from Keys and Values by Init.
        /// </summary>
        internal Dictionary<string, Object> ResourcesList = new Dictionary<string, Object>();

        [SerializeField]
        public List<string> Keys = new List<string>();
        [SerializeField]
        public List<Object> Values = new List<Object>();

        public void Clear()
        {
            ResourcesList.Clear();
            Keys.Clear();
            Values.Clear();
        }

        public System.Collections.Generic.IEnumerator<KeyValuePair<string, Object>> GetEnumerator()
        {
            return ResourcesList.GetEnumerator();
        }

        public void Init()
        {

            for (int i = 0; i < Keys.Count; i++)
            {
                // Values needs at least as many entries as Keys. Add throws if two keys match once
                // lowercased, or if Init runs twice without Clear.
                ResourcesList.Add(Keys[i].ToLower(),Values[i]);
                ResourcesGroup.AddFile(Keys[i], 0);
            }
        }

        public T Get<T>(string key) where T : UnityEngine.Object
        {
            Object obj;

            if(ResourcesList.TryGetValue(key.ToLower(),out obj))
            {
                // A stored object that is not a T throws here; a missing key returns null instead.
                return (T)obj;
            }

            return null;
        }

    }

}
