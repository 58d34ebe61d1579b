/*
 * Runs the summoner hall: it passes hero picks to the hall panel, sends hero-unlock requests and
 * applies the server's replies for unlocks and for the battle lineup. The constructor registers
 * ReceiveUnlockHeroResult and ReceiveSetFirstHeroAndSecondHeros with the net dispatcher.
 * RegisterSummonerHall must store the panel first, since ReceiveModelID dereferences uiData and
 * the lineup reply is ignored without it. Unlocks go isCanLock → TanPanel → SendServe, and the
 * IsCanCheck flag lets one request out until the unlock reply or Reset reopens it. SummonnerGuild
 * holds static guide state that BeginGuild sets up, IsCanChangeModel tests and FinishGuild undoes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using PackTool;
public class SummonerHallAgentNew
{
    public UIPanelSummonerHallNewTwo uiData;
    public RoleData roleData;
    public UIHeroDetailNew uiHeroDes;
    public EndlessSVItemNew itemNow;
    /// <summary>
    /// Read from the role manager when the agent is constructed, so MainThread.instance and its
    /// roleManager must already exist at that point.
    /// </summary>
    Dictionary<string, HeroPrototype> heroCSV = MainThread.instance.roleManager.heroPrototypes;
    List<string> heroInSiteList;
    List<string> _canOpenIdList = new List<string>();
    /// <summary>
    /// Gate for TanPanel: cleared when an unlock request goes out, and set again by
    /// ReceiveUnlockHeroResult or Reset, so TanPanel sends at most one request at a time.
    /// </summary>
    private bool IsCanCheck = true;
    public SummonerHallAgentNew()
    {
        // The (26, 2) pair matches the packet SendServe builds, so unlock replies land in
        // ReceiveUnlockHeroResult.
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(26, 2, ReceiveUnlockHeroResult);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(32, 2, ReceiveSetFirstHeroAndSecondHeros);
    }

    public void RegisterSummonerHall(UIPanelSummonerHallNewTwo uiData)
    {
        this.uiData = uiData;
    }

    public void CheckOpen(string toTwoRoleId = null,bool isImiss = false)
    {
        UIPanelSummonerHallNewTwo.Open(toTwoRoleId, isImiss);
    }

    public void Reset()
    {
        IsCanCheck = true;
    }

    /// <summary>
    /// 选中英雄后
    /// </summary>
    /// <param name="id"></param>
    /// <param name="hitObj"></param>
    public void ReceiveModelID(string id, GameObject hitObj)
    {
        // While the guide runs, a pick must pass SummonnerGuild.IsCanChangeModel, which ends the
        // guide when it succeeds; a rejected pick shows a hint there and changes nothing here.
        if(SummonnerGuild.IsGuild() && !SummonnerGuild.IsCanChangeModel(this,uiData.m_arrayContainer,id,hitObj))
        {
            return;
        }
        // With a free slot the model is placed; once every slot is full, the pick goes through
        // ChangeModel with the same hit object instead.
        if (!uiData.IsFullSite())
        {
            uiData.DisplayModel(id, hitObj);
            Debug.Log("~~~~~~~~~1");
        }
        else
        {
            uiData.ChangeModel(id, hitObj);
        }
    }


    public void ReceiveChangeHeroResult(Packet packet)
    {

    }

    /// <summary>
    /// 获取英雄，服务器返回结果
    /// 添加英雄到英雄列表
    /// </summary>
    /// <param name="packet"></param>
    public void ReceiveUnlockHeroResult(Packet packet)
    {
        // Reopened before the reply is inspected, so a failed or rejected unlock does not block
        // later TanPanel calls.
        IsCanCheck = true;
        int code = packet.jsonObj.getInt("code"); //0=suscess
        if (code == 0)
        {
            JSONObject jsonCon = packet.jsonObj.getJSONObject("content");
            bool bres = jsonCon.getBoolean("success");
            if (bres)
            {
                // The hero field is one comma-separated record that RoleData.ParseRoleData turns
                // into a role for the current summoner.
                String[] str = jsonCon.getString("hero").Split(',');
                RoleData newRole = RoleData.ParseRoleData(GameData.instance.summoner, str );

                RoleData rd = GameData.instance.summoner.GetRoleData(newRole.roleid);

                // If the summoner already has an entry for this role id with fashion data, that
                // fashion object is moved onto the new role and rebound to it before
                // AddActiveRole, so the equipped fashion carries over.
                if (rd != null && rd.fashionData != null)
                {
                    FashionData tmpFashion = rd.fashionData;
                    newRole.fashionData = tmpFashion;
                    newRole.fashionData.SetRoleData(newRole);
                }

                GameData.instance.summoner.AddActiveRole(newRole);
            }
        }
    }

    /// <summary>
    /// 
    /// 入口 上阵英雄  点击上阵英雄listview英雄  替换上阵英雄（如果点击更换按钮）   选中英雄后加几英雄等级判断
    /// 
    /// 成功返回    第一个英雄数据     出战英雄数据   替换模数据     接收服务器回发   
    ///    RoleData  heroPos
    /// </summary>
    /// <param name="packet"></param>
    public void ReceiveSetFirstHeroAndSecondHeros(Packet packet)
    {
        // Without a registered hall panel the whole reply is ignored, including the arena data in
        // it.
        if (uiData == null)
            return;

        int code = packet.jsonObj.getInt("code"); //0=suscess
        if (code == 0)
        {
            JSONObject jsonCon = packet.jsonObj.getJSONObject("content");

            JSONObject heroPos = jsonCon.getJSONObject("heroPos");

            GameData.instance.summoner.arenaData.Init(heroPos);

            List<string> roleID = new List<string>();

            // The battle list is rebuilt from the panel, not from the reply: each slot that is
            // both filled and open adds its hero id in slot order, e.g. open slots [A, empty, B]
            // give [A, B].
            for (int i = 0; i < uiData.m_arrayContainer.Length; i++)
            {
                if (!uiData.m_arrayContainer[i].isEmpty && uiData.m_arrayContainer[i].isOpen)
                {
                    roleID.Add(uiData.m_arrayContainer[i].heroID);
                }
            }

            GameData.instance.summoner.SetBattleList(roleID);

            // Slot 0's hero becomes the active battle player; if that slot object is missing, the
            // method logs and returns, skipping the panel closing and the s_gotoEquipUIHeroId
            // reset below.
            if (uiData.m_arrayContainer[0] != null)
            {

                ChangeHero(uiData.m_arrayContainer[0].heroID);
                GameData.instance.summoner.RefreshTeamCapacity(false);
                MainThread.instance.StartCoroutine(RoleBattleTeam.ChangePlayerTeam(null));
            }
            else
            {
                Debuger.LogError("uiData.container[0] is null!!!");
                return;
            }
            MainThread.instance.nguiManager.mainCityAgent.CheckFlagLegacy(SystemManager.SystemEnum.summonerHall, true); // 应该在前面已经改变了出战英雄

            if (uiData != null && uiData.gameObject.activeInHierarchy)
            {
                uiData.ClosePanelImmediate();
            }

            if (UIPanelMainCity.instance != null)
            {
                UIPanelMainCity.instance.SetRoleData(MainThread.instance.roleManager.battlePlayer);
            }

            // A pending hero id opens the hero info panel at that hero's index in the summoner's
            // role list, with index 0 when GetRoleIndex returns -1; the id is cleared afterwards
            // either way.
            if (!string.IsNullOrEmpty(ModelContainerNew.s_gotoEquipUIHeroId))
            {
                int index = GameData.instance.summoner.GetRoleIndex(ModelContainerNew.s_gotoEquipUIHeroId);
                if (index == -1)
                {
                    index = 0;
                }
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW, new string[] { "0", index.ToString() });
            }

            ModelContainerNew.s_gotoEquipUIHeroId = null;
            // The main city's last panel refreshes its top area only when the main city agent and
            // that panel both exist.
            UIPanelMainCity panel = NGUIManager.instance.mainCityAgent != null ? NGUIManager.instance.mainCityAgent.lastPanel : null;
            if(panel !=null)
            {
                panel.TopCheck();
            }
        }
    }

    /// <summary>
    /// 召唤英雄
    /// </summary>
    /// <param name="roleID"></param>
    void ChangeHero(string roleID)
    {
        // SelectRole is skipped, with an error log, when a battle player exists and its isCreate
        // is false; with no battle player the role is always selected.
        BaseRole currentPlayer = MainThread.instance.roleManager.battlePlayer;
        if (currentPlayer != null && !currentPlayer.isCreate) //已经创建不必要再重复创建
        {
            Debuger.LogError("重复请求创建英雄");
            return;
        }
        GameData.instance.summoner.SelectRole(roleID);
    }

    #region 是否可解锁或者上阵是否有空位
    /// <summary>
    /// 能否拖动英雄到上阵英雄才函数
    /// </summary>
    /// <returns></returns>
    public bool CanUnlockOrSiteEmpty()
    {
        // True only when IHasEmpty finds a free slot and more roles have m_isLock false than are
        // in battle, e.g. 2 in battle with 3 such roles gives true, 3 with 3 gives false.
        if (IHasEmpty())
        {
            int lockHeroCount = 0;
            foreach (RoleData item in GameData.instance.summoner.roleDataList.Values)
            {
                if (!item.m_isLock)
                {
                    lockHeroCount += 1;
                }
            }
            if (GameData.instance.summoner.GetBattleRoleCnt() < lockHeroCount)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 上阵英雄是否有空位
    /// </summary>
    /// <returns></returns>
    public bool IHasEmpty()
    {
        // Also caches the battle list in heroInSiteList. One hero needs level idList[0] and two
        // heroes need idList[1] for a free slot; zero heroes or three and more return false, e.g.
        // two heroes at level 20 with idList[1] of 15 return true.
        heroInSiteList = GameData.instance.summoner.GetBattleList();
        Int32 nowlv = (int)GameData.instance.summoner.level;
        int twolv = HallSiteUnlock.idList[0];
        int threelv = HallSiteUnlock.idList[1];
        if (HallSiteUnlock.idList != null && heroInSiteList.Count < 3 && heroInSiteList != null)
        {
            if (heroInSiteList.Count == 2 && nowlv >= threelv)
                return true;
            if (heroInSiteList.Count == 1 && nowlv >= twolv)
                return true;
        }
        return false;
    }

    public void isCanLock()
    {
        // Scans each locked role and hands it to TanPanel when the bag or rmb covers its unlock
        // cost; TanPanel closes IsCanCheck on its first send, so only the first match in a pass
        // sends a request.
        foreach (KeyValuePair<string, RoleData> roleinfo in GameData.instance.summoner.roleDataList)
        {
            if (roleinfo.Value.m_isLock == true)
            {
                HeroPrototype csv = MainThread.instance.roleManager.GetHeroPrototype(roleinfo.Key);
                // A role without a prototype ends the whole scan, not only that role.
                if (csv == null)
                {
                    Debuger.LogError("****** heroCSV[a.Key].unLockType is null!!!key : " + roleinfo.Key);
                    return;
                }
                // Type "2" costs bag items: each entry is an id|count pair, lists of one or two
                // entries are checked, and all entries must be covered, e.g. a count of 5 passes
                // when GetItemByID returns 5 or more.
                if (csv.unLockType == "2")
                {
                    if (csv.unLockMaterialList != null)
                    {
                        if (csv.unLockMaterialList.Count == 1)
                        {
                            string[] materialInfoA = csv.unLockMaterialList[0].Split('|');
                            string strIDA = materialInfoA[0];
                            int intNumA = System.Convert.ToInt32(materialInfoA[1]);
                            int nowItemNumA = GameData.instance.summoner.bag.GetItemByID(strIDA);
                            if (nowItemNumA >= intNumA)
                            {
                                TanPanel(roleinfo.Value.roleid);
                            }
                        }
                        if (csv.unLockMaterialList.Count == 2)
                        {
                            string[] materialInfoA = csv.unLockMaterialList[0].Split('|');
                            string strIDA = materialInfoA[0];
                            int intNumA = System.Convert.ToInt32(materialInfoA[1]);
                            int nowItemNumA = GameData.instance.summoner.bag.GetItemByID(strIDA);
                            string[] materialInfoB = csv.unLockMaterialList[1].Split('|');
                            string strIDB = materialInfoB[0];
                            int intNumB = System.Convert.ToInt32(materialInfoB[1]);
                            int nowItemNumB = GameData.instance.summoner.bag.GetItemByID(strIDB);
                            if (nowItemNumA >= intNumA && nowItemNumB >= intNumB)
                            {
                                TanPanel(roleinfo.Value.roleid);
                            }
                        }
                    }
                }
                else if (csv.unLockType == "1")
                {

                    // Type "1" treats the first list entry as an rmb threshold; roles that reach
                    // it are also collected in _canOpenIdList.
                    if (GameData.instance.summoner.rmb >= System.Convert.ToInt32(csv.unLockMaterialList[0]))
                    {
                        _canOpenIdList.Add(roleinfo.Value.roleid);
                        TanPanel(roleinfo.Value.roleid);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 发协议解锁英雄
    /// </summary>
    /// <param name="roleID"></param>
    void TanPanel(string roleID)
    {
        // Drops the call while an earlier request is still unanswered.
        if (!IsCanCheck)
            return;
        IsCanCheck = false;
        // The role id is stored under the local key unlock_hero before the request is sent.
        LocalDataGlobal.instance.SetString("unlock_hero", roleID);

        SendServe(roleID);

        // The new-hero view opens at once, without waiting for the server's answer.
        UiGetNewHero.Open(roleID);   
    }
    void SendServe(string roleId)
    {
        // The payload is a single heroId entry, the same shape UIHeroDetailNew.OpenHero sends.
        Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
        param.Add("heroId", roleId);
        Packet packet = new Packet(26, 2, new JSONObject(param));
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion
}
#region 召唤师大厅新手引导
public class SummonnerGuild
{

    /// <summary>
    /// Depth given to the guided panels and the gesture effect; in NGUI a higher panel depth draws
    /// above lower ones, so these show over the rest of the hall.
    /// </summary>
    const int GUIDE_PANEL_DEPTH = 10050;

    /// <summary>
    /// Depths saved by BeginGuild and restored by FinishGuild when the panel already existed.
    /// </summary>
    static int s_depthModel;
    static int s_depthItem;

    static UIPanel s_modelPanel;
    static UIPanel s_itemPanel;

    /// <summary>
    /// True when BeginGuild had to add the UIPanel itself, so FinishGuild destroys that panel
    /// instead of restoring a depth.
    /// </summary>
    static bool s_addedModelPanel;
    static bool s_addedItemPanel;

    static GameObject s_guildTip;

    /// <summary>
    /// Callback from SetIsGuide, run after FinishGuild has torn the guide down.
    /// </summary>
    static Action FinishGuideEvent;

    static private bool s_isguild = false;
    static public bool IsGuild()
    {
        return s_isguild;
    }

    static public void SetIsGuide(Action finishGuideFun)
    {
        s_isguild = true;

        FinishGuideEvent = finishGuideFun;
    }

    /// <summary>
    /// Reverses BeginGuild, destroys the gesture effect and clears the guide flag before running
    /// the finish callback, so the callback already sees IsGuild false.
    /// </summary>
    static public void FinishGuild(UIPanelSummonerHallNewTwo panel)
    {
        if (s_modelPanel != null)
        {
            if (s_addedModelPanel)
                AssetsUnLoadLite.Destroy(s_modelPanel);
            else
                s_modelPanel.depth = s_depthModel;
            s_modelPanel = null;
        }

        if (s_itemPanel != null)
        {
            if (s_addedItemPanel)
                AssetsUnLoadLite.Destroy(s_itemPanel);
            else
                s_itemPanel.depth = s_depthItem;
            s_itemPanel = null;
        }

        if (s_guildTip != null)
        {
            AssetsUnLoadLite.Destroy(s_guildTip);
            s_guildTip = null;
        }

        s_isguild = false;

        if (FinishGuideEvent != null)
        {
            FinishGuideEvent();
        }
    }

    static public void BeginGuild(UIPanelSummonerHallNewTwo panel)
    {
        // Only model container 1 and m_listRank entry 1 are raised, matching the one slot
        // IsCanChangeModel accepts.
        panel.SetPanelSortOrder(0);

        //模型容器
        s_modelPanel = panel.m_arrayContainer[1].GetComponent<UIPanel>();
        if (s_modelPanel != null)
        {
            s_addedModelPanel = false;
            s_depthModel = s_modelPanel.depth;
            s_modelPanel.depth = GUIDE_PANEL_DEPTH;
        }
        else
        {
            s_addedModelPanel = true;
            s_modelPanel = panel.m_arrayContainer[1].gameObject.AddComponent<UIPanel>();
            s_modelPanel.depth = GUIDE_PANEL_DEPTH;

            // Child widgets are removed from their old panel so they can be picked up by the panel
            // just added.
            UIWidget[] widgets = panel.m_arrayContainer[1].GetComponentsInChildren<UIWidget>();
            foreach (UIWidget tmp in widgets)
            {
                tmp.RemoveFromPanel();
            }
        }

        //item容器
        s_itemPanel = panel.m_listRank[1].GetComponent<UIPanel>();
        if (s_itemPanel != null)
        {
            s_addedItemPanel = false;
            s_depthItem = s_itemPanel.depth;
            s_itemPanel.depth = GUIDE_PANEL_DEPTH;
        }
        else
        {
            s_addedItemPanel = true;
            s_itemPanel = panel.m_listRank[1].gameObject.AddComponent<UIPanel>();
            s_itemPanel.depth = GUIDE_PANEL_DEPTH;

            UIWidget[] widgets = panel.m_listRank[1].GetComponentsInChildren<UIWidget>();
            foreach (UIWidget tmp in widgets)
            {
                tmp.RemoveFromPanel();
            }
        }

        // The gesture effect arrives through the OnCreate callback, which keeps it only if the
        // guide is still running.
        if (s_guildTip == null)
        {
            //创建手势
            UIHelper.PlayerEffect(panel.gameObject, "fx_ui_shouzhihuadong_02_root", 4000, OnCreate);
        }
    }

    static void OnCreate(GameObject go)
    {
        // A late effect is destroyed when the guide has ended or a gesture already exists.
        if (!IsGuild() || s_guildTip != null)
        {
            AssetsUnLoadLite.Destroy(go);
            s_guildTip = null;
            return;
        }

        s_guildTip = go;

        UIPanel panel = go.GetComponent<UIPanel>();
        panel.depth = GUIDE_PANEL_DEPTH;
    }
    static public bool IsCanChangeModel(SummonerHallAgentNew agent, ModelContainerNew[] modelList, string roleid, GameObject hitObj)
    {
        // During the guide a hero already in the summoner's role list (GetRoleIndex not -1) is
        // rejected, and so is a drop on anything other than container 1.
        if (GameData.instance.summoner.GetRoleIndex(roleid) != -1)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请拖动新英雄"));
            return false;
        }
        if (agent.uiData.m_arrayContainer[1].gameObject != hitObj)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请拖到左边位置"));
            return false;
        }

        // An accepted drop ends the guide before ReceiveModelID places the model.
        FinishGuild(agent.uiData);
        return true;
    }
}
#endregion
