/*
 * Keeps the main-city screen in step with the summoner's data: the top bar (level, energy,
 * currencies, experience bar, head sprite, VIP digits), the team capacity label, a tip prefab on
 * each hero slot, and which side icons and icon flags are visible. InitImp wires the buttons once.
 * UpdatePanel registers the panel with mainCityAgent, runs the first-time checks and starts
 * UpdateData on a 2-second repeat, which OnDisable cancels. Each MainCityIcon keeps a reference
 * back to this panel and repositions its grids. Icon show and flag rules come from
 * MainCityIconLogic objects fetched from mainCityAgent by sys. updateDataDebug, when not none,
 * narrows each refresh to a single category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PackTool;

public class UIPanelMainCity : UIPanelBase
{
    /// <summary>
    /// Static handle assigned in InitImp, so it points at the panel that was initialized most
    /// recently.
    /// </summary>
    public static UIPanelMainCity instance;

    public UILabel label_roleName;          // 召唤师名
    public UILabel label_capacity;          // 队伍战力
    public UITweenExSequence tween_capacity;// 队伍战力动画
    public UILabel label_energy;            // 体力
    public UILabel label_level;             // 等级
    public UILabel label_gold;              // 翡翠
    public UILabel label_zs;                // 钻石
    public GameObject flag_zs;              // 钻石活动标记
    public UIButton button_addEnergy;       // 为体力加号按钮
    public UIButton button_addGold;         // 为金币加号按钮
    public UIButton button_addZS;           // 为钻石加号按钮
    public UIButton button_showRoleInfo;    // 召唤师信息按钮
    public UISprite[] sprite_VIP;           // vip

    /// <summary>
    /// Configured in the inspector; InitImp must call Init on every entry before any of their
    /// buttons are clicked. GetIcon returns the first entry that matches.
    /// </summary>
    public UIPanelMainCity.MainCityIcon[] icons; // 主界面所有icon 只配左右主界面 

    /// <summary>
    /// These four grids are repositioned as a pair (by H or V direction) whenever an icon of that
    /// direction is shown or hidden.
    /// </summary>
    public UIGrid gridBotRightH;            // 左下配置 H
    public UIGrid gridBotRightV;            // 左下配置 V
    public UIGrid gridTopRightH;            // 右上配置 H
    public UIGrid gridTopRightV;            // 右上配置 V

    public UISprite sprite_expProcess;      // 经验条
    public UILabel label_exp;

    #region ==============召唤师头像==============-
    public UISprite sprite_icon;                       // 召唤师头像
    #endregion ==============召唤师头像==============-

    #region ==============卡牌槽==============
    public UIMainCityHeroItem[] heroItems;  // 卡牌槽位数组
    public GameObject[] heroTipPrefabs;     // 卡牌槽 特效

    public UIChatPushTip chatPushTip;

    /// <summary>
    /// The plus methods read its first child's TweenRotation and its own UIPlayTween and UIToggle
    /// components.
    /// </summary>
    public GameObject tweenPlusObj;
    public GameObject hMenuGridObj;
    /// <summary>
    /// These component references are looked up lazily on first use and then cached.
    /// </summary>
    private TweenPosition plusTweenPos;
    private TweenRotation plusRotate;
    private UIPlayTween plusTweenAnim;
    private UIToggle plusTweenToggle;

    /// <summary>
    /// Defaults to none, and every refresh category runs in that state; any other value lets only
    /// the checks tagged with that value run.
    /// </summary>
    private UIPanelMainCity.enDubug updateDataDebug;
    /// <summary>
    /// temp is reused as scratch text by SetRoleData; tempExp and tempLevel hold the exp and level
    /// from the last time the bar was drawn, starting at 0.
    /// </summary>
    private string temp;
    private long tempExp;
    private int tempLevel;

    /// <summary>
    /// Values are used as indexes into heroTipPrefabs, so that array needs at least 8 entries for
    /// huang (7) to be valid.
    /// </summary>
    private enum enHeroTip 
    {
        jiahao = 0,
        genghuan = 1,
        hong = 2,
        lv = 3,
        lan = 4,
        lan2 = 5,
        cheng = 6,
        huang=7,
    }
    public enum enDubug
    {
        none,
        icon,                      // icon相关功能解锁  眼睛
        jinengshengji,             // 技能升级   升级箭头
        chuanzhuangbei,            // 可以穿装备状态   加号
        genghaozhuangbei,          // 可以更好装备  换装备
        shengjizhuangbei,          // 可以升级装备  升级箭头
        qianghuazhuangbei,         // 可以强化装备  锤子
        hechengzhuangbei,          // 可以合成装备  合成
        chuandouhun,
        shengjidouhun,
        qianghuadouhun,
        jinjie,                    // 可以突破
        tianfu,                    // 可以点天赋
        res,                       // 体力 钻石 头像  等级 名字
        head,
        heroHead,
        vip,
        iconFlag,                 // icon文本状态
    }
    /// <summary>
    /// When an icon's sys equals this value, CheckShow logs each show or hide of that icon as an
    /// error so it stands out.
    /// </summary>
    public SystemManager.SystemEnum debugShowSys = SystemManager.SystemEnum.other;
    /// <summary>
    /// Static, so the setting outlives a single panel instance; it gates ShowMissionHandTips.
    /// </summary>
    private static bool m_isShowMissionTips = true;
    private static bool isRequestAdventureData = true;
    /// <summary>
    /// Stores the flag. On false it also hides the tips on mainCityAgent.lastPanel, but only when
    /// the current level is the main city and such a panel exists.
    /// </summary>
    public static void SetMissionGuideTipsActive(bool active)
    {
        m_isShowMissionTips = active;
        if (!active&&LevelLogicManage.instance.IsMainCity() && NGUIManager.instance.mainCityAgent.lastPanel!=null)
        {
            NGUIManager.instance.mainCityAgent.lastPanel.HideMissionHandTips();
        }
    }
    public void HideMissionHandTips()
    {
        if (m_missionTipsPanel != null)
        {
            m_missionTipsPanel.SetActive(false);
        }
    }
    /// <summary>
    /// The first call creates the tip holder. Later calls only reactivate it, so the prefab is
    /// loaded once per panel.
    /// </summary>
    public void ShowMissionHandTips()
    {
        if (!m_isShowMissionTips)
        {
            return;
        }
        if (m_missionTipsPanel != null)
        {
            m_missionTipsPanel.SetActive(true);
            if (m_spriteTipsObject!=null)
            {
                m_spriteTipsObject.SetActive(true);
            }
        }
        else
        {
            // Only the first mission icon is used, and the loop breaks even when that icon has no
            // button, so at most one holder is ever created.
            foreach (MainCityIcon icon in icons)
            {
                if (icon.sys == SystemManager.SystemEnum.mission)
                {
                    if (icon.button != null)
                    {
                        CreateMissionTipsObject(icon.button.gameObject);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Created by CreateMissionTipsObject; once it is non-null, show and hide only toggle it.
    /// </summary>
    private GameObject m_missionTipsPanel;
    private GameObject m_spriteTipsObject;

    /// <summary>
    /// Returns without creating anything when the button has no UIPanel beneath it, so the next
    /// ShowMissionHandTips retries. Otherwise it makes an empty sibling of the button at the same
    /// local position and loads "UIMissionGuide" asynchronously into it. The holder is assigned
    /// before loading starts, so a repeat call cannot create a second one, and hiding the holder
    /// also hides a prefab that arrives later.
    /// </summary>
    private void CreateMissionTipsObject(GameObject parant)
    {
        UIPanel panelTest = parant.GetComponentInChildren<UIPanel>();
        if(panelTest==null)
        {
            return;
        }
        m_missionTipsPanel = new GameObject("MissionTipsPanel");
        m_missionTipsPanel.transform.parent = parant.transform.parent;
        m_missionTipsPanel.transform.localPosition = parant.transform.localPosition;
        m_missionTipsPanel.transform.localScale = Vector3.one;
        // panelTest 不能用 因为会影响整个UI 显示逻辑 特效目前不知道如何规避
        PackTool.PrefabLoad.Load(
            "UIMissionGuide",
            new PackTool.ResourcesEnd<GameObject>(
                (GameObject obj, object p) =>
                {
                    // A failed load leaves the holder empty, with no retry.
                    if (obj != null)
                    {
                        GameObject node = UnityEngine.Object.Instantiate(obj) as GameObject;
                        node.transform.parent = m_missionTipsPanel.transform;
                        node.transform.localPosition = Vector3.zero;
                        node.transform.localScale = Vector3.one;
                        node.SetActive(true);
                    }
                }));
    }
    #endregion ==============卡牌槽==============

    /// <summary>
    /// The energy, gold and diamond buttons get their handlers added. The role info button uses Set
    /// first, which replaces any existing click delegates with the sound, and then Add, so the
    /// sound plays before ShowRoleInfo.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        instance = this;
        defaultDepth = -1;
        mainThread = thread;
        isLayerOne = false;
        shouldHideMainCam = false;
        EventDelegate.Add(button_addEnergy.onClick, AddEnergy);
        EventDelegate.Add(button_addGold.onClick, AddGlod);
        EventDelegate.Add(button_addZS.onClick, AddZS);
        EventDelegate.Set(button_showRoleInfo.onClick, () => { SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open); });
        EventDelegate.Add(button_showRoleInfo.onClick, ShowRoleInfo);
        // Init runs before SetHideMissionTipsCallback, so on the mission icon the tip-hiding
        // handler fires after OnButtonClick.
        foreach (MainCityIcon icon in icons)
        {
            icon.Init(thread, this);
            if (icon.sys == SystemManager.SystemEnum.mission)
            {
                icon.SetHideMissionTipsCallback(HideMissionHandTips);
            }
        }
        for (int i = 0; i < heroItems.Length; i++)
        {
            // The index is copied because a lambda capturing the shared loop variable i would see
            // heroItems.Length on every click, not its own slot.
            int heroIdx = i;
            EventDelegate.Add(heroItems[i].btn.onClick, () => { OpenHeroPanel(heroIdx); });
        }
    }

    /// <summary>
    /// 点击卡牌槽 按提示状态打开对应页签
    /// </summary>
    private void OpenHeroPanel(int idx)
    {
        // An empty slot sends the player to hallAgentNew instead of the hero panel.
        RoleData heroData = GameData.instance.summoner.GetBattleRoleDataByID(idx);
        if (heroData == null)
        {
            NGUIManager.instance.hallAgentNew.CheckOpen(null, false);
            return;
        }
        // The tab is chosen by the first check that holds, in the same priority order TopCheck
        // uses for slot tips, so the tab opened matches the tip shown. While a guide is playing
        // the checks are skipped and tab "0" is kept. Example: no equipment tips but a skill can
        // be upgraded gives tab "1".
        string tab = "0";
        if (!UIGuideMgr.IsGuidePlaying)
        {
            if (heroData.IsSlotsEquipPutOn() || heroData.IsSlotsEquipChange() || heroData.IsSlotsEquipUpgrade())
            {
                tab = "0";
            }
            else if (heroData.CanSkillUpgrade())
            {
                tab = "1";
            }
            else if (heroData.stageAgent.IsNeedStageUpTip() || heroData.stageAgent.IsNeedStageSkillUpTip())
            {
                tab = "3";
            }
            else if (SoulAgent.hasSoulChainActivatable(heroData.roleid, heroData.stageAgent.m_stage))
            {
                tab = "2";
            }
            else if (heroData.IsSlotsEquipStrong() || heroData.IsSlotsEquipForward() || heroData.IsSlotsEquipAwaken())
            {
                tab = "0";
            }
            else if (heroData.IsSlotsEquipCompose())
            {
                // The compose case opens the equipment info panel with mode "2" and the first
                // composable equipment, and returns before the hero panel opens.
                MainThread.instance.nguiManager.ShowPanel(
                    UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO),
                    new string[] { "2", heroData.GetFirstSlotsEquipCompose() }, false);
                return;
            }
        }
        MainThread.instance.nguiManager.ShowPanel(
            UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW),
            new string[] { tab, idx.ToString() }, false);
    }

    private void OnClickOfflineBtn()
    {
    }

    protected override void OnDispose()
    {
        // mainThread is only set by InitImp, so this guard covers disposal of a panel that was
        // never initialized.
        if (mainThread == null || mainThread.nguiManager == null || mainThread.nguiManager.mainCityAgent == null)
        {
            return;
        }
        mainThread.nguiManager.mainCityAgent.RegisterMainCityPanel(null);
    }

    private void OnDisable()
    {
        // Stops the UpdateData repeat that UpdatePanel started with InvokeRepeating.
        CancelInvoke();
    }

    #region -- 经验 ---
    /// <summary>
    /// Ensures the name label is written only once, on the first UpdateData that finds a role.
    /// </summary>
    private bool IsInit;
    /// <summary>
    /// Registers this panel, refreshes energy, fills the common icons, then runs the first-time
    /// flag and icon checks. After that it starts the periodic refresh, writes the capacity without
    /// animation through TopCheck(true), and finally repositions the grids and asks each agent to
    /// refresh its flags.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        mainThread.nguiManager.mainCityAgent.RegisterMainCityPanel(this);
        RoleEnergyAgent.RequireGetCurEnergy();
        CheckCommonIcon();
        CheckIconFlag(true);
        CheckIcon(true);

        // 活动
        flag_zs.SetActive(MainThread.instance.nguiManager.paymentOrderAgent.IShowRenewMark());

        #region UpdateData 方案1
        // All slot tip prefabs start hidden; TopCheck's SetFlag decides which one each slot gets.
        foreach (GameObject heroTipPrefab in heroTipPrefabs)
        {
            heroTipPrefab.SetActive(false);
        }
        UpdateData();
        // Invoked by method name, so renaming UpdateData would silently stop the 2-second refresh.
        InvokeRepeating("UpdateData", 0.0f, 2.0f);
        #endregion UpdateData 方案1
        //顶部数据计算
        TopCheck(true);


        gridBotRightH.Reposition();
        gridBotRightV.Reposition();
        gridTopRightH.Reposition();
        gridTopRightV.Reposition();

        mainThread.nguiManager.missionAgent.ShowOrHideFlag();

        // 检查冒险箭头状态
        mainThread.nguiManager.adventureAgent.CheckFlagState();

        //检查召唤师装备箭头状态
        mainThread.nguiManager.equipInfoAgent.CheckMainCityFlagState();

        //检查是否为商店折扣
        mainThread.nguiManager.shopInfoAgent.CheckRechargeState();

        mainThread.nguiManager.heroInfoAgent.CheckMainCityFlagPrompt();
        mainThread.nguiManager.shopInfoAgent.InitAndShowFlag();
        mainThread.nguiManager.slaveAgent.luckyDrawAgent.RequestDrawPanelData(null);
        ShowMissionHandTips();

        flag_zs.SetActive(false);
    }
    /// <summary>
    /// 数据刷新  体力、队伍战斗力等顶部数据刷新
    /// </summary>
    private void UpdateData()
    {
        // Returns until the battle player and its summoner data exist, so the labels keep their
        // old text until then.
        Role role = mainThread.roleManager.battlePlayer;
        if (role == null || role.summonerData == null)
        {
            return;
        }
        if (!IsInit)
        {
            if (label_roleName != null)
            {
                label_roleName.text = role.name;
            }
            IsInit = true;
        }
        // UpdateData does not call TopCheck; capacity and slot tips only change when TopCheck is
        // called.
        SetRoleData(role);
        if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.iconFlag)
        {
            CheckIconFlag(false);
        }
        if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.icon)
        {
            CheckIcon(false);
        }
    }
    #endregion -- 经验  1-

    #region ==============头部数据==============

    // 体力
    private void AddEnergy()
    {
        RoleEnergyAgent.TryBuyEnergy();
    }
    // 金币
    private void AddGlod()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_SHOP, null);
    }
    // 钻石
    private void AddZS()
    {
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
    }

    // 召唤师资料 头部
    private void ShowRoleInfo()
    {
        mainThread.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO), null);
    }
    /// <summary>
    /// Capacity currently on display; it is the starting value of the next capacity tween.
    /// </summary>
    int oldCapacity;

    /// <summary>
    /// With isFirst the label is written directly and the baseline is recorded. Later calls do not
    /// write the label. Instead, on a change they set the From element to animate from old to new
    /// and replay the sequence. Example: 1200 becomes 1350, so the tween goes 1200 to 1350 and
    /// oldCapacity becomes 1350, and another reading of 1350 then does nothing.
    /// </summary>
    public void TopCheck(bool isFirst = false)
    {
        SummonerDataMe newSummoner = GameData.instance.summoner;
        int newCapacity = newSummoner.GetTeamCapacity();

        if (isFirst)
        {
            label_capacity.text = newSummoner.GetTeamCapacity().ToString();
            oldCapacity = newCapacity;
        }
        else
        {
            if (newCapacity != oldCapacity)
            {
                // 先播放动画 然后修改数据
                UISeqElement ele = tween_capacity.FindElement(UITweenExSequence.enTween.From);
                ele.m_iFrom = oldCapacity;
                ele.m_iTo = newCapacity;

                tween_capacity.ResetPlay();
                oldCapacity = newCapacity;
            }
        }
        // 计算卡牌槽状态
        int unlockLv;

        UIMainCityHeroItem.enState finalState = UIMainCityHeroItem.enState.normal;
        // Example: unlock level 15 shows "Lv 15", or "lvl.15" when the language is EN.
        string tipNew = "Lv {0}";

        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            tipNew = "lvl.{0}";
        }
        // Slot i maps to battle role index i. A hero gives normal. With no hero, a summoner level
        // at or above HallSiteUnlock.GetOpenLv(i) gives add, otherwise unlock with the level text.
        // Example: summoner level 10 and unlock level 15 gives unlock; at level 15 it becomes add.
        for (int i = 0; i < heroItems.Length; i++)
        {
            RoleData heroData = GameData.instance.summoner.GetBattleRoleDataByID(i);

            UIMainCityHeroItem item = heroItems[i];
            // A null slot is skipped, but a present slot is expected to carry a UIItemEx
            // component.
            if (item == null)
            {
                continue;
            }

            UIItemEx itemEx = item.GetComponent<UIItemEx>();

            UIMainCityHeroItem.enState state;
            unlockLv = HallSiteUnlock.GetOpenLv(i);
            if (heroData != null)
            {
                state = UIMainCityHeroItem.enState.normal;
            }
            else
            {
                if ((int)GameData.instance.summoner.level >= unlockLv)
                {
                    state = UIMainCityHeroItem.enState.add;
                }
                else
                {
                    state = UIMainCityHeroItem.enState.unlock;
                    item.unlockLv.text = string.Format(tipNew, unlockLv);
                }
            }
            itemEx.SetState((int)state);
            finalState = state;
            if (heroData != null)
            {
                item.gameObject.SetActive(true);
                RolePrototype rolePro = RolePrototype.Get(heroData.roleid);
                UIHelper.SetUISpriteTexture(item.icon, rolePro.iconCircle);

                //更新花卡牌icon上状态
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.chuanzhuangbei)
                {
                    if (heroData.IsSlotsEquipPutOn())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.jiahao]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.genghaozhuangbei)
                {
                    if (heroData.IsSlotsEquipChange())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.genghuan]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.shengjizhuangbei)
                {
                    if (heroData.IsSlotsEquipUpgrade())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.lan]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.jinengshengji)
                {
                    if (heroData.CanSkillUpgrade())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.huang]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.jinjie)
                {
                    if (heroData.stageAgent.IsNeedStageUpTip()
                        || heroData.stageAgent.IsNeedStageSkillUpTip())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.huang]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.tianfu)
                {
                    if (SoulAgent.hasSoulChainActivatable(heroData.roleid, heroData.stageAgent.m_stage))
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.huang]);
                        continue;
                    }
                }
                // The qianghuazhuangbei debug value enables all three of the strong, forward and
                // awaken checks.
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.qianghuazhuangbei)
                {

                    if (heroData.IsSlotsEquipStrong())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.cheng]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.qianghuazhuangbei)
                {

                    if (heroData.IsSlotsEquipForward())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.cheng]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.qianghuazhuangbei)
                {

                    if (heroData.IsSlotsEquipAwaken())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.cheng]);
                        continue;
                    }
                }
                if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.hechengzhuangbei)
                {
                    if (heroData.IsSlotsEquipCompose())
                    {
                        item.SetFlag(heroTipPrefabs[(int)enHeroTip.huang]);
                        continue;
                    }
                }
                // Reached only when the slot has a hero but none of the checks held.
                item.SetFlag(null);
            }
            else
            {
                // An empty slot clears its icon sprite and tip but is not activated here, unlike a
                // filled slot.
                item.icon.spriteName = string.Empty;
                item.SetFlag(null);
            }
        }

        //检查召唤师头部提示
        mainThread.nguiManager.heroInfoAgent.CheckMainCityFlagPrompt();
    }

    /// <summary>
    /// Level and exp come from the role passed in, while money, head and VIP come from GameData's
    /// summoner; a null summoner skips everything. Labels are written only when their text differs,
    /// so the 2-second refresh touches only changed values.
    /// </summary>
    public void SetRoleData(Role role)
    {
        SummonerDataMe summoner = GameData.instance.summoner;

        if (summoner == null)
        {
            return;
        }
        if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.res)
        {
            temp = role.summonerData.level.ToString();
            if (label_level.text != temp)
            {
                label_level.text = temp;
            }
            // Energy above the restore cap is wrapped in an NGUI colour tag. Example: 130 with cap
            // 120 gives "[7ed259]130[-]/120", and 80 gives plain "80/120".
            if (RoleEnergyAgent.CurValue > RoleEnergyAgent.MaxRestoryEnergy)
            {
                temp = string.Format("[7ed259]{0}[-]/{1}", RoleEnergyAgent.CurValue, RoleEnergyAgent.MaxRestoryEnergy);
            }
            else
            {
                temp = RoleEnergyAgent.CurValue + "/" + RoleEnergyAgent.MaxRestoryEnergy;
            }
            if (label_energy.text != temp)
            {
                label_energy.text = temp;
            }
            // Money id 0 goes through Money.GetGoldShow with 1000000 as its second argument; id 1
            // is shown as the raw number.
            temp = Money.GetGoldShow(summoner.money.GetById(0), 1000000);
            if (label_gold.text != temp)
            {
                label_gold.text = temp;
            }
            temp = summoner.money.GetById(1).ToString();
            if (label_zs.text != temp)
            {
                label_zs.text = temp;
            }
            // The experience bar is redrawn only when exp or level changed since the last draw.
            if (summoner.exp != tempExp || summoner.level != tempLevel)
            {
                SetExpProcess(role);
                tempExp = summoner.exp;
                tempLevel = summoner.level;
            }
        }
        if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.head)
        {
            SetRoleHead(summoner.iconId);
        }
        if (updateDataDebug == UIPanelMainCity.enDubug.none || updateDataDebug == UIPanelMainCity.enDubug.vip)
        {
            // The VIP level is padded on the right with '~' to the sprite count, and each
            // character picks the sprite "ui_main_" plus that character. Example: VIP 7 with two
            // sprites gives "7~", so the sprites are "ui_main_7" and "ui_main_~". PadRight never
            // shortens, so extra digits are not shown.
            string v = GameData.instance.summoner.VipLevel.ToString().PadRight(sprite_VIP.Length, '~');
            for (int i = 0; i < sprite_VIP.Length; i++)
            {
                sprite_VIP[i].spriteName = "ui_main_" + v[i];
            }
        }
    }
    /// <summary>
    /// Up to the level cap, the fill is exp clamped to that level's upgradeExp entry, divided by
    /// that entry. Example: exp 450 and max 600 gives 0.75, and exp 700 gives 1. Above the cap the
    /// bar is full and the label uses the cap level's value. upgradeExp must have an entry at
    /// MAX_ROLE_LEVEL.
    /// </summary>
    private void SetExpProcess(Role role)
    {
        if (role.summonerData.level <= Const.MAX_ROLE_LEVEL)
        {
            int maxExp = mainThread.roleManager.upgradeExp[role.summonerData.level];
            sprite_expProcess.fillAmount = (float)((long)role.summonerData.exp > maxExp ? maxExp : (long)role.summonerData.exp) / ((float)maxExp);
            if (label_exp != null)
            {
                label_exp.text = role.summonerData.exp + "/" + maxExp;
            }
        }
        else
        {
            sprite_expProcess.fillAmount = 1;
            int maxExp = mainThread.roleManager.upgradeExp[Const.MAX_ROLE_LEVEL];
            if (label_exp != null)
            {
                label_exp.text = role.summonerData.exp + "/" + maxExp;
            }
        }
    }

    /// <summary>
    /// Starts empty, and SetRoleHead returns early while the id is unchanged.
    /// </summary>
    private string lastIconId = string.Empty;
    /// <summary>
    /// 设置召唤师头像
    /// </summary>
    /// <param name="iconId"></param>
    private void SetRoleHead(string iconId)
    {
        if (lastIconId.Equals(iconId))
        {
            return;
        }
        lastIconId = iconId;
        // The sprite is cleared when no picture name is found for the id.
        string iconName = SummonerHeadPictrue.GetHeadPictureName(iconId, 1);
        if (!string.IsNullOrEmpty(iconName))
        {
            sprite_icon.spriteName = iconName;
        }
        else
        {
            sprite_icon.spriteName = string.Empty;
        }
    }

    /// <summary>
    /// icon还在动画 保存 动画完了去取第一个未播放的 打开是
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="sys"></param>
    public void OpenSystemFunc(Action<Vector3> callback, SystemManager.SystemEnum sys)
    {
        this.callback = callback;
        var icon = GetIcon(sys);
        if (icon == null)
        {
            Debuger.LogError("没有找到系统icon:" + sys);
            return;
        }
        // 不会改变位置
        icon.CheckShow(false);
        if (icon.direction == MainCityIcon.Direciton.H)
        {
            gridBotRightH.Reposition();
            gridTopRightH.Reposition();
            OnRepositionEnd(icon);
        }
        else
        {
            gridBotRightV.Reposition();
            gridTopRightV.Reposition();
            OnRepositionEnd(icon);
        }
    }
    /// <summary>
    /// Shows the flag, runs ResetPos so the icon has a grid position, then passes the button's
    /// world position to the stored callback. Nothing happens when the callback is null.
    /// </summary>
    private void OnRepositionEnd(object obj)
    {
        MainCityIcon icon = (MainCityIcon)obj;
        if (icon != null && callback != null)
        {
            icon.CheckShowFlag(true);
            icon.ResetPos();
            callback.Invoke(icon.button.gameObject.transform.position);
        }
    }

    /// <summary>
    /// The last callback given to OpenSystemFunc; it stays set after being invoked.
    /// </summary>
    System.Action<UnityEngine.Vector3> callback;

    /// <summary>
    /// Each icon repositions its own grids when its visibility changes.
    /// </summary>
    public void CheckIcon(bool isFirst = false)
    {
        foreach (var item in icons)
        {
            item.CheckShow(isFirst);
        }
    }
    public void CheckIconFlag(bool isFirst)
    {
        foreach (var item in icons)
        {
            item.CheckShowFlag(isFirst);
        }
    }
    /// <summary>
    /// Both overloads return the first icon that matches, or null.
    /// </summary>
    public MainCityIcon GetIcon(UIPanelName.PanelNameType type)
    {
        foreach (var item in icons)
        {
            if (item.type == type)
            {
                return item;
            }
        }
        return null;
    }
    public MainCityIcon GetIcon(SystemManager.SystemEnum sys)
    {
        foreach (var item in icons)
        {
            if (item.sys == sys)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Common icons, in array order, are paired by position with the agent's common logic list.
    /// Leftover icons get sys none, which CheckShow hides. Example: three common icons and two
    /// logics leave the third with none and an empty name.
    /// </summary>
    public void CheckCommonIcon()
    {
        List<MainCityIcon> commIcons = new List<MainCityIcon>();
        foreach (var item in icons)
        {
            if (item.isCommon)
            {
                commIcons.Add(item);
            }
        }
        List<UIMainCityAgent.MainCityIconLogic> logicList = MainThread.instance.nguiManager.mainCityAgent.GetCommonIcons();
        for (int i = 0; i < commIcons.Count; i++)
        {
            MainCityIcon icon = commIcons[i];
            if (i < logicList.Count)
            {
                UIMainCityAgent.MainCityIconLogic logic = logicList[i];
                icon.sys = logic.sys;
                if (icon.name != null && !string.IsNullOrEmpty(logic.name))
                {
                    icon.name.text = logic.name;
                }
                string normalSpriteName = UIMainCityAgent.GetIconSprite(logic.sys);
                if (!string.IsNullOrEmpty(normalSpriteName))
                {
                    icon.button.normalSprite = normalSpriteName;
                }
            }
            else
            {
                icon.sys = SystemManager.SystemEnum.none;
                if (icon.name != null)
                {
                    icon.name.text = string.Empty;
                }
            }

            icon.CheckShow(false);
        }
    }

    /// <summary>
    /// Treated as open when the child's local z angle reads strictly between -10 and 10.
    /// </summary>
    public bool IsPlusOpened()
    {
        if (plusRotate == null)
        {
            plusRotate = tweenPlusObj.transform.GetChild(0).GetComponent<TweenRotation>();
        }
        float angleZ = plusRotate.transform.localEulerAngles.z;
        return angleZ < 10f && angleZ > -10f;
    }

    /// <summary>
    /// Plays every UIPlayTween on the object with Play(false). endGuide is added as a one-shot on
    /// the onFinished of the first UIPlayTween only.
    /// </summary>
    public void StartOpenPlus(EventDelegate.Callback endGuide)
    {
        if (plusTweenAnim == null)
        {
            plusTweenAnim = tweenPlusObj.GetComponent<UIPlayTween>();
        }
        UIPlayTween[] tweens = tweenPlusObj.GetComponents<UIPlayTween>();
        foreach (UIPlayTween tween in tweens)
        {
            tween.Play(false);
        }
        EventDelegate.Add(plusTweenAnim.onFinished, endGuide, true);
    }

    /// <summary>
    /// startGuide fires once, on the next change of the plus toggle.
    /// </summary>
    public void SetPlusOpenStartAction(EventDelegate.Callback startGuide)
    {
        if (plusTweenToggle == null)
        {
            plusTweenToggle = tweenPlusObj.GetComponent<UIToggle>();
        }
        EventDelegate.Add(plusTweenToggle.onChange, startGuide, true);
    }

    public void SetPlusOpenEndAction(EventDelegate.Callback endGuide)
    {
        if (plusTweenAnim == null)
        {
            plusTweenAnim = tweenPlusObj.GetComponent<UIPlayTween>();
        }
        EventDelegate.Add(plusTweenAnim.onFinished, endGuide, true);
    }

    private void Awake()
    {
    }

    #endregion ==============头部数据==============

    /// <summary>
    /// One side icon as configured in the inspector. thread and parent exist only after Init.
    /// </summary>
    [Serializable]
    public class MainCityIcon
    {
        public UIPanelName.PanelNameType type;
        public Direciton direction;
        public UISprite sprite;
        public UIButton button;
        public UILabel name;
        public GameObject flag;
        /// <summary>
        /// Sent to ShowPanel as the panel parameter; an empty string is sent as null.
        /// </summary>
        public string parm;

        private MainThread thread;
        // 共用icon配置
        public bool isCommon;

        /// <summary>
        /// Defaults to other, and CheckShowFlag always keeps the flag off for other and none.
        /// </summary>
        public SystemManager.SystemEnum sys = SystemManager.SystemEnum.other;
        UIMainCityAgent.MainCityIconLogic iconExIn;
        /// <summary>
        /// The logic is fetched by sys on first access and cached from then on.
        /// </summary>
        private UIMainCityAgent.MainCityIconLogic iconEx
        {
            get
            {
                if (iconExIn == null)
                {
                    iconExIn = MainThread.instance.nguiManager.mainCityAgent.GetIconLogic(sys);
                }
                return iconExIn;
            }
        }

        private UIPanelMainCity parent;

        /// <summary>
        /// Set replaces the click list with the sound, then OnButtonClick is appended after it.
        /// </summary>
        public void Init(MainThread thread, UIPanelMainCity parent)
        {
            this.thread = thread;
            EventDelegate.Set(button.onClick, () => { SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open); });
            EventDelegate.Add(button.onClick, OnButtonClick);
            this.parent = parent;
        }
        Action HideMissionTipsCallback;
        /// <summary>
        /// 任务系统特殊处理一下 关闭新手引导手势
        /// </summary>
        /// <param name="sysAction"></param>
        public void SetHideMissionTipsCallback(Action sysAction)
        {
            if (sysAction == null)
            {
                return;
            }
            HideMissionTipsCallback = sysAction;
            EventDelegate.Add(button.onClick, () => {
                HideMissionTipsCallback();
            });
        }
        /// <summary>
        /// PANEL_SUMMONER goes to hallAgentNew, NONE opens no panel, and any other type opens its
        /// panel with parm. Every click then fires the guide_enterSysPanel event with sys and runs
        /// the logic's click delegate if it has one.
        /// </summary>
        void OnButtonClick()
        {
            if (type == UIPanelName.PanelNameType.PANEL_SUMMONER)
            {
                Debug.Log("*******切换召唤师场景");
                NGUIManager.instance.hallAgentNew.CheckOpen();
            } else if (type != UIPanelName.PanelNameType.NONE)
            {
                thread.nguiManager.ShowPanel(UIPanelName.GetPanelName(type), parm == string.Empty ? null : (object)parm);
            }

            CE.EventArgs args = new CE.EventArgs();
            args.m_obj = sys;
            CE.GlobalEventSet.FireEvent(CE.eEventType.guide_enterSysPanel, args);

            // 主界面点击按钮回调
            UIMainCityAgent.MainCityIconLogic logic = MainThread.instance.nguiManager.mainCityAgent.GetIconLogic(sys);
            if (logic.click != null)
            {
                logic.click();
            }
        }
        /// <summary>
        /// H and V choose which pair of grids to reposition. With none, Get toggles the button
        /// itself.
        /// </summary>
        public enum Direciton
        {
            H,
            V,
            none,
        }

        /// <summary>
        /// icon 显隐检查机制
        /// 显隐检查回调 检查有无置顶表情需要显示
        /// </summary>
        public bool CheckShow(bool isFirst = false)
        {
            bool b = true;
            // 空位置和 系统未开启
            if (sys == SystemManager.SystemEnum.none)
            {
                b = false;
            }
            else if (!iconEx.show)
            {
                b = false;
            }
            else if (iconEx.checkShow != null && !iconEx.checkShow(isFirst))
            {
                b = false;
            }
            if (b == IsShow)
            {
                return false;
            }
            if (b)
            {
                if (parent.debugShowSys == sys)
                {
                    Debug.LogError("显示" + sys);
                }
                Show();
            }
            else
            {
                if (parent.debugShowSys == sys)
                {
                    Debug.LogError("隐藏" + sys);
                }
                Hide();
            }
            if (direction == Direciton.H)
            {
                parent.gridBotRightH.Reposition();
                parent.gridTopRightH.Reposition();
            }
            else if (direction == Direciton.V)
            {
                parent.gridBotRightV.Reposition();
                parent.gridTopRightV.Reposition();
            }
            return true;
        }
        /// <summary>
        /// Uses activeInHierarchy, so an inactive parent makes the icon count as hidden.
        /// </summary>
        public bool IsShow
        {
            get
            {
                return button.gameObject.activeInHierarchy;
            }
        }
        /// <summary>
        /// 位置重新计算
        /// </summary>
        public void ResetPos()
        {
            if (IsShow)
            {
                return;
            }
            Get().gameObject.SetActive(true);
            parent.gridBotRightH.Reposition();
            parent.gridTopRightH.Reposition();
            parent.gridBotRightV.Reposition();
            parent.gridTopRightV.Reposition();
            Get().gameObject.SetActive(false);
        }
        /// <summary>
        /// Returns the button's parent, which is the object toggled in a grid. The button itself is
        /// returned when direction is none or the parent is the grid.
        /// </summary>
        public Transform Get()
        {
            Transform tran = button.transform.parent;
            if (direction == Direciton.none
                || tran.GetComponent<UIGrid>() != null)
            {
                return button.transform;
            }
            return tran;
        }
        /// <summary>
        /// Activation comes before CheckShowFlag because that check returns early while IsShow is
        /// false.
        /// </summary>
        public void Show()
        {
            Get().gameObject.SetActive(true);
            CheckShowFlag(false);
            sprite.enabled = true;
        }
        public void Hide()
        {
            Get().gameObject.SetActive(false);
            sprite.enabled = false;
        }
        /// <summary>
        /// Returns true only when the flag's active state changed. Switching the flag off for none
        /// or other still returns false. A hidden icon leaves its flag untouched. The flag shows
        /// when the logic's flagShow is set or its checkShowFlag delegate returns true.
        /// </summary>
        public bool CheckShowFlag(bool isFirst = false)
        {
            if (flag == null)
            {
                return false;
            }
            if (sys == SystemManager.SystemEnum.none || sys == SystemManager.SystemEnum.other)
            {
                if (flag.gameObject.activeInHierarchy)
                {
                    flag.gameObject.SetActive(false);
                    return false;
                }
                return false;
            }
            if (!IsShow)
            {
                return false;
            }
            bool b = true;
            if (iconEx.flagShow)
            {
                b = true;
            }
            else if (iconEx.checkShowFlag != null && iconEx.checkShowFlag(isFirst))
            {
                b = true;
            }
            else
            {
                b = false;
            }
            if (b == flag.gameObject.activeInHierarchy)
            {
                return false;
            }
            flag.gameObject.SetActive(b);
            return true;
        }
    }
}
