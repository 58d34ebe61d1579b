/*
 * Records every object handed out by Create, so a level change can free and reset all of them in
 * one pass. When s_useRoleBuff is on, objects come from the per-type PackTool.Buff pool instead of
 * new. ResetAllObjWhenChangeLevel also empties the NpcNeedDestroy queues of three role types. It
 * turns queueing off until BeginUseNpcNeedDestroy is called again.
 */
using System.Collections.Generic;

public class BaseRolePool
{
    public static bool s_useRoleBuff = true;

    static List<IObject> s_objCreate = new List<IObject>();
    public  static T Create<T>() where T : IObject,new()
    {
        T p;
        if(s_useRoleBuff)
        {
            p = PackTool.Buff<T>.instance.Get();
        }
        else
        {
            p = new T();
        }
        s_objCreate.Add(p);
        return p;
    }

    public static void ResetAllObjWhenChangeLevel()
    {
        foreach(IObject obj in s_objCreate)
        {
            obj.Free();
            obj.Reset();
        }
        s_objCreate.Clear();
        NpcNeedDestroy<Role>.Reset();
        NpcNeedDestroy<Npc>.Reset();
        NpcNeedDestroy<TrapRole>.Reset();
        s_useNpcNeedDestroy = false;
    }

    public static bool s_useNpcNeedDestroy = false;
    public static void BeginUseNpcNeedDestroy()
    {
        s_useNpcNeedDestroy = true;
    }

    /// <summary>
    /// Does nothing when pooling is off, and the object stays in s_objCreate either way; only
    /// Remove takes it out.
    /// </summary>
    public static void Free<T>(T p) where T : IObject,new()
    {
        if (s_useRoleBuff)
        {
            PackTool.Buff<T>.instance.FreeNoRepeat(p);
        }
    }

    public static void Remove(IObject p)
    {
        if(s_objCreate.Contains(p))
        {
            s_objCreate.Remove(p);
        }
    }
}
