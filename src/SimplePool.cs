using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effect pool under this object: Get hands out an inactive copy of mPrefab, makes a new child
/// while fewer than mMaxCount exist, and past that reuses the one handed out longest ago.
/// </summary>
public class SimplePool : MonoBehaviour
{
    public GameObject mPrefab;
    public int mMaxCount = 10;

    List<GameObject> mList = new List<GameObject>();
    int mNext = 0;

    public GameObject Get()
    {
        mList.RemoveAll((go) => go == null);
        foreach (GameObject go in mList)
        {
            if (!go.activeSelf)
            {
                go.SetActive(true);
                return go;
            }
        }
        if (mList.Count < mMaxCount || mList.Count == 0)
        {
            GameObject go = NGUITools.AddChild(gameObject, mPrefab);
            go.SetActive(true);
            mList.Add(go);
            return go;
        }
        mNext = mNext % mList.Count;
        GameObject old = mList[mNext++];
        return old;
    }
}
