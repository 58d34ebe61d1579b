/*
 * Level-failure panel that suggests ways to grow stronger. UpdatePanel takes the FailMessageConfig
 * band for the player's furthest level, picks hint kinds from it, and shows the matching
 * UIFailMsgInfo buttons in pick order. UIFailMsgInfo.ClickMsg stores the chosen kind on the level
 * agent before changing to the main city. Open passes the show type and an optional onEnd callback
 * as an object array that UpdatePanel unpacks. When onEnd is set, closing runs the callback
 * instead of leaving the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class UIFailMsgInfo
{
    public enFailMessage type;
    public UIButton btnFailMsg;

    public UIFailMsgInfo()
    {
    }

    public void Init()
    {
        btnFailMsg.onClick.Add(new EventDelegate(ClickMsg));
        // The button's grandparent is the row object; it stays hidden until UpdatePanel selects
        // this hint type.
        btnFailMsg.transform.parent.parent.gameObject.SetActive(false);
    }

    public void ClickMsg()
    {
        int levelId;
        bool useFailType = true;
        // A level whose numeric id is 3 or lower stores enFailMessage.min instead of the clicked
        // type; non-numeric ids keep the type.
        if (int.TryParse(MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.levelId, out levelId))
        {
            useFailType = levelId > 3;
        }
        if (useFailType)
            MainThread.instance.nguiManager.levelAgent.m_failMsg = type;
        else
            MainThread.instance.nguiManager.levelAgent.m_failMsg = enFailMessage.min;
        MainThread.instance.ChangeZhucheng(null);
    }
}

public class UIPanelLevelFailNew : UIPanelBase
{
    public UIButton m_touchClose;
    public UIFailMsgInfo[] m_failMsgInfos;
    public UIGrid m_grid;
    public UIItemEx m_state;

    public UIPanelLevelFailNew()
    {
    }

    protected override void OnDispose()
    {
    }

    private Action onEnd;
    /// <summary>
    /// Set in InitImp and reset by OnTouchClose; CanTouchClose measures from it.
    /// </summary>
    private float m_startTime;

    public static void Open(enShowType showType = enShowType.failBtn, Action onEnd = null)
    {
        MainThread.instance.nguiManager.ShowPanel("xinTongGuanShiBai", new object[] { showType, onEnd }, false);
    }

    public enum enShowType
    {
        failBtn,
        no
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(m_touchClose.onClick, OnTouchClose);
        foreach (UIFailMsgInfo cur in m_failMsgInfos)
        {
            cur.Init();
        }
        shouldHideMainCam = false;

        m_startTime = Time.realtimeSinceStartup;
    }

    public override void UpdatePanel(object parms)
    {
        SndManage.StopSceneAllBG();
        if (!LevelLogicManage.instance.IsMobaLevel())
        {
            SndManage.PlayFailBG();
        }
        MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GAME_LEVEL));
        HudManager.CloseGuideMaskTips();

        object[] temp = (object[])parms;

        enShowType enShowType = (enShowType)(int)temp[0];
        onEnd = (Action)temp[1];

        m_state.SetState((int)enShowType, true, true);
        // The no type only sets the state widget and shows no hints.
        if (enShowType == enShowType.no)
        {
            return;
        }

        List<enFailMessage> showMsgs = new List<enFailMessage>();

        string maxLevelId = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
        int maxLeveInt;
        if (!int.TryParse(maxLevelId, out maxLeveInt))
        {
            Debuger.ErrorLog("失败界面解析最高关卡出错");
            // On a parse failure the lookup uses level 0.
            maxLeveInt = 0;
        }
        else
        {
            UnityEngine.Debug.Log(string.Format("最高关卡:{0}", maxLevelId));
        }
        FailMessageConfig cfg = FailMessageConfig.GetByLevel(maxLeveInt);

        // The number of fixed hints caps the total. For msgs [1, 2, 3] and specialMsgs [4], the
        // result is 4, 1, 2 when hint 4 is needed, and 1, 2, 3 otherwise.
        int showCount = cfg.msgs.Count;

        //额外显示
        foreach (int id in cfg.specialMsgs)
        {
            FailMsg msg = FailMsg.Get((enFailMessage)id);
            if (msg == null) continue;
            if (showMsgs.Count >= showCount) break;

            msg.Init();

            // Special hints are added only when IsNeedShow passes.
            if (!msg.IsNeedShow()) continue;
            showMsgs.Add((enFailMessage)id);
        }

        //固定显示
        foreach (int id in cfg.msgs)
        {
            FailMsg msg = FailMsg.Get((enFailMessage)id);
            // Fixed hints are added without an IsNeedShow check, and ids already added as special
            // hints are skipped.
            if (msg == null || showMsgs.Contains((enFailMessage)id)) continue;
            if (showMsgs.Count >= showCount) break;

            msg.Init();

            showMsgs.Add((enFailMessage)id);
        }

        foreach (UIFailMsgInfo cur in m_failMsgInfos)
        {
            Transform tran = cur.btnFailMsg.transform.parent.parent;
            int index = showMsgs.IndexOf(cur.type);
            if (index == -1)
            {
                tran.gameObject.SetActive(false);
            }
            else
            {
                tran.gameObject.SetActive(true);

                // Names start with the position in showMsgs, for example "0skill", so a grid that
                // sorts by name lays them out in pick order.
                tran.gameObject.name = string.Format("{0}{1}", index, cur.type.ToString());
            }
        }
        m_grid.Reposition();

        int userLv = (int)GameData.instance.summoner.level;

        // The guide runs only for players at level 10 or below whose guide "106" is unfinished.
        if (userLv <= 10 && UIGuideCheckFinish.IsUnfinishGuide("106"))
        {
            UIGuideMgr.PlayGuideImmidiately("106", null);
        }
    }

    public bool CanTouchClose()
    {
        // Taps in the first second after m_startTime are ignored.
        return Time.realtimeSinceStartup - m_startTime > 1.0f;
    }

    public void OnTouchClose()
    {
        if (!CanTouchClose()) return;
        if (onEnd != null)
        {
            ClosePanel();
            onEnd();
        }
        else
        {
            // Resetting the timer makes taps within the next second do nothing, so a repeated tap
            // does not start a second change to the main city.
            m_startTime = Time.realtimeSinceStartup;
            mainThread.nguiManager.levelAgent.m_failMsg = enFailMessage.min;
            MainThread.instance.ChangeZhucheng(null);
        }
    }

    /// <summary>
    /// Linear search over the configured buttons; returns null when no button has the type.
    /// </summary>
    private UIFailMsgInfo GetFailMsgInfo(enFailMessage type)
    {
        foreach (UIFailMsgInfo cur in m_failMsgInfos)
        {
            if (cur.type == type)
            {
                return cur;
            }
        }
        return null;
    }
}
