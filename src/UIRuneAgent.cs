/*
 * Sends rune requests to the server and handles their replies, updating the summoner's rune and
 * chain data and the registered panels. The constructor registers one handler for each of the
 * eight message ids, so an instance must exist before those replies arrive. Each Send method
 * stores context, such as the rune being upgraded, the nest slot, the detail panel or the chain
 * id, and the matching reply handler reads it back. A second send before the reply replaces that
 * context. Duplicate rune gains arm a timed tip that CheckShow or CheckShowDelay later displays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRuneAgent
{
    public delegate void ChainActivityChain();
    public UIRuneWithPanel chainPanel;
    /// <summary>
    /// Counts rune gains that arrived as duplicates; Reset and an expired tip in CheckShow set it
    /// back to 0. Being static, it is shared by all instances.
    /// </summary>
    public static int ReloveNum = 0;

    public UIRunePanelShow m_rune_panel;
    private UIRuneDetailsPanel m_detailPanel;

    /// <summary>
    /// The 1-based slot from the last SendRuneOpenHold; OnNest plays the set-in effect on
    /// m_listItem[nestPos - 1], and -1 means no nest was sent.
    /// </summary>
    public int nestPos = -1;
    public int openPos = -1;
    private string ChainId = "0"; // 激活中的符文链ID
    public System.Action m_acttion;
    private UIRuneIntensify m_runeIntensify;
    private string m_current_rune_id; // 强化中的符文
    public ChainActivityChain chainActivityRecall; // 激活回调

    /// <summary>
    /// isNeedTipRune, setTipTime, runeId and start hold the last duplicate rune gain for CheckShow.
    /// </summary>
    private bool isNeedTipRune;
    private float setTipTime;
    private string runeId = string.Empty;
    private int start;
    private int numm;

    public UIRuneAgent()
    {
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_REQUEST_RUNE_LIST_UP, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnGetFuWen);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_ADD, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnAddFuWen);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_STRENGTHEN, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnUpgrade);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_OPEN, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnOpenHole);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_SET_IN, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnNest);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_SET_OLT, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnOff);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.RUNE_DISMISS, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, OnRelove);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)GiftDrawMsgId.ACTIVE_CONBINE_RUNE, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, ReceiveActicity);
    }

    public void RegisterUI(UIRunePanelShow ui = null)
    {
        m_rune_panel = ui;
    }
    public void RegisterChainUI(UIRuneWithPanel ui = null)
    {
        chainPanel = ui;
    }

    public void Reset()
    {
        ReloveNum = 0;
    }

    #region 获取符文
    /// <summary>
    /// On success the bag runes are replaced from the content array; the main panel is refreshed
    /// even when the code is an error.
    /// </summary>
    private void OnGetFuWen(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            JSONArray valueArr = packet.jsonObj.getJSONArray("content");

            RuneNewData bag_data = GameData.instance.summoner.runeNewData;
            bag_data.SaveBagRune(valueArr);

        }
        UpdateUIShow();
    }
    #endregion

    #region 是否已经存在
    /// <summary>
    /// A rune already owned is not added again: it bumps ReloveNum and records its id and star for
    /// the tip. A new rune is added to the bag. No panel refresh happens here.
    /// </summary>
    private void OnAddFuWen(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            JSONObject obj = packet.jsonObj.getJSONObject("content");
            runeId = obj.getString("id");// 符文ID
            start = obj.getInt("star");// 符文等级
            RuneNewData runeData = GameData.instance.summoner.runeNewData;
            if (runeData.IsHaveRune(runeId))
            {
                ReloveNum++;
                SetNeedTip();
            }
            else
            {
                runeData.AddRuneBag(runeId);
            }
        }
    }
    #endregion

    #region 升级
    /// <summary>
    /// The chain list is rebuilt with isUpdata false, so role attributes are not recomputed at this
    /// step. The level update needs m_current_rune_id from SendUpgrade, and a null id skips it.
    /// </summary>
    private void OnUpgrade(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            int star = content.getInt("star");

            UIRuneChainData chain_data = GameData.instance.summoner.runeChainData;
            chain_data.InitArry(content.getJSONArray("runeChain"), false);

            RuneNewData rune_data = GameData.instance.summoner.runeNewData;
            if (m_current_rune_id != null)
                rune_data.UpdateLevel(m_current_rune_id, star);

            // 强化界面显示强化特效和对应数据
            if (m_runeIntensify != null)
            {
                m_runeIntensify.UpThis();
            }

            PlayUpdateEffect(UIPanelHintEffect.EffectType.Strengthen);
            SndManage.PlayUISnd(SndManage.UISndType.ui_unlock_function);

            // m_acttion runs once per successful upgrade and is then cleared, so a caller must set
            // it again before each SendUpgrade it wants to follow.
            if (m_acttion != null)
            {
                m_acttion();
                m_acttion = null;
            }
        }
        UpdateUIShow();
    }
    #endregion

    #region 开孔
    private void OnOpenHole(Packet packet)
    {
        RuneNewData runeData = GameData.instance.summoner.runeNewData;
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            runeData.m_rune_hole_num += 1;
            // Together with the line above, this leaves the count one higher than before, capped
            // at 7, because the assignment overwrites the post-increment with Min(7, value).
            // Example: 3 becomes 4, while 7 stays 7.
            runeData.m_rune_hole_num = Mathf.Min(7, runeData.m_rune_hole_num++);
            runeData.AddHoleToList(runeData.m_rune_hole_num);

            SndManage.PlayUISnd(SndManage.UISndType.ui_fuwen_lp);

            if (m_rune_panel != null)
            {
                // m_listItem is 0-based, so the hole just opened is at m_rune_hole_num - 1, and
                // the next hole becomes openable when the list has one. Example: 4 holes mark
                // m_listItem[3] open and m_listItem[4] can-open.
                m_rune_panel.m_listItem[runeData.m_rune_hole_num - 1].m_itemEx.SetState((int)UIItemRuneParts.ItemRuneOpenState.RUNE_OPEN, true, true);
                if (runeData.m_rune_hole_num < m_rune_panel.m_listItem.Count)
                {
                    m_rune_panel.m_listItem[runeData.m_rune_hole_num].m_itemEx.SetState((int)UIItemRuneParts.ItemRuneOpenState.RUNE_CAN_OPEN, true, true);

                }
            }
            // Runs only when m_rune_panel is registered, like the block above.
            if (m_rune_panel != null)
                m_rune_panel.m_listItem[runeData.m_rune_hole_num - 1].PlayOpenFx();
        }
    }
    #endregion

    #region 镶嵌
    /// <summary>
    /// On success the bag and nest data are rebuilt from the content array, the detail panel from
    /// SendRuneOpenHold is closed and the hold animation plays; the panel refresh runs on every
    /// reply.
    /// </summary>
    private void OnNest(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            JSONArray valueArr = packet.jsonObj.getJSONArray("content");
            RuneNewData bag_data = GameData.instance.summoner.runeNewData;
            bag_data.UpdateInit(valueArr, true, false);

            if (m_detailPanel != null)
            {
                m_detailPanel.ClosePanel();
            }
            if (m_rune_panel != null)
                m_rune_panel.PlayHold();
            SndManage.PlayUISnd(SndManage.UISndType.ui_stone);
        }
        UpdateUIShow();
        // Runs only on a successful reply; it uses nestPos from the last SendRuneOpenHold.
        if (code == (int)NetCore.ErrorCode.Success && m_rune_panel != null && nestPos > 0)
            m_rune_panel.m_listItem[nestPos - 1].PlaySetInFx();
    }
    #endregion

    #region 摘除
    /// <summary>
    /// Same flow as OnNest without the animation; the detail panel passed to SendRuneOff is closed
    /// on success.
    /// </summary>
    private void OnOff(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            JSONArray valueArr = packet.jsonObj.getJSONArray("content");
            RuneNewData bag_data = GameData.instance.summoner.runeNewData;
            bag_data.UpdateInit(valueArr, true, false);

            SndManage.PlayUISnd(SndManage.UISndType.ui_stone);

            if (m_detailPanel != null)
            {
                m_detailPanel.ClosePanel();
            }
        }
        UpdateUIShow();
    }
    #endregion

    #region 分解
    /// <summary>
    /// On success the resolve result is stored, the Dispose hint shows the merged item counts, and
    /// the main panel's right-side runes are updated. Error replies change nothing, not even the
    /// panel.
    /// </summary>
    private void OnRelove(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_stone);

            JSONObject content = packet.jsonObj.getJSONObject("content");
            RuneNewData bag_data = GameData.instance.summoner.runeNewData;
            bag_data.SaveResolve(content);

            List<string> itemIdent = new List<string>();
            List<int> itemCount = new List<int>();
            Dictionary<string, int> itemIdentAndCount = new Dictionary<string, int>();
            // Reads resolve slots 1 and 2. A slot is used only with both a name and a nonzero
            // count; a repeated name adds its counts together.
            for (int i = 1; i < 3; i++)
            {
                if (bag_data.RetrueRelsolve(i) != string.Empty && bag_data.RetrueRelsolveNum(i) != 0)
                {
                    itemIdent.Add(bag_data.RetrueRelsolve(i));
                    itemCount.Add(bag_data.RetrueRelsolveNum(i));
                }
            }
            // Example: slot 1 giving A with 5 and slot 2 giving A with 3 yields one entry, A with
            // 8.
            for (int i = 0; i < itemIdent.Count; i++)
            {
                if (itemIdentAndCount.ContainsKey(itemIdent[i]))
                    itemIdentAndCount[itemIdent[i]] += itemCount[i];
                else
                    itemIdentAndCount.Add(itemIdent[i], itemCount[i]);
            }
            UIPanelHintEffect.HintType type = new UIPanelHintEffect.HintType();
            type.effectPanel = null;
            type.effectType = UIPanelHintEffect.EffectType.Dispose;
            type.onCloseCallback = null;
            type.itemIDAndCount = itemIdentAndCount;
            UIPanelBase.Show<UIPanelHintEffect>(type, false);

            if (m_rune_panel != null)
            {
                // The temporary list is pruned only while m_IsFenJie is set; otherwise only the
                // right side is refreshed.
                if (m_rune_panel.m_IsFenJie)
                {
                    // Every dismissed id is removed from the temporary list.
                    JSONArray dismiss = content.getJSONArray("dismissRuneIds");
                    for (int d = 0; d < dismiss.length(); d++)
                    {
                        if (m_rune_panel.m_temp_list.Contains(dismiss.getString(d)))
                        {
                            m_rune_panel.m_temp_list.Remove(dismiss.getString(d));
                        }
                    }
                }
                m_rune_panel.UpDateRigtRune();
            }
        }
    }
    #endregion

    #region 发送强化符文消息
    /// <summary>
    /// Both parameters are kept for OnUpgrade: propId selects the rune whose level is set, and
    /// runeIndensify, when given, gets UpThis. The payload is {"fuwenId": propId}.
    /// </summary>
    public void SendUpgrade(string propId = null, UIRuneIntensify runeIndensify = null)
    {
        m_runeIntensify = runeIndensify;
        m_current_rune_id = propId;
        Dictionary<string, object> deMap = new Dictionary<string, object>();
        deMap.Add("fuwenId", propId);
        Packet packet = new Packet((int)GiftDrawMsgId.RUNE_STRENGTHEN, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, new JSONObject(deMap));
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion

    #region 发送开孔消息
    /// <summary>
    /// The request carries no body; openPos only records pos.
    /// </summary>
    public void SendOpenHole(int pos)
    {
        openPos = pos;
        Packet packet = new Packet((int)GiftDrawMsgId.RUNE_OPEN, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, null);
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion

    #region 发送镶嵌消息
    /// <summary>
    /// pos is sent as the key inside the "map" object and is 1-based, as OnNest reads it. An id
    /// that is not an integer is sent as 0, since TryParse sets propId to 0 on failure.
    /// </summary>
    public void SendRuneOpenHold(int pos, string id, UIRuneDetailsPanel detailPanel)
    {
        nestPos = pos;
        m_detailPanel = detailPanel;
        int propId = 0;
        int.TryParse(id, out propId);

        Dictionary<string, object> deMap = new Dictionary<string, object>();
        deMap.Add(pos.ToString(), propId);
        JSONObject jsob = new JSONObject();
        jsob.put("map", deMap);

        Packet packet = new Packet((int)GiftDrawMsgId.RUNE_SET_IN, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, jsob);
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion

    #region 发送摘除消息
    /// <summary>
    /// The slot is sent as "holeIndexId", and runedel is closed by OnOff on success.
    /// </summary>
    public void SendRuneOff(int pos, UIRuneDetailsPanel runedel)
    {
        m_detailPanel = runedel;
        Dictionary<string, object> deMap = new Dictionary<string, object>();
        deMap.Add("holeIndexId", pos);
        Packet packet = new Packet((int)GiftDrawMsgId.RUNE_SET_OLT, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, new JSONObject(deMap));
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion

    #region 分解多组符文消息
    /// <summary>
    /// Ids that do not parse as integers are left out of "runeIds" without notice; an empty list
    /// still sends a request with an empty array.
    /// </summary>
    public void SendResolve(List<string> itemid)
    {
        JSONArray items = new JSONArray();

        for (int i = 0; i < itemid.Count; i++)
        {
            int propItemId;
            if (int.TryParse(itemid[i], out propItemId))
            {
                items.put(propItemId);
            }
        }

        JSONObject send_body = new JSONObject();
        send_body.put("runeIds", items);

        Packet packet = new Packet((int)GiftDrawMsgId.RUNE_DISMISS, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, send_body);
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion

    #region 激活羁绊
    /// <summary>
    /// ChainId is what ReceiveActicity marks as owned, so it is set before the request goes out.
    /// </summary>
    public void SendActicity(string id)
    {
        ChainId = id;
        JSONObject json = new JSONObject();
        json.put("id", id);
        Packet packet = new Packet((int)GiftDrawMsgId.ACTIVE_CONBINE_RUNE, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, json);
        MainThread.instance.net.SocketSend(packet);
    }
    #endregion

    /// <summary>
    /// Acts only when the code is success and content is true: the chain id from SendActicity is
    /// recorded, chainActivityRecall runs and the ActiveSoul effect plays. No panel refresh happens
    /// here.
    /// </summary>
    private void ReceiveActicity(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)NetCore.ErrorCode.Success)
        {
            bool isTrue = packet.jsonObj.getBoolean("content");
            if (isTrue)
            {
                UIRuneChainData chain_data = GameData.instance.summoner.runeChainData;
                chain_data.ChageHaveChain(ChainId);
                if (chainActivityRecall != null)
                {
                    chainActivityRecall();
                }
                PlayUpdateEffect(UIPanelHintEffect.EffectType.ActiveSoul);
            }
        }
    }

    /// <summary>
    /// Every reply handler that refreshes goes through here; nothing happens until RegisterUI
    /// supplies a panel.
    /// </summary>
    private void UpdateUIShow()
    {
        if (m_rune_panel != null)
        {
            m_rune_panel.UpdateRunePanel();
        }
    }

    // 符文激活特定界面播放特效
    public void PlayUpdateEffect(UIPanelHintEffect.EffectType type = UIPanelHintEffect.EffectType.Strengthen)
    {
        UIPanelHintEffect.HintType mtype = new UIPanelHintEffect.HintType();
        mtype.effectPanel = null;
        mtype.effectType = type;
        mtype.onCloseCallback = null;
        mtype.itemIDAndCount = null;
        UIPanelBase.Show<UIPanelHintEffect>(mtype, false);
    }

    #region 符文升级提示
    private void SetNeedTip()
    { 
        isNeedTipRune = true;
        setTipTime = Time.realtimeSinceStartup;
    }

    public void ClearTip()
    {
        isNeedTipRune = false;
    }

    /// <summary>
    /// Returns true only when a tip was armed less than 10 real-time seconds ago; it then opens
    /// UIRuneFenJie with that rune id and star. An older tip is dropped and ReloveNum is reset, and
    /// either way the tip is consumed. Example: a tip armed at 100.0 shows on a call at 108.5 and
    /// is dropped on a call at 110.5.
    /// </summary>
    public bool CheckShow(System.Action action = null, bool ShowBack = false)
    {
        if (isNeedTipRune)
        {
            float nowTime = Time.realtimeSinceStartup;
            if (nowTime - setTipTime > 10)
            {
                isNeedTipRune = false;
                ReloveNum = 0;
                return false;
            }
            UIRuneFenJie.Open(runeId, start, action, ShowBack);
            isNeedTipRune = false;
            return true;
        }
        return false;
    }

    private IEnumerator CoCheckShowDelay(float sce, System.Action action, bool isshow)
    {
        yield return new WaitForSeconds(sce);
        CheckShow(action, isshow);
    }

    /// <summary>
    /// UIRuneAgent is not a MonoBehaviour, so the delay runs as a coroutine on RoomRoot.instance.
    /// The check happens sce seconds later in scaled time, because WaitForSeconds follows
    /// Time.timeScale.
    /// </summary>
    public void CheckShowDelay(float sce, System.Action action, bool isshow = false)
    {
        RoomRoot.instance.StartCoroutine(CoCheckShowDelay(sce, action, isshow));
    }
    #endregion
}
