using UnityEngine;

/// <summary>
/// The chat line of the main city: the last chat message pushed to it ("name: message"), shown
/// for showTime seconds; a click opens the chat.
/// </summary>
public class UIChatPushTip : MonoBehaviour
{
    public UILabel msgLabel;
    public UIButton button_open;
    public float showTime = 5f;

    float m_hideTime;

    public void GetData(JSONObject msgObj)
    {
        if (msgObj == null)
        {
            return;
        }
        string name = msgObj.has("name") ? msgObj.getString("name") : string.Empty;
        string message = msgObj.has("message") ? UIShieldFontConfig.IsTextBeShield(msgObj.getString("message"), ShiledFontType.ChatMessage) : string.Empty;
        msgLabel.text = string.IsNullOrEmpty(name) ? message : name + ":" + message;
        msgLabel.gameObject.SetActive(true);
        m_hideTime = Time.realtimeSinceStartup + showTime;
    }

    void Update()
    {
        if (m_hideTime > 0f && Time.realtimeSinceStartup >= m_hideTime)
        {
            m_hideTime = 0f;
            msgLabel.gameObject.SetActive(false);
        }
    }

    void Open()
    {
        UIChatPanel.Open(null);
    }

    void Awake()
    {
        if (button_open != null)
            EventDelegate.Set(button_open.onClick, Open);
    }
}
