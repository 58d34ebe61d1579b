using System.Collections.Generic;
using NetCore;

/// <summary>
/// Share tasks of the operating activities (module ACTIVE): the task list comes with the activity
/// info, a done share is reported (COMMAND_SHARE_SUCCESS) and its reward claimed
/// (COMMAND_SHARE_REWARD). m_tip is on while a reward waits.
/// Task list content: shareTasks[{id, state, progress}].
/// </summary>
public class ShareAgent
{
    public List<ShareTask> m_tasks = new List<ShareTask>();
    public bool m_tip = false;

    public ShareAgent()
    {
        NetDispatcher.Instance.registerMessage(MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_SUCCESS, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnShareResult));
        NetDispatcher.Instance.registerMessage(MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_REWARD, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnShareResult));
        NetDispatcher.Instance.registerMessage(MODULES_OPERATINGACTIVITIES.PUSH_SHARE_FINISH, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnShareResult));
    }

    public void OnGetTasks(JSONObject content)
    {
        if (content == null || !content.has("shareTasks"))
            return;
        m_tasks.Clear();
        JSONArray arr = content.getJSONArray("shareTasks");
        for (int i = 0; i < arr.Count(); i++)
        {
            JSONObject o = arr.getJSONObject(i);
            ShareTask task = new ShareTask();
            task.id = o.getInt("id");
            task.state = (ShareTask.enState)o.getInt("state");
            task.progress = o.has("progress") ? o.getString("progress") : string.Empty;
            m_tasks.Add(task);
        }
        UpdateTip();
    }

    void UpdateTip()
    {
        m_tip = false;
        foreach (ShareTask t in m_tasks)
        {
            if (t.state == ShareTask.enState.getReward)
                m_tip = true;
        }
    }

    public void SendTaskShare(int id)
    {
        Send(MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_SUCCESS, id);
    }

    public void SendGetReward(int id)
    {
        Send(MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_REWARD, id);
    }

    void Send(int cmd, int id)
    {
        JSONObject json = new JSONObject();
        json.put("id", id);
        MainThread.instance.net.SocketSend(new Packet(cmd, (byte)NetCore.OperateIdx.ACTIVE, json));
    }

    /// <summary>
    /// Every reply carries the new task list; the open share page is refreshed.
    /// </summary>
    void OnShareResult(Packet packet)
    {
        if (packet.jsonObj.getInt("code") != 0)
        {
            ClientCodeMessage.DefaultHint(packet.jsonObj.getInt("code").ToString());
            return;
        }
        OnGetTasks(packet.jsonObj.getJSONObject("content"));
        UIPanelOperatingActivities panel = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES) as UIPanelOperatingActivities;
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            ActivityShare page = panel.GetComponentInChildren<ActivityShare>();
            if (page != null)
                page.UpdatePanel();
        }
    }
}
