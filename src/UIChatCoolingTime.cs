using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Speaking cooldown per chat channel: SetCoolingTime(channel) lets a message through and starts
/// the channel's cooldown, or shows the seconds still to wait and refuses. The world channel waits
/// longer than the others.
/// </summary>
public class UIChatCoolingTime : MonoBehaviour
{
    public float worldCoolingTime = 10f;
    public float otherCoolingTime = 3f;

    Dictionary<int, float> m_lastSend = new Dictionary<int, float>();

    public static UIChatCoolingTime Get(GameObject go)
    {
        UIChatCoolingTime ct = go.GetComponent<UIChatCoolingTime>();
        if (ct == null)
            ct = go.AddComponent<UIChatCoolingTime>();
        return ct;
    }

    public bool SetCoolingTime(int channel)
    {
        float cooling = channel == (int)ComChatChannelType.World ? worldCoolingTime : otherCoolingTime;
        float now = Time.realtimeSinceStartup;
        float last;
        if (m_lastSend.TryGetValue(channel, out last) && now - last < cooling)
        {
            int left = Mathf.CeilToInt(cooling - (now - last));
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("发言太快，请{0}秒后再试", left), 0);
            return false;
        }
        m_lastSend[channel] = now;
        return true;
    }
}
