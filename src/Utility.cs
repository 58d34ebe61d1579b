using System;
using System.Threading;

/// <summary>
/// Shared ids (server modules, guide trigger conditions, equipment slots) and thread helpers.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Server module numbers of the packets that are not in another table.
    /// </summary>
    public enum ServerModule
    {
        SYS_OPEN_STATE = 30,    // 系统开启状态和引导记录
    }

    /// <summary>
    /// UIGuideInfo.m_triggerCondition: 0 system module opened, 1 entering a battle map, 2 another
    /// guide, 3 a story starting, 4 a special condition.
    /// </summary>
    public enum GuideTriggerCondition
    {
        SYS_MODULE = 0,
        DUNGEON = 1,
        GUIDE = 2,
        STORY = 3,
        SPECIAL = 4,
    }

    /// <summary>
    /// Equipment slot ids of EquipRoleAgent (from 1).
    /// </summary>
    public enum EquipPosition
    {
        Weapon = 1,
        Helmet = 2,
        Clothes = 3,
        Trousers = 4,
        Shoes = 5,
        Accessory = 6,
    }

    /// <summary>
    /// Stops a worker thread that has not left its loop: a thread blocked in a wait or sleep is
    /// woken by an interrupt and ends through the exception. The calling thread is never
    /// stopped.
    /// </summary>
    public static void AbortThread(Thread thread)
    {
        if (thread == null || thread == Thread.CurrentThread)
        {
            return;
        }
        try
        {
            if (thread.IsAlive)
            {
                thread.Interrupt();
            }
        }
        catch (Exception e)
        {
            Debuger.LogException(e);
        }
    }
}
