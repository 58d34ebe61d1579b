/*
 * Keeps one lazily created queue per role type of roles marked for destruction. Delete fills it
 * only while BaseRolePool has queueing switched on, and never adds the same role twice. Check
 * frees the oldest role once the queue is over its limit in a memory-optimised scene or the main
 * city. It also resets that role and drops it from BaseRolePool's tracking list.
 */
using System;
using System.Collections.Generic;

public class NpcNeedDestroy<T> where T : IObject,new()
{
    private static NpcNeedDestroy<T> _instance;
    public static NpcNeedDestroy<T> instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NpcNeedDestroy<T>();
            }
            return _instance;
        }
    }
    private List<T> s_npcNeedDestory = new List<T>();
    public static void Check(int maxCnt)
    {
        // One role per call: with maxCnt 10 and 12 queued, a call leaves 11.
        if(instance.s_npcNeedDestory.Count > maxCnt)
        {
            //超過設定上限的數量，開始  清MEMORY
            if(RoleResPreload.IsNeedMemoryOptimizeScene() || LevelLogicManage.instance.IsMainCity())
            {
                //GC memory
                T p = instance.s_npcNeedDestory[0];
                instance.s_npcNeedDestory.RemoveAt(0);
                p.Free();
                p.Reset();

                BaseRolePool.Remove(p);
            }
        }
    }

    public static void Delete(T npc)
    {
        if(!BaseRolePool.s_useNpcNeedDestroy)
        {
            return;
        }
        if(!instance.s_npcNeedDestory.Contains(npc))
        {
            instance.s_npcNeedDestory.Add(npc);
        }
    }
    public static void Reset()
    {
        instance.s_npcNeedDestory.Clear();
    }
}
