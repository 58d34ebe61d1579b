/*
 * Wraps one config row as a clickable entry. Init copies its text fields and turns the panel
 * column into a ModulePanelType. RefreshState uses the SystemManager unlock checks to decide
 * whether the entry is usable, and GoToPanel either shows a hint or opens the matching panel.
 * RefreshState has to run after Init and before GoToPanel or any display, because m_isActive stays
 * false until then.
 */
using UnityEngine;

public class ToStrongerItem
{
    /// <summary>
    /// These values are the integers stored in the config's panel column. A value with no case in
    /// RefreshState, such as WarStudio, leaves the entry inactive.
    /// </summary>
    public enum ModulePanelType
    {
        None = -1,
        MapLevel = 0,
        Equip = 1,
        Rune = 2,
        GenBox = 3,
        WarStudio = 4,
        WarStudioRune = 41,
        RoleEquip = 101,
        RoleSkill = 102,
        RoleSoul = 103,
        RoleStage = 104,
        RoleFashion = 105,
    }


    public string m_id;
    public string m_moduleName;
    public string m_moduleIcon;
    public bool m_isActive;
    public ModulePanelType m_panelType = ModulePanelType.None;
    
    public void Init(ToStrongerConfig.ModuleItem item)
    {
        m_id = item.m_id;
        m_moduleName = item.m_moduleName;
        m_moduleIcon = item.m_moduleIcon;
        int panelType = -1;
        // TryParse leaves 0 on failure, which would read as MapLevel, so failure is reset to -1
        // (None). An integer with no named member is still cast; for example, 7 falls to the
        // default branches, so the entry stays inactive and opens nothing.
        if (!int.TryParse(item.m_modulePanel, out panelType))
        {
            panelType = -1;
        }
        m_panelType = (ModulePanelType)panelType;
        m_isActive = false;
    }

    public void RefreshState()
    {
        // Starting from false on every call means a module that is no longer open turns the entry
        // off again. MapLevel is always usable. WarStudioRune uses the condition check rather than
        // the opened check. The five role entries all depend on the hero module.
        m_isActive = false;
        switch (m_panelType)
        {
            case ModulePanelType.MapLevel:
                m_isActive = true;
                break;
            case ModulePanelType.Equip:
                if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.equip))
                {
                    m_isActive = true;
                }
                break;
            case ModulePanelType.Rune:
                if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.rune))
                {
                    m_isActive = true;
                }
                break;
            case ModulePanelType.GenBox:
                if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.recruit))
                {
                    m_isActive = true;
                }
                break;
            case ModulePanelType.WarStudioRune:
                if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.runeRob))
                {
                    m_isActive = true;
                }
                break;
            case ModulePanelType.RoleEquip:
            case ModulePanelType.RoleSkill:
            case ModulePanelType.RoleSoul:
            case ModulePanelType.RoleStage:
            case ModulePanelType.RoleFashion:
                if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.hero))
                {                    
                    m_isActive = true;
                }
                break;
            default:
                break;
        }
    }

    public void GoToPanel()
    {
        // A locked entry only shows a hint and opens no panel.
        if (!m_isActive)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("功能未解锁"), 0f);
            return;
        }
        switch (m_panelType)
        {
            case ModulePanelType.MapLevel:
                NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_MAP, null, false);
                break;
            case ModulePanelType.Equip:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO), 1, false);
                break;
            case ModulePanelType.Rune:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_RUNE), null, false);
                break;
            case ModulePanelType.GenBox:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW), null, false);
                break;
            case ModulePanelType.WarStudioRune:
                NGUIManager.instance.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.RuneBoss);
                break;
            case ModulePanelType.RoleEquip:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 0, false);
                break;
            case ModulePanelType.RoleSkill:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 1, false);
                break;
            case ModulePanelType.RoleSoul:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 2, false);
                break;
            case ModulePanelType.RoleStage:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 3, false);
                break;
            case ModulePanelType.RoleFashion:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", "0", "1" }, false);
                break;
            default:
                break;
        }
    }
}
