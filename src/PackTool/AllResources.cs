/*
 * Holds a static instance slot for a component that also runs in edit mode, and a shared static
 * map of loaded assets keyed by string.
 */
using UnityEngine;
using System.Collections.Generic;
namespace PackTool
{
    [ExecuteInEditMode]
    public class AllResources : MonoBehaviour
    {
        private static AllResources mInstance;
        public static AllResources Instance
        {
            get { return mInstance; }
        }

    }

     public class AllAsset
    {
         public static Dictionary<string, AssetLoadObject> AlreadLoadList = new Dictionary<string, AssetLoadObject>();
    }
}
