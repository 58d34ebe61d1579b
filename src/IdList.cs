/*
 * Three list wrappers keep objects carrying an int id, one generic over IdObject and two for the
 * camera types, all with the same logic. Add gives each new item the lowest id from 0 to 999 not
 * yet in use, Get and GetAt find an entry by linear search, and Remove deletes the first entry
 * with that id. Misses are reported through Debug.LogError rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class IdObject
{
    /// <summary>
    /// Set by the owning list's Add, but public, so a direct assignment can create duplicates, and
    /// lookups then return the first match.
    /// </summary>
    public int id;
}

[Serializable]
public class IdList<T> where  T : IdObject, new() 
{
    /// <summary>
    /// Unity saves public fields of a Serializable class, so the items and their ids persist with
    /// the owner; order is insertion order and ids need not be sorted or contiguous.
    /// </summary>
    public List<T> mList = new List<T>();

    /// <summary>
    /// Returns the first item with the id, or logs and returns null when none matches.
    /// </summary>
    public T Get(int id)
    {
        foreach (T item in mList)
        {
            if(item.id == id)
            {
                return item;
            }
        }
        Debug.LogError("id字典类。没有找到对应id：" + id);
        return null;
    }
    /// <summary>
    /// Index of the first match, or -1 without a log, so callers can test for presence quietly.
    /// </summary>
    public int GetAt(int id)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].id == id)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// The item holds its id before it is added; with ids 0, 1 and 3 in use it gets 2, so freed ids
    /// are reused.
    /// </summary>
    public T Add()
    {
        T item = new T();
        item.id = GetEmptyId();
        mList.Add(item);
        return item;
    }
    /// <summary>
    /// Returning straight after Remove ends the foreach before it moves on over the changed list;
    /// only the first matching item is removed.
    /// </summary>
    public void Remove(int id)
    {
        foreach (var item in mList)
        {
            if (item.id == id)
            {
                mList.Remove(item);
                return;
            }
        }
        Debug.LogError("id字典类。删除失败 id;" + id);
    }
    public HashSet<int> GetIdSet()
    {
        HashSet<int> hashSet = new HashSet<int>();
        foreach (T item in mList)
        {
            hashSet.Add(item.id);
        }
        return hashSet;
    }
    /// <summary>
    /// Checks 0 to 999 against the set of used ids; if all are taken it logs and returns minus the
    /// item count, e.g. -1000 for 1000 items.
    /// </summary>
    public int GetEmptyId()
    {
        HashSet<int> hashSet = GetIdSet();

        for (int i = 0; i < 1000; i++)
        {
            if (!hashSet.Contains(i))
            {
                return i;
            }
        }
        Debug.LogError("id字典类。没有找到空闲的id：");
        return -1 * mList.Count;
    }

}

/// <summary>
/// Same id handling as IdList, for CameraPosTransition.CameraInfo entries.
/// </summary>
[Serializable]
public class CameraInfoList
{
    public List<CameraPosTransition.CameraInfo> mList = new List<CameraPosTransition.CameraInfo>();

    public CameraPosTransition.CameraInfo Get(int id)
    {
        foreach (CameraPosTransition.CameraInfo item in mList)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        Debug.LogError("CameraInfoid字典类。没有找到对应id：" + id);
        return null;
    }
    public int GetAt(int id)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].id == id)
            {
                return i;
            }
        }
        return -1;
    }
    public CameraPosTransition.CameraInfo Add()
    {
        CameraPosTransition.CameraInfo item = new CameraPosTransition.CameraInfo();
        item.id = GetEmptyId();
        mList.Add(item);
        return item;
    }
    public void Remove(int id)
    {
        foreach (var item in mList)
        {
            if (item.id == id)
            {
                mList.Remove(item);
                return;
            }
        }
        Debug.LogError("id字典类。删除失败 id;" + id);
    }
    public HashSet<int> GetIdSet()
    {
        HashSet<int> hashSet = new HashSet<int>();
        foreach (CameraPosTransition.CameraInfo item in mList)
        {
            hashSet.Add(item.id);
        }
        return hashSet;
    }
    public int GetEmptyId()
    {
        HashSet<int> hashSet = GetIdSet();

        for (int i = 0; i < 1000; i++)
        {
            if (!hashSet.Contains(i))
            {
                return i;
            }
        }
        Debug.LogError("id字典类。没有找到空闲的id：");
        return -1 * mList.Count;
    }

}
/// <summary>
/// Same id handling as IdList, for CameraPosTransition.CameraTransition entries.
/// </summary>
[Serializable]
public class CameraTransitionList
{
    public List<CameraPosTransition.CameraTransition> mList = new List<CameraPosTransition.CameraTransition>();

    public CameraPosTransition.CameraTransition Get(int id)
    {
        foreach (CameraPosTransition.CameraTransition item in mList)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        Debug.LogError("CameraInfoid字典类。没有找到对应id：" + id);
        return null;
    }
    public int GetAt(int id)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].id == id)
            {
                return i;
            }
        }
        return -1;
    }
    public CameraPosTransition.CameraTransition Add()
    {
        CameraPosTransition.CameraTransition item = new CameraPosTransition.CameraTransition();
        item.id = GetEmptyId();
        mList.Add(item);
        return item;
    }
    public void Remove(int id)
    {
        foreach (var item in mList)
        {
            if (item.id == id)
            {
                mList.Remove(item);
                return;
            }
        }
        Debug.LogError("id字典类。删除失败 id;" + id);
    }
    public HashSet<int> GetIdSet()
    {
        HashSet<int> hashSet = new HashSet<int>();
        foreach (CameraPosTransition.CameraTransition item in mList)
        {
            hashSet.Add(item.id);
        }
        return hashSet;
    }
    public int GetEmptyId()
    {
        HashSet<int> hashSet = GetIdSet();

        for (int i = 0; i < 1000; i++)
        {
            if (!hashSet.Contains(i))
            {
                return i;
            }
        }
        Debug.LogError("id字典类。没有找到空闲的id：");
        return -1 * mList.Count;
    }

}
