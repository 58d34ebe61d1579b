/*
 * Tracks three red-dot flags for the arena entry, ring guidance and cross-server fights, and
 * pushes them to the arena agent and the main-city arena flag. A change through any of the three
 * setters refreshes all three indicators at once, and the main-city flag shows when at least one
 * flag is set.
 */
using UnityEngine;

public class UIArenaIndictorManager
{
    private static UIArenaIndictorManager instance;

    bool is_ring_indictor;
    [HideInInspector]
    public bool is_arena_indictor;
    //等待和挑战阶段
    bool is_cross_indictor;

    /// <summary>
    /// Created lazily on first access and kept in a static field from then on.
    /// </summary>
    public static UIArenaIndictorManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIArenaIndictorManager();
            }
            return instance;
        }
    }

    public void UpdateRingIndictorState(bool is_show)
    {
        // An unchanged value returns early, so repeated calls do not refresh the UI.
        if (is_show == is_ring_indictor)
        {
            return;
        }
        is_ring_indictor = is_show;
        UpdateMainCityArenaIndictor();
    }

    public void UpdateArenaChargeState(bool is_show)
    {
        if (is_show == is_arena_indictor)
        {
            return;
        }
        is_arena_indictor = is_show;
        UpdateMainCityArenaIndictor();
    }
    /// <summary>
    /// 跨服是否可以挑战标示
    /// </summary>
    /// <param name="is_show"></param>
    public void UpdataCrossFightIndictorState(bool is_show)
    {
        if (is_show == is_cross_indictor)
        {
            return;
        }
        is_cross_indictor = is_show;
        UpdateMainCityArenaIndictor();
    }
    public void UpdateMainArena()
    {
        bool f = is_arena_indictor;
        MainThread.instance.nguiManager.arenAgentNew.UpdateArenaMainIndictor(f);
    }

    public void UpdateMainRing()
    {
        bool rin = is_ring_indictor;
        MainThread.instance.nguiManager.arenAgentNew.UpdateRingMainIndictor(rin);
    }

    public void UpdateMainCross()
    {
        bool cr = is_cross_indictor;
        MainThread.instance.nguiManager.arenAgentNew.UpdataCrossFightIndictor(cr);
    }

    public void UpdateMainCityArenaIndictor()
    {
        // The main-city flag is the OR of all three flags; for example, only the cross flag set
        // still shows it.
        bool f = is_ring_indictor || is_arena_indictor || is_cross_indictor;
        //竞技场红点
        UpdateMainArena();

        //战神指引
        UpdateMainRing();

        //跨服竞技场指引
        UpdateMainCross();
        if (f)
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.arena);
            
        }
        else
        {
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.arena);
        }
    }

    /// <summary>
    /// Clears the flags without refreshing any UI; afterwards a setter called with false does
    /// nothing, since the value already matches.
    /// </summary>
    public void Reset()
    {
        is_arena_indictor = false;
        is_ring_indictor = false;
        is_cross_indictor = false;
    }
}
