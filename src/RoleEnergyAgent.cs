/*
 * Tracks the player's energy on the client as static state. The server sets the value and the
 * purchase count through replies and pushes, while UpdateEnergy adds one point per elapsed restore
 * period locally until the VIP cap. InitEnergy must run first: it registers each reply handler
 * under the same packet numbers the Require and Send methods use, and it resets the restore timer.
 * Every read and write of the value goes through TmpValue, which mirrors the summoner's energy and
 * refreshes the level-select panel on each write. The cut-energy part records the last claim time
 * and turns it into the state that drives the war-studio flag.
 */
using System;
using UnityEngine;

public class RoleEnergyAgent
{
    /// <summary>
    /// Seconds counted toward the next restore point. ResetRestoreTime starts it at -5, and it
    /// wraps to 0 on reaching RESTORE_CLAMP_TIME.
    /// </summary>
    private static int s_restoreTimer;

    /// <summary>
    /// Real time of the last counted second, advanced in whole one-second steps by UpdateEnergy.
    /// </summary>
    private static float s_lastTime;

    /// <summary>
    /// Purchases already made, as reported by the server; used as the index into the cost table.
    /// </summary>
    private static int s_curBuyTimes;

    /// <summary>
    /// Cached copy of the value, used while no summoner exists.
    /// </summary>
    private static int s_tmpValue;

    private static bool s_hasShowBuyComfirm;

    /// <summary>
    /// Time of the last cut-energy claim, taken from server replies and compared by date and frame
    /// in GetCutEnergyState.
    /// </summary>
    public static DateTime lastCutTime = UIHelper.JavaTicks2DateTime(0L);

    /// <summary>
    /// Score from the last SendCutEnergy, shown in the reward panel when the reply arrives.
    /// </summary>
    private static int curScore;

    /// <summary>
    /// These defaults are overwritten from the config file by RoleEnergyTable.Init.
    /// </summary>
    public static int DEFAULT_ENERGY = 200;

    public static int CLAIM_ENERGY_VALUE = 100;

    public static int BUY_ENERGY_VALUE = 100;

    public static int RESTORE_CLAMP_TIME = 360;

    public static int AUTO_RESTORE_ENERGY = 1;

    public static int MAX_RESTORE_ENERGY = 200;

    public static int MAX_CLAIM_ENERGY = 500;

    public static int MAX_BUY_ENERGY = 10000;

    /// <summary>
    /// Cleared while a buy request is in flight, so RequireBuyEnergy sends at most one at a time.
    /// Every buy reply and InitEnergy set it back to true.
    /// </summary>
    private static bool s_hasReceiveBuyResult = true;

    /// <summary>
    /// The restore cap is read from the player's VIP config on each access.
    /// </summary>
    public static int MaxRestoryEnergy
    {
        get
        {
            return VipConfig.GetMyVipType(VipConfig.Type.MaxEnergy);
        }
    }

    /// <summary>
    /// Cost of the next purchase, taken from the table row at the current purchase count. For
    /// example, 0 purchases gives the first row; counts past the end of the table use its last row.
    /// </summary>
    public static int BuyEnergyCost
    {
        get
        {
            return RoleEnergyTable.GetBuyEnergyCost(RoleEnergyAgent.s_curBuyTimes);
        }
    }

    public static int CurBuyTimes
    {
        get
        {
            return RoleEnergyAgent.s_curBuyTimes;
        }
    }

    public static int MaxBuyEnergyTimes
    {
        get
        {
            return VipConfig.GetMyVipType(VipConfig.Type.MaxEnergyBuyCnt);
        }
    }

    /// <summary>
    /// True while the purchases made are below the VIP purchase limit.
    /// </summary>
    public static bool HasBuyTimes()
    {
        return RoleEnergyAgent.s_curBuyTimes < RoleEnergyAgent.MaxBuyEnergyTimes;
    }

    /// <summary>
    /// The getter prefers the summoner's live energy and refreshes the cached copy from it. The
    /// setter writes both and, if the level-select panel is active, reselects the current level so
    /// its display follows the new value. Compound updates such as -= and ++ therefore read from
    /// the summoner and trigger one panel refresh per write.
    /// </summary>
    private static int TmpValue
    {
        get
        {
            if (GameData.instance.summoner != null)
            {
                RoleEnergyAgent.s_tmpValue = GameData.instance.summoner.energy.GetValue();
            }
            return RoleEnergyAgent.s_tmpValue;
        }
        set
        {
            RoleEnergyAgent.s_tmpValue = value;
            if (GameData.instance.summoner != null)
            {
                GameData.instance.summoner.energy.SetValue(RoleEnergyAgent.s_tmpValue);
            }
            UIPanelLevelSelectNew uIPanelLevelSelectNew = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew;
            if (uIPanelLevelSelectNew != null && uIPanelLevelSelectNew.gameObject.activeInHierarchy)
            {
                uIPanelLevelSelectNew.SelectLevel(UIPanelLevelSelectNew.m_curLevelInfo);
            }
        }
    }

    public static int CurValue
    {
        get
        {
            return RoleEnergyAgent.TmpValue;
        }
    }

    public static void ResetEnergy4Test()
    {
        RoleEnergyAgent.TmpValue = RoleEnergyAgent.DEFAULT_ENERGY;
    }

    /// <summary>
    /// Compares against MAX_CLAIM_ENERGY, the same bound used by the claim checks.
    /// </summary>
    public static bool IsFull()
    {
        return RoleEnergyAgent.TmpValue >= RoleEnergyAgent.MAX_CLAIM_ENERGY;
    }

    /// <summary>
    /// Single mode always passes without checking the value.
    /// </summary>
    public static bool HasEnoughEnergy(int checkValue)
    {
        bool result;
        if (Config.instance.IsSingleMode())
        {
            result = true;
        }
        else if (RoleEnergyAgent.TmpValue >= checkValue)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public static void LackEnergyTipsAtLevel()
    {
        string text = ClientCodeMessage.GetText("energy_7", new object[0]);
        NGUIManager.instance.hintPanel.ShowComfirm(text, UIPanelHint.ComfirmType.OKAndCancel, new System.Action(RoleEnergyAgent.TryBuyEnergy), string.Empty);
    }

    public static void LackEnergyTipsAtWipeOut()
    {
        string text = ClientCodeMessage.GetText("energy_8", new object[0]);
        NGUIManager.instance.hintPanel.ShowComfirm(text, UIPanelHint.ComfirmType.OKAndCancel, new System.Action(RoleEnergyAgent.TryBuyEnergy), string.Empty);
    }

    /// <summary>
    /// Refuses once the value is at or above MAX_CLAIM_ENERGY, showing a hint if showTips is set.
    /// ClaimEnergy applies the same test without the hint.
    /// </summary>
    public static bool CanClaimEnergy(int addValue, bool showTips = true)
    {
        bool result;
        if (RoleEnergyAgent.TmpValue >= RoleEnergyAgent.MAX_CLAIM_ENERGY)
        {
            if (showTips)
            {
                string text = ClientCodeMessage.GetText("energy_5", new object[0]);
                NGUIManager.instance.hintPanel.ShowHint(text, 0f);
            }
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    public static bool ClaimEnergy(int addValue)
    {
        bool result;
        if (RoleEnergyAgent.TmpValue >= RoleEnergyAgent.MAX_CLAIM_ENERGY)
        {
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Single mode succeeds without deducting anything, and a negative value is refused. Otherwise
    /// the amount is taken and the result clamped at 0; for example, 3 minus 10 leaves 0 and still
    /// returns true.
    /// </summary>
    public static bool SubEnergy(int subValue)
    {
        bool result;
        if (Config.instance.IsSingleMode())
        {
            result = true;
        }
        else if (RoleEnergyAgent.TmpValue < 0)
        {
            result = false;
        }
        else
        {
            RoleEnergyAgent.TmpValue -= subValue;
            if (RoleEnergyAgent.TmpValue < 0)
            {
                RoleEnergyAgent.TmpValue = 0;
            }
            result = true;
        }
        return result;
    }

    public static void RequireGetCurEnergy()
    {
        Packet packet = new Packet(1, 4, null);
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// Applies the server snapshot; a reply with a non-zero code changes nothing. The restore timer
    /// resumes from the server's last change time: with 100 seconds elapsed it starts at 95, the
    /// same 5-second offset ResetRestoreTime uses. An elapsed time of 5 seconds or less, or of a
    /// full period or more, restarts the timer at -5.
    /// </summary>
    public static void ReceiveCurEnergy(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            RoleEnergyAgent.TmpValue = content.getInt("value");
            RoleEnergyAgent.s_curBuyTimes = content.getInt("times");
            long lastValueTime = content.getLong("lastValueTime");
            DateTime date = UIHelper.JavaTicks2DateTime(lastValueTime);
            TimeSpan timeSpan = ServerTimeSynch.GetServerTime() - date;
            int secondsSinceChange = (int)timeSpan.TotalSeconds;
            if (secondsSinceChange > 5 && secondsSinceChange < RoleEnergyAgent.RESTORE_CLAMP_TIME)
            {
                RoleEnergyAgent.s_lastTime = Time.realtimeSinceStartup;
                RoleEnergyAgent.s_restoreTimer = secondsSinceChange - 5;
            }
            else
            {
                RoleEnergyAgent.ResetRestoreTime();
            }
            Debuger.LogWarning("--------->>>> Current Energy : " + RoleEnergyAgent.TmpValue);
        }
    }

    /// <summary>
    /// Opens the manual agent panel; this is the OK action of both lack-of-energy prompts.
    /// </summary>
    public static void TryBuyEnergy()
    {
        MainThread.instance.nguiManager.manualAgent.PanelInitialize(null);
    }

    /// <summary>
    /// If the next purchase costs more than the balance from GetById(1), the payment panel opens
    /// instead. Otherwise a request goes out only while purchases remain and the value is below
    /// MAX_BUY_ENERGY.
    /// </summary>
    private static void OnOkBuyEnergyComfirm()
    {
        RoleEnergyAgent.s_hasShowBuyComfirm = false;
        if (RoleEnergyAgent.BuyEnergyCost > GameData.instance.summoner.money.GetById(1))
        {
            MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
        }
        else if (RoleEnergyAgent.HasBuyTimes() && RoleEnergyAgent.CurValue < RoleEnergyAgent.MAX_BUY_ENERGY)
        {
            RoleEnergyAgent.RequireBuyEnergy();
        }
    }

    private static void OnCancelBuyEnergyComfirm()
    {
        RoleEnergyAgent.s_hasShowBuyComfirm = false;
    }

    private static void RequireBuyEnergy()
    {
        if (RoleEnergyAgent.s_hasReceiveBuyResult)
        {
            RoleEnergyAgent.s_hasReceiveBuyResult = false;
            Packet packet = new Packet(2, 4, null);
            MainThread.instance.net.SocketSend(packet);
        }
    }

    /// <summary>
    /// Takes the value and purchase count from the nested "current" object. The in-flight flag is
    /// cleared even on a failed reply, so later purchases are not blocked.
    /// </summary>
    public static void ReceiveBuyResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            JSONObject current = content.getJSONObject("current");
            RoleEnergyAgent.TmpValue = current.getInt("value");
            RoleEnergyAgent.s_curBuyTimes = current.getInt("times");
            RoleEnergyAgent.ResetRestoreTime();
            Debuger.LogWarning("--------->>>> Current Energy : " + RoleEnergyAgent.TmpValue);
        }
        RoleEnergyAgent.s_hasReceiveBuyResult = true;
    }

    public static void RequireClaimEnergy()
    {
        Packet packet = new Packet(3, 4, null);
        MainThread.instance.net.SocketSend(packet);
    }

    public static void ReceiveClaimResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            RoleEnergyAgent.TmpValue = content.getInt("value");
            RoleEnergyAgent.s_curBuyTimes = content.getInt("times");
            RoleEnergyAgent.ResetRestoreTime();
            Debuger.LogWarning("--------->>>> Current Energy : " + RoleEnergyAgent.TmpValue);
        }
    }

    /// <summary>
    /// Call once per frame. While the value is at or above the cap, the timestamp follows the
    /// clock, so no backlog builds up. Below the cap, each call counts at most one second and
    /// advances the timestamp by exactly 1, so a long frame is caught up over the following calls.
    /// With the default period of 360 and a fresh reset at -5, the first point arrives after 365
    /// seconds.
    /// </summary>
    public static void UpdateEnergy()
    {
        if (RoleEnergyAgent.TmpValue >= RoleEnergyAgent.MaxRestoryEnergy)
        {
            RoleEnergyAgent.s_lastTime = Time.realtimeSinceStartup;
        }
        else if (Time.realtimeSinceStartup - RoleEnergyAgent.s_lastTime >= 1f)
        {
            RoleEnergyAgent.s_lastTime += 1f;
            RoleEnergyAgent.s_restoreTimer++;
            if (RoleEnergyAgent.s_restoreTimer >= RoleEnergyAgent.RESTORE_CLAMP_TIME)
            {
                RoleEnergyAgent.s_restoreTimer = 0;
                if (RoleEnergyAgent.TmpValue < RoleEnergyAgent.MaxRestoryEnergy)
                {
                    RoleEnergyAgent.TmpValue++;
                }
            }
        }
    }

    /// <summary>
    /// A server push, applied without a code check; it restarts the restore period.
    /// </summary>
    private static void ReceivePushEnergyInfo(Packet packet)
    {
        JSONObject content = packet.jsonObj.getJSONObject("content");
        RoleEnergyAgent.TmpValue = content.getInt("value");
        RoleEnergyAgent.s_curBuyTimes = content.getInt("times");
        RoleEnergyAgent.ResetRestoreTime();
        Debuger.LogWarning("--------->>>> Current Energy : " + RoleEnergyAgent.TmpValue);
    }

    private static void ResetRestoreTime()
    {
        RoleEnergyAgent.s_lastTime = Time.realtimeSinceStartup;
        RoleEnergyAgent.s_restoreTimer = -5;
    }

    /// <summary>
    /// Requests the last claim time; ReceiveCutEnergyInfo stores it and updates the flag.
    /// </summary>
    public static void SendCutEnergyInfo()
    {
        JSONObject json = new JSONObject();
        Packet packet = new Packet(4, 4, json);
        MainThread.instance.net.SocketSend(packet);
    }

    private static void ReceiveCutEnergyInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            RoleEnergyAgent.lastCutTime = UIHelper.JavaTicks2DateTime(content.getLong("date"));
            UnityEngine.Debug.Log(string.Format("最后领取时间:{0}", RoleEnergyAgent.lastCutTime));
            RoleEnergyAgent.SetCutEnergyTip(null);
        }
    }

    /// <summary>
    /// Keeps the score so that ReceiveCutEnergy can show it alongside the reward.
    /// </summary>
    public static void SendCutEnergy(int score)
    {
        JSONObject json = new JSONObject();
        RoleEnergyAgent.curScore = score;
        json.put("mark", score);
        Packet packet = new Packet(5, 4, json);
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// On failure, only the flag and the panel refresh. On success, the claim time is stored and
    /// the reward's items are summed by id: counts for the first fixed id go to cxt.energy, counts
    /// for the second go to cxt.strengthStone, and other items are ignored.
    /// </summary>
    private static void ReceiveCutEnergy(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            RoleEnergyAgent.SetCutEnergyTip(null);
            UIPaneCutEnergy.Fresh();
        }
        else
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            RoleEnergyAgent.lastCutTime = UIHelper.JavaTicks2DateTime(content.getLong("date"));
            UnityEngine.Debug.Log(string.Format("切割时间:{0}", RoleEnergyAgent.lastCutTime));
            UIPaneCutEnergyReward.Cxt cxt = new UIPaneCutEnergyReward.Cxt();
            cxt.score = RoleEnergyAgent.curScore;
            RewardData.Reward rewardAutoFillByID = RewardData.GetRewardAutoFillByID(content.getString("rewardId"));
            foreach (RewardData.ItemData current in rewardAutoFillByID.itemsList)
            {
                if (current.itemId == "30017")
                {
                    cxt.energy += current.itemCnt;
                }
                if (current.itemId == "30204")
                {
                    cxt.strengthStone += current.itemCnt;
                }
            }
            UIPaneCutEnergyReward.Open(cxt);
            SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
            UIPaneCutEnergy.Fresh();
            RoleEnergyAgent.SetCutEnergyTip(null);
        }
    }

    /// <summary>
    /// Shows the war-studio flag only when GetCutEnergyState reports ok, and hides it otherwise.
    /// </summary>
    public static void SetCutEnergyTip(object p = null)
    {
        UIPaneCutEnergy.State cutEnergyState = RoleEnergyAgent.GetCutEnergyState();
        if (cutEnergyState == UIPaneCutEnergy.State.ok)
        {
            MainThread.instance.nguiManager.warStudioAgent.ShowWarStudioFlag(WarStudioBossType.CutEnergy);
        }
        else
        {
            MainThread.instance.nguiManager.warStudioAgent.HideWarStudioFlag(WarStudioBossType.CutEnergy);
        }
    }

    /// <summary>
    /// Returns timeYet when the server time falls outside every frame. Otherwise it returns over
    /// only if the last claim is on the same date and in this same frame instance. A claim on
    /// another date, outside any frame, or in another frame today gives ok. For example, with
    /// frames 9:00-12:00 and 18:00-21:00, a claim at 10:00 today checked at 19:00 gives ok.
    /// </summary>
    public static UIPaneCutEnergy.State GetCutEnergyState()
    {
        RoleEnergyTable.ClaimTimeFrame curTimeFrame = RoleEnergyTable.GetCurTimeFrame();
        UIPaneCutEnergy.State result;
        if (curTimeFrame == null)
        {
            result = UIPaneCutEnergy.State.timeYet;
        }
        else
        {
            RoleEnergyTable.ClaimTimeFrame lastCutTimeFrame = RoleEnergyTable.GetCurTimeFrame(RoleEnergyAgent.lastCutTime);
            if (lastCutTimeFrame == null || RoleEnergyAgent.lastCutTime.Date != ServerTimeSynch.GetServerTime().Date)
            {
                result = UIPaneCutEnergy.State.ok;
            }
            else if (RoleEnergyAgent.lastCutTime.Date == ServerTimeSynch.GetServerTime().Date && lastCutTimeFrame == curTimeFrame)
            {
                result = UIPaneCutEnergy.State.over;
            }
            else
            {
                result = UIPaneCutEnergy.State.ok;
            }
        }
        return result;
    }

    /// <summary>
    /// Also resets the restore timer and unblocks buying. Handlers are registered under the same
    /// packet numbers the matching request methods send, plus -1 for server pushes.
    /// </summary>
    public static void InitEnergy()
    {
        RoleEnergyAgent.ResetRestoreTime();
        RoleEnergyAgent.s_hasReceiveBuyResult = true;
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(2, 4, new NetCore.NetDispatcher.OnMessage(RoleEnergyAgent.ReceiveBuyResult));
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(3, 4, new NetCore.NetDispatcher.OnMessage(RoleEnergyAgent.ReceiveClaimResult));
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(1, 4, new NetCore.NetDispatcher.OnMessage(RoleEnergyAgent.ReceiveCurEnergy));
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(-1, 4, new NetCore.NetDispatcher.OnMessage(RoleEnergyAgent.ReceivePushEnergyInfo));
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(4, 4, new NetCore.NetDispatcher.OnMessage(RoleEnergyAgent.ReceiveCutEnergyInfo));
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(5, 4, new NetCore.NetDispatcher.OnMessage(RoleEnergyAgent.ReceiveCutEnergy));
    }
}
