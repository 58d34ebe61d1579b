using UnityEngine;

/// <summary>
/// Panel for a timed cutting mini-game. InitImp sets the game's score cap, score step and duration
/// from RoleEnergyTable. After the open animation, the panel checks the activity state once a
/// second. It starts the game only when the shown state still matches the current state and that
/// state is ok, and it sends the final score through RoleEnergyAgent.
/// </summary>
public class UIPaneCutEnergy : UIPanelBase
{
    public UIItemEx m_state;
    public UICutEnergy m_game;
    public GameObject m_info;
    public UIButton m_start;
    public UIButton m_ruleBtn;

    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel("CutEnergyMain", null);
    }

    public static void Close()
    {
        var panel = MainThread.instance.nguiManager.GetPanel("CutEnergyMain");
        if (panel != null && panel.gameObject.activeInHierarchy)
            panel.ClosePanelImmediate();
    }
    /// <summary>
    /// Values are cast to and from m_state's int state, so their order must match m_state's states:
    /// 0 is ok, 1 is timeYet and 2 is over.
    /// </summary>
    public enum State
    {
        ok,
        timeYet,
        over,
    }

    /// <summary>
    /// 刷新数据（由外部发起刷新请求）
    /// </summary>
    public static void Fresh()
    {
        // Refreshes only while the panel exists and is active in the hierarchy; otherwise nothing
        // happens.
        var panel = MainThread.instance.nguiManager.GetPanel("CutEnergyMain") as UIPaneCutEnergy;
        if (panel != null && panel.gameObject.activeInHierarchy)
            panel.UpdatePanel(null);
    }

    public UILabel m_time;

    #region 

    protected override void InitImp(MainThread thread, object parms)
    {
        isCanActiveLast = false;
        
        mainThread = thread;
        EventDelegate.Add(m_start.onClick, OnStart);
        EventDelegate.Add(m_ruleBtn.onClick, OnClickRule);
        m_game.m_fullScore = RoleEnergyTable.cutMax;
        m_game.m_scoreUnit = RoleEnergyTable.cutAdd;
        m_game.m_playTime = RoleEnergyTable.cutDuration;
        // When the game ends, its score goes to OnCutEnd and from there to the server.
        m_game.m_onEnd = OnCutEnd;
    }

    protected override void OnDispose()
    {

    }

    public override void OnOpenAniEnd()
    {
        // Polling starts after the open animation and stops in OnDisable, so it begins again on
        // every open.
        InvokeRepeating("CheckState", 0f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke("CheckState");
    }

    public override void UpdatePanel(object parms)
    {
        // Stops and hides any running game and shows the info view again, so a refresh always
        // returns to the start screen.
        m_game.Stop();
        m_game.gameObject.SetActive(false);
        m_info.gameObject.SetActive(true);

        m_state.SetState((int)RoleEnergyAgent.GetCutEnergyState(), true, true);

        m_time.text = StrUtil.GetStr("活动开启时间:  [f8e9bb]{0}", RoleEnergyTable.GetNextTimeFrame().ToString());
    }

    void CheckState()
    {
        var state = RoleEnergyAgent.GetCutEnergyState();
        // The display state is only written back when it changed, which avoids resetting it every
        // second.
        if (state != (State)m_state.m_curState)
            m_state.SetState((int)state, true, true);
    }

    #endregion

    void OnStart()
    {
        var state = RoleEnergyAgent.GetCutEnergyState();
        // If the state changed since it was shown, the panel refreshes instead of starting, so the
        // player sees the new state before starting again.
        if (state != (State)m_state.m_curState)
        {
            UpdatePanel(null);
            return;
        }
        else if (state == State.timeYet)
        {
            ClientCodeMessage.DefaultHint("energy_cut_timeYet");
            return;
        }
        else if (state == State.over)
        {
            ClientCodeMessage.DefaultHint("energy_cut_over");
            return;
        }
        m_info.gameObject.SetActive(false);
        m_game.Begin();
    }

    void OnCutEnd(int score)
    {
        RoleEnergyAgent.SendCutEnergy(score);
    }

    void OnClickRule()
    {
        UIPanelDescEx.Open(RuleState.QieShuiGuoDaZhan);
    }
}
