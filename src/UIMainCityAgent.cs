/*
 * Holds per-system icon state for the main-city panel and pushes changes to the registered
 * UIPanelMainCity. The state covers visibility, the corner flag, callbacks and use of the shared
 * common slots. The constructor creates one MainCityIconLogic per SystemEnum value, so lookups by
 * enum member always find an entry. Show, Hide, ShowFlag and HideFlag change the state and then
 * ask the panel to refresh that icon. With no panel registered, only the state changes.
 * RegisterMainCityPanel stores the panel, recomputes visibility from opened modules and then
 * recomputes flags. Common icons take slots from a pool of two, returned by HideCommon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主城面板类逻辑处理
/// 1、更改图标图片
/// 2、隐藏，显示图标提示图标
/// 3、显示隐藏图标
/// </summary>
public class UIMainCityAgent
{
    public UIPanelMainCity lastPanel;
    Dictionary<SystemManager.SystemEnum, MainCityIconLogic> m_iconExs = new Dictionary<SystemManager.SystemEnum, MainCityIconLogic>();
    /// <summary>
    /// 主城界面中，通用图标的中功能图标的数量
    /// </summary>
    int m_commonCount = 2;

    /// <summary>
    /// State bag per system; the panel reads these fields when it refreshes icons.
    /// </summary>
    public class MainCityIconLogic
    {
        /// <summary>
        /// 显示功能图标角标的标志
        /// </summary>
        public bool flagShow = false;
        /// <summary>
        /// 通用图标的名字
        /// </summary>
        public string name;
        public System.Action click;
        public Func<bool, bool> checkShow;
        public Func<bool, bool> checkShowFlag;

        /// <summary>
        /// ShowCommon and HideCommon require this true; Show and Hide refuse icons that have it
        /// set.
        /// </summary>
        public bool isCommon = false;
        public SystemManager.SystemEnum sys = SystemManager.SystemEnum.other;
        /// <summary>
        /// Starts true; UpdateAlreadyOpenSys overwrites it for icons the panel does not mark
        /// common.
        /// </summary>
        public bool show = true;
    }

    public UIMainCityAgent()
    {
        if (m_iconExs.Count == 0)
        {
            foreach(var name in Enum.GetNames(typeof(SystemManager.SystemEnum)))
            {
                // Enum names that share a value parse to the same key, and the indexer keeps the
                // last logic without throwing.
                var sys = (SystemManager.SystemEnum)Enum.Parse(typeof(SystemManager.SystemEnum), name);
                var logic = new MainCityIconLogic();
                logic.sys = sys;
                m_iconExs[sys] = logic;
            }
        }
    }
    public static string GetIconSprite(SystemManager.SystemEnum sys)
    { 
        // Only king and rune have a sprite; every other system gets an empty string.
        switch (sys)
        {
            case SystemManager.SystemEnum.king:
                return "ui_jingji_wangzuo";
            case SystemManager.SystemEnum.rune:
                return "ui_zhujiemian_fuwen";
        }
        return string.Empty;
    }
    public MainCityIconLogic GetIconLogic(SystemManager.SystemEnum sys)
    {
        // The indexer throws only for a value outside the enum's named members, since the
        // constructor added all of them.
        return m_iconExs[sys];
    }
    /// <summary>
    /// 获取通用图标们
    /// </summary>
    public List<MainCityIconLogic> GetCommonIcons()
    {
        var commonIconNames = new List<MainCityIconLogic>();
        foreach(var iconLogic in m_iconExs.Values)
        {
            // Returns common icons currently shown, in dictionary enumeration order.
            if (iconLogic.isCommon && iconLogic.show)
            {
                commonIconNames.Add(iconLogic);
            }
        }
        return commonIconNames;
    }

    public void AddClickCallback(SystemManager.SystemEnum sys, System.Action click)
    {
        var logic = GetIconLogic(sys);
        // += chains delegates, so repeated adds all fire; ShowCommon replaces the chain and
        // HideCommon clears it.
        logic.click += click;
    }

    /// <summary>
    /// 检查这个图标要不要显示（适用于普通图标）
    /// </summary>
    public void CheckShow(SystemManager.SystemEnum sys)
    {
        if (lastPanel != null)
        {
            var icon = lastPanel.GetIcon(sys);
            icon.CheckShow();
        }
    }
    public void CheckShowAll()
    {
        if (lastPanel != null)
        {
            lastPanel.CheckIcon();
        }
    }
    /// <summary>
    /// 显示图标（需要CheckShow）
    /// </summary>
    /// <param name="sys"></param>
    public void Show(SystemManager.SystemEnum sys)
    {
        var logic = GetIconLogic(sys);
        if (logic.isCommon)
        {
            Debuger.LogError("函数使用错误。主城界面通用图标不能当成普通图标显示。请用ShowCommon()。当前要显示在通用图标的系统：" + sys);
            return;
        }
        logic.show = true;
        CheckShow(sys);
    }
    /// <summary>
    /// 隐藏图标（需要CheckShow）
    /// </summary>
    /// <param name="sys"></param>
    public void Hide(SystemManager.SystemEnum sys)
    {
        var logic = GetIconLogic(sys);
        if (logic.isCommon)
        {
            Debuger.LogError("函数使用错误。主城界面通用图标不能当成普通图标隐藏。请用HideCommon()。当前要显示在通用图标的系统：" + sys);
            return;
        }
        logic.show = false;
        CheckShow(sys);
    }
    /// <summary>
    /// 添加图标显示状态的逻辑
    /// </summary>
    public void AddCheckShowCallback(SystemManager.SystemEnum sys, Func<bool, bool> checkShow)
    {
        var logic = GetIconLogic(sys);
        // Assignment replaces any earlier check rather than combining with it.
        logic.checkShow = checkShow;
    }
    /// <summary>
    /// 检查功能图标角标的显示（适用于所有能够显示的图标）
    /// </summary>
    public void CheckShowFlag(SystemManager.SystemEnum sys)
    {
        if (lastPanel != null)
        {
            var icon = lastPanel.GetIcon(sys);
            icon.CheckShowFlag();
        }
    }
    /// <summary>
    /// 检查功能图标角标状态
    /// </summary>
    /// <param name="sys"></param>
    /// <param name="updatePanel"></param>
    public void CheckFlagLegacy(SystemManager.SystemEnum sys, bool updatePanel = true)
    {
        var logic = GetIconLogic(sys);
        // Recomputes flagShow for three systems; recruit keeps its value but still refreshes, and
        // any other system returns without refreshing.
        switch (sys)
        {
            case SystemManager.SystemEnum.recruit:
                break;
            case SystemManager.SystemEnum.summonerHall:
                logic.flagShow = MainThread.instance.nguiManager.hallAgentNew.CanUnlockOrSiteEmpty();
                break;
            case SystemManager.SystemEnum.hero:
                logic.flagShow = GameData.instance.summoner.CanStrong();
                break;
            case SystemManager.SystemEnum.rune:
                logic.flagShow = GameData.instance.summoner.runeNewData.GetRuneHintSign();
                break;
            default:
                return;
        }
        // CheckShowFlagAll passes false, then refreshes every flag in one CheckIconFlag call.
        if (updatePanel)
        {
            CheckShowFlag(sys);
        }
    }
    /// <summary>
    /// 检查全部功能图标角标的显示状态
    /// </summary>
    public void CheckShowFlagAll(bool isFirst)
    {
        if (lastPanel != null)
        {
            foreach (var icon in lastPanel.icons)
            {
                this.CheckFlagLegacy(icon.sys, false);
            }
            lastPanel.CheckIconFlag(isFirst);
        }
    }
    /// <summary>
    /// 显示功能图标角标（需要CheckShowFlag）
    /// </summary>
    /// <param name="sys"></param>
    public void ShowFlag(SystemManager.SystemEnum sys)
    {
        var logic = GetIconLogic(sys);
        logic.flagShow = true;
        CheckShowFlag(sys);
    }
    /// <summary>
    /// 隐藏功能图标角标（需要CheckShowFlag）
    /// </summary>
    /// <param name="sys"></param>
    public void HideFlag(SystemManager.SystemEnum sys)
    {
        var logic = GetIconLogic(sys);
        logic.flagShow = false;
        CheckShowFlag(sys);
    }
    /// <summary>
    /// 改变图标图片
    /// </summary>
    public void ChageFalgSprite(SystemManager.SystemEnum sys,string sprName)
    {
        if (lastPanel != null)
        {
            var icon = lastPanel.GetIcon(sys);
            // A null or empty sprite name leaves the icon unchanged. normalSprite is set too so
            // the button returns to the new image when its state resets.
            if (!string.IsNullOrEmpty(sprName))
            {
                UIHelper.SetUISpriteTexture(icon.sprite, sprName);
                icon.button.normalSprite = sprName;
            }
        }
    }
    public void SetCheckShowFlag(SystemManager.SystemEnum sys, Func<bool, bool> checkShowFlag)
    {
        var logic = GetIconLogic(sys);
        logic.checkShowFlag = checkShowFlag;
    }
    /// <summary>
    /// 显示主城通用图标
    /// </summary>
    public void ShowCommon(SystemManager.SystemEnum sys, string name = "", System.Action click = null)
    {
        var logic = GetIconLogic(sys);
        // Checks run in this order: already shown, not common, then no free slot. Because show
        // starts true, this proceeds only after the icon has been hidden.
        if (logic.show)
        {
            Debuger.LogError("主城界面通用图标重复显示。当前要显示在通用图标的系统：" + sys);
            return;
        }
        if (!logic.isCommon)
        {
            Debuger.LogError("主城界面图标不能当成通用图标显示。当前要显示在通用图标的系统：" + sys);
            return;
        }
        // The pool starts at 2; two successful calls bring it to 0 and a third logs and returns
        // until HideCommon frees a slot.
        if (m_commonCount == 0)
        {
            Debuger.LogError("主城界面通用图标数量不足。当前要显示在通用图标的系统：" + sys);
            return;
        }
        logic.show = true;
        // click is replaced, not chained, and name is overwritten with the default "" when no name
        // is passed.
        logic.click = click;
        logic.name = name;
        logic.isCommon = true;
        m_commonCount--;

        if (lastPanel != null)
        {
            lastPanel.CheckCommonIcon();
        }
    }
    /// <summary>
    /// 隐藏主城通用图标
    /// </summary>
    public void HideCommon(SystemManager.SystemEnum sys)
    {
        var logic = GetIconLogic(sys);
        if (!logic.show)
        {
            Debuger.LogError("主城界面通用图标重复隐藏。当前要显示在通用图标的系统：" + sys);
            return;
        }
        if (!logic.isCommon)
        {
            Debuger.LogError("主城界面图标不能当成通用图标隐藏。当前要显示在通用图标的系统：" + sys);
            return;
        }
        logic.show = false;
        // name is kept; only show and click are reset before the slot is returned.
        logic.click = null;
        m_commonCount++;

        if (lastPanel != null)
        {
            lastPanel.CheckCommonIcon();
        }
    }

    /// <summary>
    /// 更新本地已开放系统，并检查图标是否需要显示
    /// </summary>
    public void UpdateAlreadyOpenSys()
    {
        if (lastPanel == null)
        {
            return;
        }
        foreach (var icon in lastPanel.icons)
        {
            // other and none are never checked against module opening.
            if (icon.sys == SystemManager.SystemEnum.other || icon.sys == SystemManager.SystemEnum.none)
            {
                continue;
            }
            var logic = GetIconLogic(icon.sys);
            // Uses the panel icon's isCommon, not the logic's, to skip common icons.
            if (icon.isCommon)
            {
                continue;
            }
            logic.show = SystemManager.CheckModuleOpened(icon.sys);
        }
        CheckShowAll();
    }

    public void RegisterMainCityPanel(UIPanelMainCity ui)
    {
        lastPanel = ui;
        // The panel must be stored first, because both calls return early when lastPanel is null.
        // Visibility is settled before flags.
        this.UpdateAlreadyOpenSys();
        this.CheckShowFlagAll(true);
    }

    public void GetChatPushTip(JSONObject msgObj)
    {
        if (lastPanel)
        {
            lastPanel.chatPushTip.GetData(msgObj);
        }
    }

    public void OpenSystemFunc(System.Action<Vector3> callback, SystemManager.SystemEnum sys)
    {
        if (lastPanel != null)
        {
            lastPanel.OpenSystemFunc(callback, sys);
        }
    }

    public GuideRect GetSysIconRect(SystemManager.SystemEnum sys)
    {
        if (lastPanel == null)
        {
            return null;
        }
        var icon = lastPanel.GetIcon(sys);
        if (icon == null)
        {
            return null;
        }
        // Builds the guide rect from the sprite's world position and its pixel width and height.
        return new GuideRect(icon.sprite.transform.position, icon.sprite.width, icon.sprite.height);
    }
    public void CheckStartGuide()
    {
        if (lastPanel != null)
        {
            foreach (var icon in lastPanel.icons)
            {
                switch (icon.sys)
                {
                    case SystemManager.SystemEnum.other:
                        break;
                    case SystemManager.SystemEnum.none:
                        break;
                    case SystemManager.SystemEnum.fashion:
                        break;
                    case SystemManager.SystemEnum.troop:
                        break;
                    case SystemManager.SystemEnum.forge:
                        break;
                    default:
                        break;
                }
            }
        }
    }

    void GotoOpenPlus()
    {
        // Masks around the panel's tweenPlusObj. Opening the plus then removes the mask through
        // StartOpenPlus, and finishing it runs CheckStartGuide.
        HudManager.ShowGuideMask(NGUIManager.instance.mainCityAgent.lastPanel.tweenPlusObj, string.Empty, 0.5f, true);
        NGUIManager.instance.mainCityAgent.lastPanel.SetPlusOpenStartAction(StartOpenPlus);
        NGUIManager.instance.mainCityAgent.lastPanel.SetPlusOpenEndAction(CheckStartGuide);
    }

    void StartOpenPlus()
    {
        HudManager.HideGuideMask();

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
    }
}
