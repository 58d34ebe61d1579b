/*
 * Shows the coffer event panel with its gold reward, the minutes left and two buttons. InitImp
 * wires the buttons and caches the shared QiyuAgent, which UpdatePanel and both click handlers
 * read, so InitImp must run before them. UpdatePanel disables both buttons once the agent reports
 * no coffer. Leaving sends an abandon request and closes the panel. Entering checks the agent
 * again and, if the coffer is still there, loads the coffer room scene.
 */
using UnityEngine;

public class UIPanelQiyuCoffer : UIPanelBase
{
    public UIButton btnLeaveCoffer;
    public UIButton btnEnterCoffer;

    public UISprite rewardIcon;
    public UILabel reward;
    public UILabel endTime;

    QiyuAgent agent;

	protected override void OnDispose ()
    {
        
    }

    protected override void InitImp (MainThread thread, object parms)
    {
        mainThread = thread;
        btnLeaveCoffer.onClick.Add(new EventDelegate(OnLeaveCoffer));
        btnEnterCoffer.onClick.Add(new EventDelegate(OnEnterCoffer));
        agent = MainThread.instance.nguiManager.qiyuAgent;
    }

    public override void UpdatePanel(object parms = null)
    {
        reward.text = agent.CofferDropGold(100).ToString();
        if (!agent.IsHaveQiyuCoffer())
        {
            endTime.text = StrUtil.GetStr("已超时");
            btnLeaveCoffer.isEnabled = false;
            btnEnterCoffer.isEnabled = false;
        }
        else
        {
            // Minutes left equal the trigger's downCount minus the level length in whole minutes,
            // minus one. For example, a downCount of 30 and a cofferLevelTime of 120 give 30 - 2 -
            // 1 = 27, which is then added to goldAventureTime.
            int countdownMin = QiyuConfig.eventTriggers[(int)QIYU_TYPE.QIYU_COFFER].downCount - QiyuConfig.cofferLevelTime / 60 - 1;
            var Tongguan = agent.info.goldAventureTime.AddMinutes(countdownMin) - ServerTimeSynch.GetServerTime();
            endTime.text = StrUtil.GetStr("{0}分钟", (int)Tongguan.TotalMinutes);
            btnLeaveCoffer.isEnabled = true;
            btnEnterCoffer.isEnabled = true;
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    void OnLeaveCoffer()
    {
        agent.SendAbandonCoffer();
        ClosePanel();
    }

    void OnEnterCoffer()
    {
        if(!agent.IsHaveQiyuCoffer())
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已经超时，不能进入"));
            UpdatePanel();
            return;
        }
        mainThread.sceneChange.ChangeLevel(QiyuConfig.COFFER_ROOM_ID, null);
        ClosePanel();
    }
}
