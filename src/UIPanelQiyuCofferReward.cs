/*
 * Shows the gold earned in the coffer level and offers a way back to the main city. UpdatePanel
 * fills the label from the static QiyuAgent.obtainGold, but only when the current level logic is a
 * LevelLogicQiyuCoffer. The button closes this panel before calling ChangeZhucheng.
 */
using UnityEngine;

public class UIPanelQiyuCofferReward : UIPanelBase
{
    public UILabel labelReward;
    public UIButton btnBackMaincity;

    QiyuAgent agent;

	protected override void OnDispose ()
    {

    }

    protected override void InitImp (MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        btnBackMaincity.onClick.Add(new EventDelegate(BackMaincity));
        agent = MainThread.instance.nguiManager.qiyuAgent;
    }

    public override void UpdatePanel(object parms = null)
    {
        var logic = LevelLogicManage.instance.m_curlogic as LevelLogicQiyuCoffer;
        if (logic == null)
        {
            return;
        }
        labelReward.text = QiyuAgent.obtainGold.ToString();
    }

    public void BackMaincity()
    {
        ClosePanel();
        mainThread.ChangeZhucheng(null);
    }
}
