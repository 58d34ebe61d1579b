/*
 * Connects the fashion screen to the server. It sends change, buy and fashion-action requests, and
 * handles the change results, purchase results and hero fashion pushes registered in the
 * constructor. Handlers write into the hero's FashionData and then refresh the open UIFashionShow.
 * InitPanel sets and clears that screen reference, so a closed screen is skipped. A flag set by
 * SendFashionChange decides whether the next change reply is applied to the hero. The agent also
 * keeps its own id-keyed table of owned entries, filled by InitHaveFashion, for expiry checks on
 * the worn fashion.
 */
using System;
using System.Collections.Generic;
using NetCore;

public class UIFashionAgent
{
    /// <summary>
    /// Null whenever no fashion screen is registered; UpdateUIShow and OnReceiveBuy check for that
    /// before using it.
    /// </summary>
    public  UIFashionShow fashionPanel;

    private Dictionary<string, FashionHaveInfo> m_haveFashionDic = new Dictionary<string, FashionHaveInfo>();
    /// <summary>
    /// Set for each hero in OnFashionChange just before ShowRoleDate reads it.
    /// </summary>
    private string m_fashionId;
    /// <summary>
    /// Copied from the upDate argument of the latest SendFashionChange, and read when its reply
    /// arrives.
    /// </summary>
    private bool m_UpDataRole;
    public UIFashionAgent()
    {
        // Each handler receives the server packet for its packet type: change replies, diamond
        // purchase replies and hero fashion data.
        Singleton<NetDispatcher>.Instance.registerMessage((int)PacketType.FashionChange, (byte)PacketActionID.REQUEST, OnFashionChange);//时装更换
        Singleton<NetDispatcher>.Instance.registerMessage((int)PacketType.FashionToCurrency, (byte)PacketActionID.REQUEST, OnReceiveBuy);//通过钻石购买时装
        Singleton<NetDispatcher>.Instance.registerMessage((int)PacketType.FashionChangeData, (byte)PacketActionID.REQUEST, ReceiveFashion);
    }
    /// <summary>
    /// Calling with no argument clears the reference, which ClosePanel does.
    /// </summary>
    public void InitPanel(UIFashionShow ui = null)
    {
        fashionPanel = ui;
    }
    private void OnFashionAction(Packet packet)
    {
        int action = packet.jsonObj.getInt("code");
        if (action == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            string heroId = content.getString("heroId");
            string fashionId = content.getString("fashionId");
            RoleData roleData = GameData.instance.summoner.GetRoleData(heroId);
            if (roleData == null)
            {
                Debuger.LogError("没有此id的RoleData数据：" + heroId);
                return;
            }
            FashionData fashionData = roleData.fashionData;
            bool needStrong = GameData.instance.summoner.CanStrong();
            if (needStrong)
            {
                MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.hero);
            }
            else
            {
                MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.hero);
            }
        }
        UpdateUIShow();
    }
    
    private void OnFashionChange(Packet packet)
    {
        // A code of 0 marks success; other codes skip the data update but still refresh the
        // screen.
        int action = packet.jsonObj.getInt("code");
        if (action == 0)
        {
            SummonerData summonData = GameData.instance.summoner;
            JSONObject content = packet.jsonObj.getJSONObject("content");
            JSONObject tempJson = content.getJSONObject("fashionMapOnHero");
            // Each key of fashionMapOnHero is a hero id and its value is the numeric fashion id.
            // For example, {"12": 305} applies fashion "305" to hero "12".
            string[] shows = JSONObject.getNames(tempJson);
            foreach (string tempstr in shows)
            {
                int tempId = tempJson.getInt(tempstr);
                m_fashionId = tempId.ToString();
                RoleData roledata = GameData.instance.summoner.GetRoleData(tempstr);
                ShowRoleDate(roledata, m_UpDataRole);
            }
        }

        UpdateUIShow();
    }
    public void ShowRoleDate(RoleData roledata, bool UpShow )
    {
        // With the flag false, the reply changes nothing on the hero.
        if (!UpShow)
        {
            return;
        }
        roledata.fashionData.m_currentInfoID = m_fashionId;
        roledata.m_attriAgent.RefreshRoleAttribute(true);
        // If the changed hero is the summoner's own role, the player team is rebuilt in a
        // coroutine on MainThread.
        if (roledata == GameData.instance.summoner.roleData)
        {
            MainThread.instance.StartCoroutine(RoleBattleTeam.ChangePlayerTeam(null));
        }
    }

    private void OnReceiveBuy(Packet packet)
    {
        int buyResult = packet.jsonObj.getInt("code");
        if (buyResult == 0)
        {
            // Here content is a boolean. Only true shows the success hint and, if the screen is
            // open, moves on to the wear prompt.
            bool isSuccess = packet.jsonObj.getBoolean("content");
            UnityEngine.Debug.Log("~~~~~~~~~~~购买的结果" + isSuccess);
            if (isSuccess)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买成功"), 0.0f);
                
                if (fashionPanel != null)
                {
                    fashionPanel.TanPutPanel();
                }
            }
        }
    }

    //等同于之前的 initHaveFashion，只是多个接受json数组
    private void ReceiveHaveFashion(Packet packet)
    {
        int action = packet.jsonObj.getInt("code");
        if (action == 0)
        {
            JSONArray content = packet.jsonObj.getJSONArray("content");
            InitHaveFashion(content);
        }
    }
    private void ReceiveFashion(Packet packet)
    {
        int action = packet.jsonObj.getInt("code");
        if (action == 0)
        {
            //变化等PUSH消息发出，通过push消息来更新数据
            JSONObject content = packet.jsonObj.getJSONObject("content");
            string summoner = content.getString("heroId");
            RoleData data = GameData.instance.summoner.GetRoleData(summoner);
            // The worn id is set before InitHave rebuilds the owned lists and triggers the
            // attribute refresh with the change display on.
            data.fashionData.ChangeFashion(content.getString("fashionIdOnHero"));
            data.fashionData.InitHave(content.getJSONArray("fashionVOs"), true);
        }
        UpdateUIShow();
    }
    // 更新到显示
    private void UpdateUIShow()
    {
        if (fashionPanel == null)
        {
            return;
        }
        // Only the capacity label is refreshed.
        fashionPanel.SetFightLable();
    }
    //发送衣服调整信息
    public void SendFashionAction(string roleId,string fashionId)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("heroId",roleId);
        dict.Add("fashionId", fashionId);
        Packet packet = new Packet((int)PacketType.FashionAction, (byte)PacketActionID.REQUEST, new JSONObject(dict));
        MainThread.instance.net.SocketSend(packet);
    }
    public void SendFashionChange(string roleId, string fashionId , bool upDate)
    {
        // Stored so that OnFashionChange knows whether to apply the reply;
        // UIFashionShow.SendServer always passes true.
        m_UpDataRole = upDate;
        JSONObject fashionMapOnHeroJson = new JSONObject();
        JSONObject contentJson = new JSONObject();
        // The body nests the pair, e.g. {"fashionMapOnHero": {"12": "305"}}, which matches what
        // OnFashionChange reads back.
        fashionMapOnHeroJson.put(roleId, fashionId);
        contentJson.put("fashionMapOnHero", fashionMapOnHeroJson);
        Packet packet = new Packet((int)PacketType.FashionChange, (byte)PacketActionID.REQUEST, contentJson);
        MainThread.instance.net.SocketSend(packet);
    }
    /// <summary>
    /// 发送衣服购买
    /// </summary>
    /// <param name="fashionId">衣服的propId</param>
    public void SendBuy(string fashionId)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("fashionId", fashionId);
        Packet packet = new Packet((int)PacketType.FashionToCurrency, (byte)PacketActionID.REQUEST, new JSONObject(dict));
        MainThread.instance.net.SocketSend(packet);
    }
    public void InitHaveFashion(JSONArray jsonArr)
    {
        // The table is rebuilt from scratch on each call.
        m_haveFashionDic.Clear();
        for (int i = 0; i < jsonArr.Count(); i++)
        {
            JSONObject beanJson = jsonArr.getJSONObject(i);
            FashionHaveInfo haveInfo = new FashionHaveInfo();
            haveInfo.id = beanJson.getString("id");
            haveInfo.endTime = UIHelper.JavaTicks2DateTime(beanJson.getLong("endDate"));
            haveInfo.haveTimeLimit = beanJson.getBoolean("haveTimeLimit");
            // Null or empty ids are dropped, and for repeated ids the first entry is kept.
            if (!string.IsNullOrEmpty(haveInfo.id) && !m_haveFashionDic.ContainsKey(haveInfo.id))
                m_haveFashionDic.Add(haveInfo.id, haveInfo);
        }
    }
    /// <summary>
    /// 提供已拥有fashion的info列表,为FashionData
    /// </summary>
    public List<FashionInfo> GetInfoFashionList()
    {
        List<FashionInfo> list = new List<FashionInfo>();
        foreach (KeyValuePair<string, FashionHaveInfo> dic in m_haveFashionDic)
        {
            // Entries with id "-1" are skipped; each remaining id costs one FashionInfo lookup.
            if (dic.Value.id != null && dic.Value.id != "-1")
            {
                list.Add(FashionInfo.GetInfo(dic.Value.id));
            }
        }
        return list;
    }

    //通过id获得服务器发来的时装数据
    public FashionHaveInfo GetHaveFashionInfo(string id)
    {
        // Not found gives an empty instance with haveTimeLimit false, so callers never receive
        // null.
        FashionHaveInfo fashionInfo = new FashionHaveInfo();
        foreach (KeyValuePair<string, FashionHaveInfo> dic in m_haveFashionDic)
        {
            if (dic.Value.id == id)
            {
                fashionInfo = dic.Value;
            }
        }
        return fashionInfo;
    }

    /// <summary>
    /// 检查角色拥有的当前时装是否已经超时
    /// </summary>
    public void CheckIsPassTime(RoleData roleData)
    {
        if (roleData.fashionData.IsHaveFashion)
        {
            FashionHaveInfo info = GetHaveFashionInfo(roleData.fashionData.m_currentInfoID);
            // A worn id missing from the table yields haveTimeLimit false, so the fashion stays
            // worn.
            if (info.haveTimeLimit)
            {
                DateTime svTime = ServerTimeSynch.GetServerTime();
                if (svTime > info.endTime)
                {
                    // Past the end time, the hero falls back to "-1", no fashion.
                    roleData.fashionData.m_currentInfoID = "-1";
                }
            }
        }
    }

    /// <summary>
    /// Returns the fashion's m_roleID when that hero is in the summoner's battle list, otherwise
    /// "-1".
    /// </summary>
    public string IsFightRole(string id)
    {
        string fightId = "-1";
        List<string> fightList = new List<string>(GameData.instance.summoner.GetBattleList());
        FashionInfo fashionInfo = FashionInfo.GetInfo(id);
        for (int i = 0; i < fightList.Count; i++)
        {
            if (fashionInfo.m_roleID == fightList[i])
            {
                fightId = fashionInfo.m_roleID;
                return fightId;
            }
        }

        return fightId;
    }

    public bool OnSummorHallBack(UIPanelBase p)
    {
        // True only for UIPanelSummonerHallNewTwo panels.
        bool isUIFashion = p is UIPanelSummonerHallNewTwo;
        if (!isUIFashion)
        {
            return false;
        }

        return true;
    }

    public class FashionHaveInfo
    {
        public string id;
        public DateTime endTime;
        public bool haveTimeLimit;
    }
}
