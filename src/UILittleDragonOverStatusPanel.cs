/*
 * The result panel. UpdatePanel disables leaving and hides m_dianGo. It shows the share button
 * only when sharing is available, then fills the hero row and the status block. The open
 * animation's end starts the status animation, and that animation calls ShowBtton when the bar
 * finishes, which restores leaving. Leaving resets the manager and calls ChangeZhucheng.
 */
using UnityEngine;

public class UILittleDragonOverStatusPanel : UIPanelBase
{
    public UIButton leave_room_button;
    public UIButton m_share_btn;
    public LittleDragonOverStatus over_status;
    public LittleDragonOverSlaveInfos slave_infos;

    public GameObject m_dianGo;
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        EventDelegate.Set(leave_room_button.onClick,OnLeaveRoomClick);
        // Share type 3 is passed to ShareDK as is.
        EventDelegate.Add(m_share_btn.onClick, () =>
            {
                ShareSDKAdapter.ShareByType(3);
            }
        );
    }
    void OnLeaveRoomClick()
    {

        // The manager is reset before the scene change, so the next run starts from cleared data.
        UILittleDragonManager.Instance.Reset();
        mainThread.ChangeZhucheng(null);
    }
    
    public override void UpdatePanel(object parms)
    {
        leave_room_button.enabled = false;
        m_dianGo.SetActive(false);
        if (!ShareSDKAdapter.HasShare())
        {
            m_share_btn.gameObject.SetActive(false);
        }
        else
        {
            m_share_btn.gameObject.SetActive(true);
        }
        slave_infos.SetData(UILittleDragonManager.Instance.my_battle_slaves);
        over_status.SetData(UILittleDragonManager.Instance.status_datas, this);
    }

    public override void OnOpenAniEnd()
    {
        over_status.PlayAni();
    }
	protected override void OnDispose ()
	{
		mainThread = null;
	}

	public void ShowBtton(){
        leave_room_button.enabled = true;
        m_dianGo.SetActive(true);
	}
}
