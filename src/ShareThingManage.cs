/*
 * Groups handles by tag in a static registry, treating each tag's list as a stack in which the
 * newest handle is the active one. Push appends a handle, creating the tag's manager if needed,
 * and calls its OnPush. Remove takes a handle out and, if it was the newest, calls OnPush on the
 * new newest one. When the list empties, Remove calls OnEmpty on the removed handle and drops the
 * tag's manager. A handle leaves through its own Release, which routes to Remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class IShareThingHandle
{
    public readonly string tag;

    public abstract void OnPush();

    public abstract void OnEmpty();
    
    public IShareThingHandle(string tag)
    {
        this.tag = tag;
    }

    public void Release()
    {
        ShareThingManage.Remove(this);
    }
}

public class ShareThingManage
{
    public readonly string tag;
    public object mParam;
    public LinkedList<IShareThingHandle> mThings = new LinkedList<IShareThingHandle>();
    public ShareThingManage(string tag)
    {
        this.tag = tag;
    }

    public static Dictionary<string, ShareThingManage> mManages = new Dictionary<string, ShareThingManage>();

    /// <summary>
    /// Drops every manager without calling OnEmpty on the handles they hold.
    /// </summary>
    public static void ReleaseAll()
    {
        mManages.Clear();
    }

    public static void Release(string tag)
    {
        if (!mManages.Remove(tag))
        {
            Debug.LogError("找不到：" + tag);
        }
    }

    public static ShareThingDelegate Push(string tag, Action<object> onPush, Action<object> onEmpty, object pushParam = null, object emptyParam = null)
    {
        ShareThingDelegate st = new ShareThingDelegate(tag, onPush, onEmpty, pushParam, emptyParam);
        Push(st);
        return st;
    }

    public static void Push(IShareThingHandle s)
    {
        if (string.IsNullOrEmpty(s.tag))
        {
            Debug.LogError("tag不能为空");
            return;
        }

        ShareThingManage m;
        if (!mManages.TryGetValue(s.tag, out m))
        {
            m = new ShareThingManage(s.tag);
            mManages.Add(s.tag, m);
        }

        // Counts above 100 only log an error; the push still goes ahead.
        if (m.mThings.Count > 100)
        {
            Debug.LogError("共享资源管理器中操作数太多。tag=" + s.tag);
        }

        if(mManages.Count > 100)
        {
            Debug.LogError("共享资源管理器太多。"+string.Join("\n", new List<string>(mManages.Keys).ToArray()));
        }
  
        m.mThings.AddLast(s);

        s.OnPush();
    }

    public static void Remove(IShareThingHandle s)
    {
        ShareThingManage m;

        if (!mManages.TryGetValue(s.tag, out m))
        {
            Debug.LogError("找不到要删除的资源管理器:" + s.tag);
            return;
        }

        // Read before the removal, since afterwards Last would be the new tail. The list is
        // non-empty here because Push always adds right after creating a manager and Remove drops
        // a manager once it empties.
        bool last = m.mThings.Last.Value == s;

        if (!m.mThings.Remove(s))
        {
            Debug.LogError("删除不了，请确认是不是在管理器中:" + s.tag);
            return;
        }

        if (m.mThings.Count == 0)
        {
            s.OnEmpty();
            Release(s.tag);
        }
        else
        {
            // Example: push A then B under one tag and remove B, and A.OnPush runs again; then
            // remove A, and A.OnEmpty runs and the tag is released.
            if (last)
            {
                m.mThings.Last.Value.OnPush();
            }
        }
    }

    public static ShareThingManage GetManage(string tag)
    {
        ShareThingManage smanage;
        if (!mManages.TryGetValue(tag, out smanage))
        {
            return null;
        }
        else
        {
            return smanage;
        }
    }
}
