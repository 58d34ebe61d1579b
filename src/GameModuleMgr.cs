/*
 * Static front for a single UIModuleOpenLogic that queues module-unlock announcements and plays
 * them. The check methods gather matching modules from the guide agent by condition (0 battle
 * level, 1 summoner level, 2 task) and add them to the queue. StartModuleOpen then plays the queue
 * if it is not empty. CheckHasModuleOpen clears the queue first, while the other check and test
 * methods only add to it.
 */
using System.Collections.Generic;

public class GameModuleMgr
{
    static UIModuleOpenLogic s_moduleOpenLogic = new UIModuleOpenLogic();

    public static bool IsModuleOpenning
    {
        get
        {
            return s_moduleOpenLogic.m_isModuleOpenning;
        }
    }

    public static bool IsHasModuleOpen()
    {
        return s_moduleOpenLogic.GetOpenListCount() > 0 ? true : false;
    }

    public static bool StartModuleOpen()
    {
		if(s_moduleOpenLogic.GetOpenListCount() > 0)
		{
			s_moduleOpenLogic.StartModuleOpen();
			return true;
		}
		return false;
    }

    /// <summary>
    /// Rebuilds the queue from scratch, so modules queued by an earlier check are dropped. A module
    /// returned by both lookups is logged as a duplicate by AddOpenModule and kept once.
    /// </summary>
    public static void CheckHasModuleOpen()
    {

        s_moduleOpenLogic.ClearOpenModuleList();
		List<ModulePrototype> list;
		string battleLevelId = GetLastBattleLevel();
		list = NGUIManager.instance.uiGuideAgent.GetModuleByCondition(0, battleLevelId);
		if(list != null && list.Count > 0)
		{
			foreach(ModulePrototype _i in list)
			{
				s_moduleOpenLogic.AddOpenModule(_i);
			}
		}

		//召唤师等级开启
		int level = (int)GameData.instance.summoner.level;
		list = NGUIManager.instance.uiGuideAgent.GetModuleByCondition(1, level.ToString());
		if(list != null && list.Count > 0)
		{
			foreach(ModulePrototype _i in list)
			{
				s_moduleOpenLogic.AddOpenModule(_i);
			}
		}
    }

	public static bool CheckLevelModuleOpen()
	{
		//召唤师等级开启
		int level = (int)GameData.instance.summoner.level;
		List<ModulePrototype> list = NGUIManager.instance.uiGuideAgent.GetModuleByCondition(1, level.ToString());
		if(list != null && list.Count > 0)
		{
			foreach(ModulePrototype _i in list)
			{
				s_moduleOpenLogic.AddOpenModule(_i);
			}
		}
		
		// Announcements start only when no room change is under way, the player is in the main
		// city and nothing is already playing. Otherwise the modules stay queued and the method
		// returns false.
		if (!MainThread.instance.roomManager.isChangeing && MainThread.instance.IsMainCity() && !IsModuleOpenning)
		{
			return StartModuleOpen();
		}
		return false;
	}

	/// <summary>
	/// Only queues modules and always returns false; StartModuleOpen runs later from another path.
	/// </summary>
	public static bool CheckMissionFinishedOpen(string taskId)
	{
		List<ModulePrototype> list = NGUIManager.instance.uiGuideAgent.GetModuleByCondition(2, taskId);
		if(list != null && list.Count > 0)
		{
			foreach(ModulePrototype _i in list)
			{
				s_moduleOpenLogic.AddOpenModule(_i);
			}
		}
		return false;
	}

    public static void InterruptModuleOpenning()
    {
        if (IsModuleOpenning)
        {
            s_moduleOpenLogic.InterruptOpen();
        }
    }
	public static string GetLastBattleLevel()
	{
		string battleId = string.Empty;
		battleId = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(true);
		// A battle record of "0" is replaced by the fixed id "100000" before it is used for
		// lookups.
		if(battleId == "0")
		{
			battleId = "100000";
		}
		return battleId;
    }

    /// <summary>
    /// 开启功能，进行测试
    /// </summary>
    /// <param name="moduleId"></param>
    public static void StartModuleTesting( string moduleId )
    {
        ModulePrototype module = null;
        // If the module is already queued, AddOpenModule only logs it, but StartModuleOpen still
        // plays the queue.
        if ( GameModuleConfig.GetModulePrototype( moduleId, out module ) )
        {
			s_moduleOpenLogic.AddOpenModule(module);
            StartModuleOpen();
        }
        else
        {
            Debuger.LogError("没找到模块号：" + moduleId);
        }
    }

    /// <summary>
    /// 功能开启测试方法，用于演示
    /// </summary>
    public static void StartAllModuleOpen()
    {
        List<ModulePrototype> moduleList = GameModuleConfig.GetAllGuideOpenModules();
        for (int i = 0; i < moduleList.Count; i++ )
        {
            ModulePrototype module = moduleList[i];
            s_moduleOpenLogic.AddOpenModule( module );
        }
        StartModuleOpen();
    }
}
