/*
 * Drives one row of an item's source list. Init reads a WayStruct, decides whether the source can
 * be reached now, sets the row's visual state and wires the go button to GoToWay. For stage-range
 * and boss sources, GetRoomId walks backwards through the stage chain to pick a stage, and the
 * result is kept in WillGoRoomId for the jump. GoToWay runs the shared static callback once,
 * closes the owning tips panel, then opens a shop, the guild shop or the stage panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 获取途径
/// </summary>
public class UIItemGetWay : MonoBehaviour
{
    public UIPanelBase tipsPanel;
    public UILabel wayText1;
    public UILabel wayText2;
    public UIItemEx stateEx;
    public UIButton GoTo;
    /// <summary>
    /// Static, so shared by every row. fun is a one-shot callback run before a jump and then
    /// cleared; backFun is handed to the shop panel opened from a Shop source.
    /// </summary>
    public static System.Action fun;
    public static System.Action backFun;

    private ItemGetWay.WayStruct.PanelType panelType;
    private ItemGetWay.WayStruct nowWay;

    /// <summary>
    /// 是否能跳转
    /// </summary>
    private bool isCanGo;

    /// <summary>
    /// 将会跳转的关卡Id
    /// </summary>
    private string WillGoRoomId;

    private string[] panelNameS;

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="way"></param>
    public void Init(ItemGetWay.WayStruct way)
    {
        nowWay = way;

        this.panelType = way.panelType;

        if (way.panelType == ItemGetWay.WayStruct.PanelType.Room)
        {//指定关卡
            wayText1.text = way.desText1;
            wayText2.text = way.desText2;

            // A fixed stage is reachable only when UIMissionGoTo allows jumping to its roomId. In
            // every branch, stateEx state 0 marks a reachable row and state 1 a locked one.
            if (UIMissionGoTo.IsCheckPointCanGoTo(way.roomId))
            {
                stateEx.SetState(0, true);
                isCanGo = true;
            }
            else
            {
                stateEx.SetState(1, true);
                isCanGo = false;
            }
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.CommonRoom || way.panelType == ItemGetWay.WayStruct.PanelType.JingYingRoom)
        {//关卡范围
            wayText1.text = way.desText1;
            wayText2.text = way.desText2;

            // A range source is reachable when GetRoomId finds any stage in the range to go to;
            // null means none was found.
            WillGoRoomId = GetRoomId(way);
            if (!string.IsNullOrEmpty(WillGoRoomId))
            {
                stateEx.SetState(0, true);
                isCanGo = true;
            }
            else
            {
                stateEx.SetState(1, true);
                isCanGo = false;
            }
        }
        else if(way.panelType == ItemGetWay.WayStruct.PanelType.BossRoom)
        {
            wayText1.text = way.desText1;
            wayText2.text = way.desText2;

            // Boss sources run the same backward search but only consider stages whose icon type
            // is Dig.
            WillGoRoomId = GetRoomId(way, true);

            if (!string.IsNullOrEmpty(WillGoRoomId))
            {
                stateEx.SetState(0, true);
                isCanGo = true;
            }
            else
            {
                stateEx.SetState(1, true);
                isCanGo = false;
            }
        }
        else
        {//商场或公会
            wayText1.text = way.desText1;
            wayText2.text = way.desText2;

            // Shop and guild sources are gated by openType. None is open. Level needs the summoner
            // level to reach the integer in openTypeParameter, and int.Parse throws on anything
            // else. GuanQia needs a battle record for the stage id held there.
            if (way.openType == ItemGetWay.WayStruct.OpenType.None)
            {
                stateEx.SetState(0, true);
                isCanGo = true;
            }
            else if (way.openType == ItemGetWay.WayStruct.OpenType.Level)
            {
                int openLevel = int.Parse(way.openTypeParameter);
                if (GameData.instance.summoner.level >= openLevel)
                {
                    stateEx.SetState(0, true);
                    isCanGo = true;
                }
                else
                {
                    stateEx.SetState(1, true);
                    isCanGo = false;
                }
            }
            else if (way.openType == ItemGetWay.WayStruct.OpenType.GuanQia)
            {
                if (GameData.instance.summoner.battleRecord.GetRecord(way.openTypeParameter) != null)
                {
                    stateEx.SetState(0, true);
                    isCanGo = true;
                }
                else
                {
                    stateEx.SetState(1, true);
                    isCanGo = false;
                }
            }
        }

        EventDelegate.Set(GoTo.onClick, GoToWay);
    }

    /// <summary>
    /// 获取如果跳转的话,跳转的关卡Id
    /// </summary>
    /// <param name="way"></param>
    /// <returns></returns>
    public static string GetRoomId(ItemGetWay.WayStruct way, bool isBossRoom = false, bool isSweep = false)
    {
        // Walks the preMapid chain backwards from endRoomId while the id stays at or above
        // firstRoomId. The first stage that has a record with entries left (maxCompleteCount minus
        // enterCount above zero) wins at once. Otherwise the first enterable stage with a record
        // is locked in. Before that, each enterable stage without a record overwrites the
        // candidate. Example: 105 enterable with no record, 104 with a record and 0 left, 103
        // enterable with no record; the candidate goes 105, then 104 is locked, result 104.
        int willGoRoomId = 0;
        int firstKey_roomId = int.Parse(way.firstRoomId);

        int serveKey_roomId = int.Parse(way.endRoomId);

        int move = serveKey_roomId;
        bool isFinded = false;

        //首先获取最后一关的
        while (move >= firstKey_roomId)
        {
            if (isBossRoom)
            {
                if (MapLevelInfo.Get(move.ToString()).iconType != MapLevelInfo.IconType.Dig)
                {
                    string preMapId = MapLevelInfo.Get(move.ToString()).preMapid;
                    if (string.IsNullOrEmpty(preMapId))
                    {
                        // An empty preMapid ends the chain. Setting move to 0 stops the loop as
                        // long as firstRoomId is above 0.
                        move = 0;
                        continue;
                    }
                    move = int.Parse(MapLevelInfo.Get(move.ToString()).preMapid);
                    continue;
                }
            }

            BattleRecord.Record itemRecord = GameData.instance.summoner.battleRecord.GetRecord(move.ToString());
            int lastCount = 0;
            if (itemRecord != null)
            {
                lastCount = MapLevelInfo.Get(move.ToString()).maxCompleteCount - (int)itemRecord.enterCount;
            }

            if (itemRecord != null && lastCount > 0)
            {
                willGoRoomId = move;
                break;
            }
            else
            {
                if (MapLevelInfo.Get(move.ToString()).isEnterScene())
                {
                    if (itemRecord != null)
                    {
                        if (!isFinded)
                        {
                            willGoRoomId = move;
                            isFinded = true;
                        }
                    }
                    else
                    {
                        if (!isFinded)
                        {
                            willGoRoomId = move;
                        }
                    }
                }
                string preMapId = MapLevelInfo.Get(move.ToString()).preMapid;
                if (string.IsNullOrEmpty(preMapId))
                {
                    move = 0;
                    continue;
                }
                move = int.Parse(MapLevelInfo.Get(move.ToString()).preMapid);
            }
        }

        if (willGoRoomId != 0)
        {
            return willGoRoomId.ToString();
        }

        return null;
    }

    private string GetRoomIdInBossRoom(ItemGetWay.WayStruct way)
    {
       return null;
    }

    /// <summary>
    /// GoToIt
    /// </summary>
    void GoToWay()
    {
        if (!isCanGo)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("功能暂未开启"), 0);
            return;
        }

        // fun is cleared after one call so it cannot fire again on a later jump.
        if (fun != null)
        {
            fun();
            fun = null;
        }

        // The tips panel closes before the destination opens, and it stays closed even when the
        // guild check below returns early.
        tipsPanel.ClosePanel();

        if (nowWay.panelType == ItemGetWay.WayStruct.PanelType.Shop)
        {
            UIDuiHuanPanel.Open((ShopCode)nowWay.shopType, backFun);
        }
        else if (nowWay.panelType == ItemGetWay.WayStruct.PanelType.UnitShop)
        {
            // If the guild system is off, the click only closes the tips. A player without a guild
            // name gets a hint instead of the shop.
            if (UIMissionGoTo.IsSystemOpen(SystemManager.SystemEnum.guild))
            {
                if (string.IsNullOrEmpty(GameData.instance.summoner.guildName))
                {
                    ClientCodeMessage.DefaultHint("chat_noany_guild");
                    return;
                }

                MainThread.instance.nguiManager.gameGuildAgent.DirectOpenGuildShop();
            }
        }
        else//代表挂在关卡中的
        {
            UIPanelSkipDepthControl.SkipOpenPanel(nowWay, WillGoRoomId);
        }
    }

    private IEnumerator MoveToFrontPanel(int index)
    {
        string panelNameSS = panelNameS[index];
        Dictionary<string, UIPanelBase> cachePanelList = MainThread.instance.nguiManager.GetAllPanelCache();

        while (!cachePanelList.ContainsKey(panelNameSS))
        {
            yield return 0;
        }

        cachePanelList[panelNameSS].MoveToFront();

        if (index + 1 < panelNameS.Length)
        {
            StartCoroutine(MoveToFrontPanel(index + 1));
        }
    }
}
