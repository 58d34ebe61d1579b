/*
 * Keeps the queue of modules waiting to be announced and plays them one by one, loading a
 * UIModuleOpen prefab for the front module each time. While playing, it stops any running guide
 * and masks the screen. When the queue empties, FinishedOpen lifts the mask and calls
 * UIGuideMgr.CheckGuideStart, which continues a stopped guide or starts the next queued one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIModuleOpenLogic
{
	UIModuleOpen m_moduleOpenUI;
	List<ModulePrototype> m_openModuleList = new List<ModulePrototype>();
	public bool m_isModuleOpenning = false;
	
	public void StartModuleOpen()
	{
		if (m_openModuleList.Count == 0)
		{
			FinishedOpen();
			return;
		}
        if (UIGuideMgr.IsGuidePlaying)
        {
            UIGuideMgr.StopGuide();
        }
		m_isModuleOpenning = true;
        HUDRoot.OpenScreenMask( HUDRoot.ScreenMaskType.game, true );
        // The front module travels as the load parameter and leaves the queue only when the load
        // completes, in LoadModuleOpenUIEnd.
        ObjectPool.LoadPrefab(UIModuleOpen.PREFAB_NAME, LoadModuleOpenUIEnd, m_openModuleList[0], false);
	}
	
	void LoadModuleOpenUIEnd(GameObject go, object para)
	{
		if (go == null)
		{
			FinishedOpen();
			return;
		}

		HudManager.AddHudRoot(go, HUDRoot.guide);
		if (NGUIManager.instance.GetActivePanelCnt() > 1)
		{
			NGUIManager.instance.CloseAllPanelExceptMain(false);
		}
		if (NGUIManager.instance.mainCityAgent != null && NGUIManager.instance.mainCityAgent.lastPanel != null)
		{
			MainThread.instance.nguiManager.mainCityAgent.lastPanel.HideMissionHandTips();
		}
		ModulePrototype module = (ModulePrototype) para;
		if(m_openModuleList.Contains(module))
			m_openModuleList.Remove(module);
		m_moduleOpenUI = go.GetComponent<UIModuleOpen>();
		m_moduleOpenUI.StartOpen(module, GotoNextOpen);
	}

    /// <summary>
    /// The end callback of each announcement, which loops back into StartModuleOpen until the queue
    /// is empty.
    /// </summary>
    public void GotoNextOpen()
    {
        if (m_openModuleList.Count == 0)
        {
            FinishedOpen();
        }
        else
        {
            StartModuleOpen();
        }
    }
	
	public void InterruptOpen()
	{
		m_isModuleOpenning = false;
		m_openModuleList.Clear();
        HUDRoot.OpenScreenMask( HUDRoot.ScreenMaskType.game, false );
		// Skipped if no announcement was ever loaded, since m_moduleOpenUI is then null.
		if (m_moduleOpenUI != null)
			m_moduleOpenUI.InterruptOpen();
	}
	
	public void FinishedOpen()
	{
		m_isModuleOpenning = false;
		m_openModuleList.Clear();
        HUDRoot.OpenScreenMask( HUDRoot.ScreenMaskType.game, false );
        UIGuideMgr.CheckGuideStart();
	}

	public int GetOpenListCount()
	{
		return m_openModuleList.Count;
	}
    /// <summary>
    /// Unlike FinishedOpen, this leaves the screen mask and the guides untouched.
    /// </summary>
    public void ClearOpenModuleList()
    {
		m_isModuleOpenning = false;
		m_openModuleList.Clear();
    }

	/// <summary>
	/// Duplicate prototypes are logged and ignored, so each module appears at most once in the
	/// queue.
	/// </summary>
	public void AddOpenModule(ModulePrototype mp)
	{
		if (m_openModuleList.Contains(mp))
		{
			Debuger.LogError("当前有重复游戏模块开启项，模块id:" + mp.m_id);
			return;
		}
		
		m_openModuleList.Add(mp);
	}
}
