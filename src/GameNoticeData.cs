/*
 * Builds a notice from a server JSON message. Its "type" field selects a GameNoticeConfig whose
 * template is filled from the "content" parameters. The text is then echoed to chat and given the
 * config's interval and an end time.
 */
using System;

public class GameNoticeData : NoticeBase
{
    public int m_id;
    private string m_params;

    public GameNoticeData()
    {
    }

    public bool PraseNotice(JSONObject jObj)
    {
        this.m_id = jObj.getInt("type");
        this.m_params = jObj.getString("content");
        GameNoticeConfig byId = GameNoticeConfig.GetById(this.m_id);
        if (byId == null)
        {
            return false;
        }
        this.m_content = byId.GetFullContent(this.m_params);
        // Returns false, leaving the notice unused, when formatting fails or yields empty text.
        if (string.IsNullOrEmpty(this.m_content))
        {
            return false;
        }
        if (NGUIManager.instance.chatAgent != null)
        {
            NGUIManager.instance.chatAgent.AddSystemNotice(this.m_content);
        }
        this.m_interval = byId.m_intervalTime;
        this.m_endDate = DateTime.Now.AddSeconds((double)byId.m_durationTime);
        return true;
    }
}
